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
  public static Brush failed { get; } = brushFromBgr(0xffd7a3);

  public static Brush conditional(double rate, double min, double max) {
    // The rate is clamped to 0..1, so values outside min..max get the end colours.
    var zeroToOne = (float)((rate - min) / (max - min));
    zeroToOne = Math.Max(zeroToOne, 0f);
    zeroToOne = Math.Min(zeroToOne, 1f);
    return brushFromBgr(WhisperFactory.rgbFromHsv(WhisperFactory.hsvInterpolate(hsvMin, hsvMax, zeroToOne)));
  }

  static ConditionalFormat() {
    hsvMin = WhisperFactory.hsvFromRgb(0xffbfc0);
    hsvMax = WhisperFactory.hsvFromRgb(0xafffbf);
  }

  private static SolidColorBrush brushFromBgr(uint bgr) {
    var brush = new SolidColorBrush(Color.FromRgb((byte)(bgr >> 16), (byte)(bgr >> 8), (byte)bgr));
    // Frozen brushes are immutable and can be shared across threads.
    brush.Freeze();
    return brush;
  }
}
