using Cgml;

namespace EngineCommon.Benchmark;

/// <summary>
/// Receives the engine's progress and results. The engine calls it on the thread that runs
/// iEngineBenchmark.benchmarkGpuSetup.
/// </summary>
interface iBenchmarkSink {
  /// <summary>Polled between tests; true stops the run early.</summary>
  bool shouldCancel();
  void benchmarkStarting(in sDeviceInfo deviceInfo, string modelName, eModelType modelType);
  void testStarting(in BenchmarkTest test);
  void progressUpdate(BenchmarkStage stage, double val);
  void testCompleted(in BenchmarkResult result);
  void testFailed(in BenchmarkTest test, int hr, string why);
  void benchmarkComplete();
  void benchmarkFailed(int hr, string why);
}
