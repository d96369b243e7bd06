using EngineCommon.Stats;

namespace EngineCommon.Benchmark;

/// <summary>
/// A test that completed: its realtime rate (audio duration over processing time), memory use and
/// transcribed text.
/// </summary>
readonly struct BenchmarkResult {
  public readonly BenchmarkTest test;
  public readonly double rate;
  public readonly MemoryUse memory;
  public readonly string text;

  public BenchmarkResult(in BenchmarkTest test, double rate, MemoryUse memory, string text) {
    this.test = test;
    this.rate = rate;
    this.memory = memory;
    this.text = text;
  }
}
