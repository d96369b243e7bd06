using Microsoft.Win32;

namespace EngineCommon;

static class RegistryExt {
  /// <summary>True for a non-zero DWORD value; false when the value is absent.</summary>
  public static bool getBool(this RegistryKey key, string name) => key.GetValue(name) is int i && i != 0;

  /// <summary>An absent value is not an error.</summary>
  public static void deleteValue(this RegistryKey key, string name) => key.DeleteValue(name, false);
}
