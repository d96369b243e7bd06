using EngineCommon.Options;

namespace EngineCommon.Benchmark;

/// <summary>
/// One test configuration of a benchmark run, as the engine reports it.
/// </summary>
readonly struct BenchmarkTest {
  public readonly string gpuName;
  public readonly string model;
  public readonly ShaderModel shaderModel;
  public readonly AmdFp16Bitcast amdFp16Bitcast;
  public readonly uint flags;
  /// <summary>True for the configuration the engine uses when nothing was applied.</summary>
  public readonly bool isDefault;
  public readonly ushort testIndex;
  public readonly ushort testsCount;
  public readonly byte presetIndex;

  public BenchmarkTest(string gpuName, string model, ShaderModel shaderModel, AmdFp16Bitcast amdFp16Bitcast,
    uint flags, bool isDefault, ushort testIndex, ushort testsCount, byte presetIndex) {
    this.gpuName = gpuName;
    this.model = model;
    this.shaderModel = shaderModel;
    this.amdFp16Bitcast = amdFp16Bitcast;
    this.flags = flags;
    this.isDefault = isDefault;
    this.testIndex = testIndex;
    this.testsCount = testsCount;
    this.presetIndex = presetIndex;
  }
}
