using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Benchmark.ViewModels;

namespace Benchmark;

/// <summary>Main window for the benchmark tool.</summary>
public partial class MainWindow {
  private readonly MainWindowVM vm;

  /// <summary>
  /// In the designer no view model is created, so vm stays null, which is why window_Closed uses
  /// "?.".
  /// </summary>
  public MainWindow() {
    InitializeComponent();
    if (DesignerProperties.GetIsInDesignMode(this)) {
      return;
    }
    vm = new MainWindowVM(this);
    DataContext = vm;
  }

  private async void browseAudio_click(object sender, RoutedEventArgs e) {
    if (!vm.browseForAudio()) {
      return;
    }
    // Waits until layout has run, otherwise the scroll happens before the new text is measured.
    // Scrolling to the end keeps the file name visible in long paths.
    await Dispatcher.Yield(DispatcherPriority.Background);
    audioPath.ScrollToHorizontalOffset(double.MaxValue);
  }

  private void transcribeOrCancel_Click(object sender, RoutedEventArgs e) {
    vm.transcribeOrCancel();
  }

  private void window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
    vm.windowClosing();
  }

  private void copyTabSeparated(object sender, RoutedEventArgs e) {
    vm.copyTsv();
  }

  private void saveText(object sender, RoutedEventArgs e) {
    vm.saveReport(false);
  }

  private void saveXml(object sender, RoutedEventArgs e) {
    vm.saveReport(true);
  }

  /// <summary>
  /// Cancelling the event keeps the context menu closed while the window is disabled.
  /// </summary>
  private void result_ContextMenuOpening(object sender, ContextMenuEventArgs e) {
    // DataGrid might be clickable while window is disabled  
    if (vm.windowEnabled) {
      return;
    }
    e.Handled = true;
  }

  private void apply_Click(object sender, RoutedEventArgs e) {
    vm.applyBest();
  }

  private void exit_Click(object sender, RoutedEventArgs e) {
    Close();
  }

  private void window_Closed(object sender, EventArgs e) {
    vm?.Dispose();
  }

  /// <summary>
  /// Same layout wait as in browseAudio_click; an empty path has nothing to scroll.
  /// </summary>
  private async void window_Loaded(object sender, RoutedEventArgs e) {
    await Dispatcher.Yield(DispatcherPriority.Background);
    if (string.IsNullOrWhiteSpace(audioPath.Text)) {
      return;
    }
    audioPath.ScrollToHorizontalOffset(double.MaxValue);
  }
}
