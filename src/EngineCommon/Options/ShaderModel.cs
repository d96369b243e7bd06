using System.ComponentModel;

namespace EngineCommon.Options;

/// <summary>
/// Shader model with the major version in the high nibble and the minor one in the low nibble.
/// </summary>
enum ShaderModel : byte {
  [Description("SM 5.0")] SM5_0 = 0x50,
  [Description("SM 6.0")] SM6_0 = 0x60,
  [Description("SM 6.2")] SM6_2 = 0x62,
  [Description("SM 6.5")] SM6_5 = 0x65,
}

/// <summary>
/// FP16 bitcasts in the shaders, which some AMD drivers need; they apply from SM 6.2 on.
/// </summary>
enum AmdFp16Bitcast : byte {
  [Description("off")] Disabled,
  [Description("on")] Enabled,
}
