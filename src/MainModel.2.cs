using EngineCommon;

namespace Benchmark;

/// <summary>Just the parts exposed to the UI.</summary>
sealed class MainModel {
  public readonly Whisper.ViewModels.GraphicAdapterItem[] graphicAdapters;
  public readonly EngineCommon.ViewModels.LocalModelItem[] localModels;

  /// <summary>
  /// Models and adapters are listed once here; files downloaded later are not seen until the next
  /// start.
  /// </summary>
  public MainModel() {
    var root = Whisper.ViewModels.ModelPickerVM.getModelsFolder();
    localModels = EngineCommon.ViewModels.LocalModelItem.getModels(root, false);
    graphicAdapters = Whisper.ViewModels.GraphicAdapterItem.list();       
  }
}
