using System;
using Benchmark.ViewModels;

namespace Benchmark;

/// <summary>
/// Keeps the XML report of each finished benchmark; Dispose closes the store.
/// </summary>
internal interface iDeveloperDumps : IDisposable {
  void add(Sink sink);
}
