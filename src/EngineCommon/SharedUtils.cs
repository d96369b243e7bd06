using System;
using System.IO;

namespace EngineCommon;

static class SharedUtils {
  private const string testAudioName = "TestAudio.wav";

  /// <summary>The test audio installed beside the program, or null when it is not there.</summary>
  public static string? testAudioPath() {
    var path = Path.Combine(AppContext.BaseDirectory, testAudioName);
    return File.Exists(path) ? path : null;
  }
}
