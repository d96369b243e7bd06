namespace Benchmark.ViewModels {
    /// <summary>
    /// How the last run's best rate compares with the default configuration's; Incomplete until a
    /// run has finished.
    /// </summary>
    public enum eCompletionStatus {
        Incomplete,
        WorseOrEqual,
        SlightlyBetter,
        Better,
    }
}
