using System;
using System.IO;
using System.Security.Cryptography;

namespace Benchmark.ViewModels;

readonly struct AudioInfo {
  public readonly string name;
  public readonly long length;
  public readonly Guid hash;

  /// <summary>
  /// The whole file is read to hash it. An MD5 digest is 16 bytes, the exact size a Guid takes.
  /// </summary>
  public AudioInfo(string path) {
    name = Path.GetFileName(path);
    using var file = File.OpenRead(path);
    length = file.Length;
    using var md5 = MD5.Create();
    hash = new(md5.ComputeHash(file));
  }
}
