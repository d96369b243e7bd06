using System;
using System.Linq;
using Cgml;

namespace EngineCommon.ViewModels;

public sealed class GraphicAdapterItem {
  /// <summary>The adapter's name, which the engine takes as the adapter preference.</summary>
  public readonly string pref;
  public readonly Guid id;

  private GraphicAdapterItem(Guid id, string name) {
    this.id = id;
    pref = name;
  }

  public override string ToString() => pref;

  public static GraphicAdapterItem[] list() =>
    StandInEngine.listAdapters().Select(a => new GraphicAdapterItem(a.id, a.info.name)).ToArray();
}
