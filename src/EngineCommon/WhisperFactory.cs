using System;
using System.Numerics;
using Cgml;
using EngineCommon.Benchmark;

namespace EngineCommon;

/// <summary>
/// Colours are 0xRRGGBB; HSV vectors hold hue in turns (0 up to 1), saturation and value in 0..1.
/// </summary>
static class WhisperFactory {
  public static iEngineBenchmark createBenchmark() => StandInEngine.createBenchmark();

  /// <summary>Throws when the file cannot be read.</summary>
  public static eModelType getModelType(string modelPath) => StandInEngine.probeModel(modelPath);

  public static Vector3 hsvFromRgb(uint rgb) {
    var r = (byte)(rgb >> 16) / 255f;
    var g = (byte)(rgb >> 8) / 255f;
    var b = (byte)rgb / 255f;
    var max = MathF.Max(r, MathF.Max(g, b));
    var delta = max - MathF.Min(r, MathF.Min(g, b));
    float h;
    if (delta == 0) {
      h = 0;
    } else if (max == r) {
      h = (g - b) / delta;
    } else if (max == g) {
      h = 2 + (b - r) / delta;
    } else {
      h = 4 + (r - g) / delta;
    }
    h /= 6;
    if (h < 0) {
      h += 1;
    }
    var s = max == 0 ? 0 : delta / max;
    return new Vector3(h, s, max);
  }

  public static uint rgbFromHsv(Vector3 hsv) {
    var h = hsv.X * 6;
    var sector = MathF.Floor(h);
    var f = h - sector;
    var v = hsv.Z;
    var p = v * (1 - hsv.Y);
    var q = v * (1 - hsv.Y * f);
    var t = v * (1 - hsv.Y * (1 - f));
    var (r, g, b) = ((int)sector % 6) switch {
      0 => (v, t, p),
      1 => (q, v, p),
      2 => (p, v, t),
      3 => (p, q, v),
      4 => (t, p, v),
      _ => (v, p, q),
    };
    return (toByte(r) << 16) | (toByte(g) << 8) | toByte(b);
  }

  private static uint toByte(float c) => (uint)MathF.Round(c * 255);

  /// <summary>
  /// The hue goes the short way round the circle, crossing 0 when the two are over half a turn
  /// apart.
  /// </summary>
  public static Vector3 hsvInterpolate(Vector3 a, Vector3 b, float t) {
    var dh = b.X - a.X;
    if (dh > 0.5f) {
      dh -= 1;
    } else if (dh < -0.5f) {
      dh += 1;
    }
    var result = Vector3.Lerp(a, b, t);
    var h = a.X + dh * t;
    result.X = h - MathF.Floor(h);
    return result;
  }
}
