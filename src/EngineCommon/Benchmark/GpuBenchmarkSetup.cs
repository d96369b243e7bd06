using System;

namespace EngineCommon.Benchmark;

/// <summary>
/// What to benchmark, and how.
/// </summary>
struct GpuBenchmarkSetup {
  /// <summary>The adapter's preference string, GraphicAdapterItem.pref.</summary>
  public string adapter;
  public string adapterName;
  public Guid adapterGuid;
  public string modelPath;
  public GpuBackend gpuBackend;
  public PerformanceMode performanceMode;
  /// <summary>Voxtral preset index; other models ignore it.</summary>
  public byte presetIndex;
  /// <summary>Runs a reduced set of test configurations.</summary>
  public bool filterTests;
  public BuiltinLogDestination builtinLog;
  public byte gpuQueueLength;
  public bool console;
}

enum BenchmarkStage : byte {
  load,
  encode,
  decode,
}

enum PerformanceMode : byte {
  Normal,
}

enum GpuBackend : byte {
  AnyPrefer12,
}

enum BuiltinLogDestination : byte {
  None,
  Mailslot,
}
