using System;
using System.Numerics;
using System.Windows.Media;
using EngineCommon;

namespace Benchmark;

static class ConditionalFormat {
  private static readonly Vector3 hsvMin, hsvMax;

  public static void startup() {
  }

  public static Brush pending { get; } = Brushes.White;
  public static Brush failed { get; } = brushFromRgb(0xffd7a3);

  public static Brush conditional(double rate, double min, double max) {
    // The rate is clamped to 0..1, so values outside min..max get the end colours.
    var zeroToOne = (float)((rate - min) / (max - min));
    zeroToOne = Math.Max(zeroToOne, 0f);
    zeroToOne = Math.Min(zeroToOne, 1f);
    return brushFromRgb(WhisperFactory.rgbFromHsv(WhisperFactory.hsvInterpolate(hsvMin, hsvMax, zeroToOne)));
  }

  static ConditionalFormat() {
    hsvMin = WhisperFactory.hsvFromRgb(0xffbfc0);
    hsvMax = WhisperFactory.hsvFromRgb(0xafffbf);
  }

  private static SolidColorBrush brushFromRgb(uint rgb) {
    var brush = new SolidColorBrush(Color.FromRgb((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb));
    // Frozen brushes are immutable and can be shared across threads.
    brush.Freeze();
    return brush;
  }
}
