using System;
using System.Windows;
using System.Windows.Threading;

namespace EngineCommon;

static class Startup {
  /// <summary>
  /// Exceptions thrown on the UI thread after startup end the program through handleException.
  /// </summary>
  public static void onStartup(StartupEventArgs e) {
    Application.Current.DispatcherUnhandledException += dispatcherUnhandledException;
  }

  private static void dispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
    e.Handled = true;
    handleException(e.Exception);
  }

  /// <summary>
  /// Exit code 2 marks a failure; App uses 1 for the missing models.
  /// </summary>
  public static void handleException(Exception ex) {
    MessageBox.Show(ex.Message.Trim(), "Unexpected error", MessageBoxButton.OK, MessageBoxImage.Error);
    Application.Current.Shutdown(2);
  }
}
