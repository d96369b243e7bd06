namespace Benchmark;

readonly struct FmaConstants {
  private readonly double mul;
  public readonly double add;

  public double apply(double x) => mul * x + add;

  private FmaConstants(double mul, double add) {
    this.mul = mul;
    this.add = add;
  }

  /// <summary>
  /// Maps 0..1 onto min..max; with min 2 and max 6, apply(0.5) returns 4.
  /// </summary>
  public static FmaConstants fromRange(double min, double max) => new FmaConstants(max - min, min);
}
