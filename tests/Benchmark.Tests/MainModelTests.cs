using System;
using System.IO;
using Xunit;

namespace Benchmark.Tests;

public class MainModelTests {
  [Fact]
  public void listsTheModelFilesInTheModelsFolder_andNoneInAnEmptyOne() {
    var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    // The variable is process-wide, so its old value is restored in finally even if an assertion
    // throws.
    var saved = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
    try {
      var models = Directory.CreateDirectory(Path.Combine(root, "Speech to Text", "Models")).FullName;
      // A models folder that exists but is empty lists nothing.
      Assert.Empty(new MainModel().localModels);

      File.WriteAllText(Path.Combine(models, "ggml-small.bin"), "model");
      var model = new MainModel();
      Assert.Equal(Path.Combine(models, "ggml-small.bin"), Assert.Single(model.localModels).path);
      Assert.NotEmpty(model.graphicAdapters);
    } finally {
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", saved);
      Directory.Delete(root, true);
    }
  }
}
