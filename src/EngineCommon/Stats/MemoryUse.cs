namespace EngineCommon.Stats;

/// <summary>
/// Memory a test used, in bytes.
/// </summary>
readonly struct MemoryUse {
  public readonly ulong cpu;
  public readonly ulong gpu;

  public MemoryUse(ulong cpu, ulong gpu) {
    this.cpu = cpu;
    this.gpu = gpu;
  }
}
