using System;
using System.IO;

namespace EngineCommon.ViewModels;

static class ModelPickerVM {
  public static string getModelsFolder() {
    var path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    // Per user and not roaming: %LOCALAPPDATA%\Speech to Text\Models. The folder is not created
    // here.
    return Path.Combine(path, "Speech to Text", "Models");
  }
}
