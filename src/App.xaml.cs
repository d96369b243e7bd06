using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace Benchmark;

public partial class App: Application {

  protected override void OnStartup(StartupEventArgs e) {
    try {
      // Runs before any other startup work, so failures in the lines below reach handleException
      // through the catch.
      EngineCommon.Startup.onStartup(e);
      mainModel = new MainModel();
      if (mainModel.localModels.Length == 0) {
        // Returning before base.OnStartup means the StartupUri window is never created; exit code
        // 1 marks this case.
        modelsMissing();
        Shutdown(1);
        return;
      }
      // Matched case-insensitively, so "/Developer" also turns developer mode on.
      developerMode = e.Args.Any(a => a.Equals("/developer", StringComparison.OrdinalIgnoreCase));
      base.OnStartup(e);
    } catch (Exception ex) {
      EngineCommon.Startup.handleException(ex);
    }
  }

  async static void launchDebugger() {
    await Task.Delay(100);
    Debugger.Launch();
  }

  internal static MainModel mainModel { get; private set; }
  internal static bool developerMode { get; private set; }

  private static void modelsMissing() {
    var path = Assembly.GetExecutingAssembly().Location;
    path = Path.Combine(Path.GetDirectoryName(path), "ModelDownloader.exe");
    if (!File.Exists(path)) {
      MessageBox.Show("There’s no downloaded speech to text models.\nNothing to benchmark.", "No downloaded models", MessageBoxButton.OK, MessageBoxImage.Exclamation);
      return;
    }
    if (MessageBox.Show("There’s no downloaded speech to text models.\nNothing to benchmark.\n\nLaunch model downloader instead?", "No downloaded models", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) {
      return;
    }
    // Disposing only releases the process handle; the downloader keeps running after this app
    // exits.
    using var _ = Process.Start(path);
  }
}
