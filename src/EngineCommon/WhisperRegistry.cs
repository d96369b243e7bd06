using Microsoft.Win32;

namespace EngineCommon;

static class WhisperRegistry {
  /// <summary>HKEY_CURRENT_USER\Software\Speech to Text, created when missing.</summary>
  public static readonly RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Speech to Text");
}
