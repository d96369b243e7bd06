using System;
using System.IO;
using System.Linq;

namespace EngineCommon.ViewModels;

/// <summary>A model file, *.bin.</summary>
public sealed class LocalModelItem {
  public readonly string path;

  private LocalModelItem(string path) {
    this.path = path;
  }

  public override string ToString() => Path.GetFileName(path);

  /// <summary>
  /// Sorted by file name; none when the folder is missing.
  /// </summary>
  public static LocalModelItem[] getModels(string folder, bool includeSubfolders) {
    if (!Directory.Exists(folder)) {
      return Array.Empty<LocalModelItem>();
    }
    var option = includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
    return Directory.GetFiles(folder, "*.bin", option)
      .OrderBy(Path.GetFileName, StringComparer.OrdinalIgnoreCase)
      .Select(p => new LocalModelItem(p))
      .ToArray();
  }
}
