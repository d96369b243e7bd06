using System.Windows;

namespace Whisper.Views;

/// <summary>The base class of the program's XAML windows.</summary>
public class WindowBase : Window {
}
