using System.Windows;
using Microsoft.Win32;

namespace Whisper;

public static class AudioFilePicker {
  /// <summary>
  /// Starts in folder when one is given; returns the chosen path, or null when cancelled.
  /// </summary>
  public static string? pickSingle(Window owner, string? folder) {
    var dialog = new OpenFileDialog {
      Filter = "Audio files|*.wav;*.mp3;*.wma;*.m4a;*.flac",
    };
    if (folder != null) {
      dialog.InitialDirectory = folder;
    }
    return dialog.ShowDialog(owner) == true ? dialog.FileName : null;
  }
}
