using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace EngineCommon;

static class EnumDescriptions {
  /// <summary>
  /// Values without a [Description] are left out.
  /// </summary>
  public static Dictionary<T, string> dictionary<T>() where T : struct, Enum {
    var dict = new Dictionary<T, string>();
    foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static)) {
      var attribute = field.GetCustomAttribute<DescriptionAttribute>();
      if (attribute != null) {
        // Dictionary.Add throws on a duplicate key, so two described members with the same value
        // make this throw.
        dict.Add((T)field.GetValue(null), attribute.Description);
      }
    }
    return dict;
  }
}
