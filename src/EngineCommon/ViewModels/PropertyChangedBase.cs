using System;
using System.ComponentModel;
using System.Windows.Threading;

namespace EngineCommon.ViewModels;

public abstract class PropertyChangedBase : INotifyPropertyChanged {
  public event PropertyChangedEventHandler? PropertyChanged;

  protected void NotifyOfPropertyChange(string propertyName) {
    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }

  /// <summary>An empty property name tells the bindings that every property changed.</summary>
  protected void Refresh() {
    NotifyOfPropertyChange(string.Empty);
  }

  /// <summary>
  /// Raised after the binding update in progress, which ignores a change to the property it is
  /// writing.
  /// </summary>
  protected void delayNotification(string propertyName) {
    Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => NotifyOfPropertyChange(propertyName)));
  }
}
