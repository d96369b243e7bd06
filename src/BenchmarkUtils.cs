using System.Collections.Generic;
using EngineCommon.Benchmark;
using EngineCommon.Options;

namespace Benchmark;

static class BenchmarkUtils {
  private static readonly Dictionary<ShaderModel, string> dictShaders = EngineCommon.EnumDescriptions.dictionary<ShaderModel>();
  private static readonly Dictionary<AmdFp16Bitcast, string> dictBitcast = EngineCommon.EnumDescriptions.dictionary<AmdFp16Bitcast>();

  /// <summary>
  /// Throws KeyNotFoundException for a value missing from the descriptions dictionary.
  /// </summary>
  private static string print(this ShaderModel sm) => dictShaders[sm];

  private static string print(this AmdFp16Bitcast afb) => dictBitcast[afb];

  public static string shortDescription(this in BenchmarkTest test) { 
    var sm = test.shaderModel.print();
    var afb = test.amdFp16Bitcast.print();
    // Flags are printed only when non-zero.
    if (test.flags == 0) {
      return $"{sm}, bitcasts {afb}";
    }
    return $"{sm}, bitcasts {afb}, flags {test.flags}";
  }
}
