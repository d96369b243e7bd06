using System;
using System.IO;
using System.IO.Compression;
using Benchmark.Reports;
using Benchmark.ViewModels;
using EngineCommon;

namespace Benchmark;

internal sealed class DeveloperDumps : iDeveloperDumps, IDisposable {
  private readonly ZipArchive archive;
  
  public DeveloperDumps() {
    var path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    var computerName = Environment.MachineName;
    path = Path.Combine(path, "Speech to Text", $"Bench-{computerName}.zip");
    // Update mode needs a readable archive, so it is used only when the file exists; a new file
    // starts in Create mode. FileShare.None keeps other processes out until Dispose.
    if (File.Exists(path)) {
      var file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
      try {
        archive = new ZipArchive(file, ZipArchiveMode.Update);
      } catch {
        // A corrupt archive throws here; the file is closed at once rather than left locked.
        file.Dispose();
        throw;
      }
    } else {
      var file = File.Create(path);
      archive = new ZipArchive(file, ZipArchiveMode.Create);
    }
  }

  void iDeveloperDumps.add(Sink sink) {
    var destPathname = newEntryName();
    using var destFile = archive.CreateEntry(destPathname, CompressionLevel.Optimal).Open();
    Report.save(destFile, sink);
  }

  void IDisposable.Dispose() {
    archive.Dispose();
  }

  /// <summary>
  /// Entry names have a resolution of one second, taken from local time.
  /// </summary>
  private static string newEntryName() {
    var now = DateTime.Now;
    return $"{now:yyyy-MM-dd HH-mm-ss}.xml";
  }
}
