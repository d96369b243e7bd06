using System;
using EngineCommon.Options;

namespace EngineCommon.Benchmark;

/// <summary>
/// The engine's benchmark interface, created by WhisperFactory.createBenchmark.
/// </summary>
interface iEngineBenchmark: IDisposable {
  /// <summary>Runs every test configuration on the worker thread that calls it, reporting to sink.</summary>
  void benchmarkGpuSetup(iBenchmarkSink sink, ref GpuBenchmarkSetup setup, string audioPath);

  /// <summary>Makes the configuration the engine's default on that GPU; a null model means all models.</summary>
  void storeDefaults(string gpuName, ShaderModel shaderModel, AmdFp16Bitcast amdFp16Bitcast, uint flags, string? model);

  /// <summary>The recommended GPU queue depth, or 0 when there is no recommendation.</summary>
  byte lookupQueueDepth(string adapter, string modelPath);
}
