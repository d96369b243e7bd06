using System;
using System.Windows;
using EngineCommon;
using EngineCommon.Benchmark;
using EngineCommon.Options;
using Whisper;
using Whisper.Views;

namespace Benchmark;

/// <summary>Interaction logic for ApplyDialog.xaml</summary>
public partial class ApplyDialog: WindowBase {
  private readonly iEngineBenchmark benchmark;
  private readonly BenchmarkTest bestResult;

  public ApplyDialog() {
    InitializeComponent();
  }

  internal ApplyDialog(iEngineBenchmark benchmark, in BenchmarkTest bestResult) {
    InitializeComponent();
    this.benchmark = benchmark;
    this.bestResult = bestResult;
    gpu.Text = bestResult.gpuName;
    model.Text = bestResult.model;
    description.Text = formatDescription(bestResult);
  }

  /// <summary>
  /// The shader model keeps the major version in the high nibble and the minor in the low one; for
  /// example 0x62 prints "6.2". Below SM6_2 bitcasts are omitted.
  /// </summary>
  private static string formatDescription(in BenchmarkTest bestResult) { 
    var sm = bestResult.shaderModel;
    var smMajor = (byte)sm >> 4;
    var smMinor = (byte)sm & 0b1111;
    if (sm < ShaderModel.SM6_2) {
      return $"shader model {smMajor}.{smMinor}";
    }
    var bitcastText = bestResult.amdFp16Bitcast.ToString().ToLowerInvariant();
    return bestResult.flags == 0
      ? $"shader model {smMajor}.{smMinor}, bitcasts {bitcastText}"
      : $"shader model {smMajor}.{smMinor}, bitcasts {bitcastText}, flags {bestResult.flags}";
  }

  private void ok_Click(object sender, RoutedEventArgs e) {
    // A null model name stores the defaults for all models.
    var modelName = rbModelAll.IsChecked.GetValueOrDefault()
      ? null
      : bestResult.model;
    try {
      benchmark.storeDefaults(
        bestResult.gpuName,
        bestResult.shaderModel,
        bestResult.amdFp16Bitcast,
        bestResult.flags,
        modelName);
    } catch (Exception ex) {
      var error = ex.Message.Trim();
      error = $"Unable to save the preferences.\n{error}";
      MessageBox.Show(this, error, "Operation failed", MessageBoxButton.OK, MessageBoxImage.Warning);
      return;
    }
    // Preferences are reset only after the defaults were stored, because a failed store returns
    // above.
    if (cbResetPrefs.IsChecked.GetValueOrDefault()) {
      foreach (var keyName in new[] { "TranscribeFile", "Dictation", "GameChat" }) {
        deletePrefs(keyName);
      }
    }
    DialogResult = true;
  }

  /// <summary>
  /// Missing keys are skipped, so apps that never saved preferences are not an error.
  /// </summary>
  private static void deletePrefs(string keyName) {
    using var key = WhisperRegistry.key.OpenSubKey(keyName, writable: true);
    if (key is null) {
      return;
    }
    using var sub = key.OpenSubKey("GPGPU", writable: true);
    if (sub is null) {
      return;
    }
    RegistryExt.deleteValue(sub, "backend");
    RegistryExt.deleteValue(sub, "shaderModel");
    RegistryExt.deleteValue(sub, "amdFp16Bitcast");
  }
}
