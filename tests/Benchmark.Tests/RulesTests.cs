using System;
using System.IO;
using System.Security.Cryptography;
using Benchmark.Reports;
using Benchmark.ViewModels;
using Cgml;
using EngineCommon;
using EngineCommon.Benchmark;
using EngineCommon.Options;
using Xunit;

namespace Benchmark.Tests;

public class RulesTests {
  private static BenchmarkTest test(ShaderModel sm, AmdFp16Bitcast afb, uint flags) =>
    new("GPU", "model.bin", sm, afb, flags, false, 0, 1, 0);

  [Fact]
  public void shortDescription_printsDescriptions_andFlagsOnlyWhenNonZero() {
    // Flags are left out entirely when zero.
    Assert.Equal("SM 6.2, bitcasts on", test(ShaderModel.SM6_2, AmdFp16Bitcast.Enabled, 0).shortDescription());
    Assert.Equal("SM 5.0, bitcasts off, flags 3", test(ShaderModel.SM5_0, AmdFp16Bitcast.Disabled, 3).shortDescription());
  }

  private static readonly byte[] audioBytes = { 1, 2, 3, 4, 5 };

  private static AudioInfo audioInfo(string ext) {
    // A fresh name per call keeps tests from sharing or overwriting a file.
    var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ext);
    File.WriteAllBytes(path, audioBytes);
    try {
      return new AudioInfo(path);
    } finally {
      // The file is gone once the constructor returns, so AudioInfo must read length and hash up
      // front.
      File.Delete(path);
    }
  }

  [Fact]
  public void audioInfo_lengthAndMd5AsGuid() {
    var info = audioInfo(".wav");
    Assert.Equal(5, info.length);
    Assert.Equal(new Guid(MD5.HashData(audioBytes)), info.hash);
  }

  [Fact]
  public void reportAudio_unknownAudioIsStarExtensionAndLength() {
    var info = audioInfo(".wav");
    var audio = new Audio(info);
    Assert.False(audio.isKnownTest);
    Assert.Equal("*.wav", audio.name);
    Assert.Equal("5", audio.bytes);
    Assert.Equal(info.hash.ToString("D"), audio.hash);
  }

  [Fact]
  public void deviceInfo_shaderModelAndFeatures() {
    // Version 6.2 is checked as 0x62, and any required model at or below it passes. A feature
    // check passes only when every required bit is set: 0x04 lies within 0x44, 0x84 does not, and
    // None always passes.
    var di = new DeviceInfo(new sDeviceInfo { shaderModelMajor = 6, shaderModelMinor = 2, optionalFeatures = (eOptionalFeatures)0x44 });
    Assert.True(di.shaderModel(0x62));
    Assert.True(di.shaderModel(0x60));
    Assert.False(di.shaderModel(0x65));
    Assert.True(di.shaderFeature(eOptionalFeatures.None));
    Assert.True(di.shaderFeature((eOptionalFeatures)0x04));
    Assert.False(di.shaderFeature((eOptionalFeatures)0x84));
  }

  [Fact]
  public void fmaConstants_fromRange_mapsZeroToOneOntoMinToMax() {
    // apply maps x to 2 + 4x, so 0.5 gives 4.
    var fma = FmaConstants.fromRange(2, 6);
    Assert.Equal(2, fma.apply(0));
    Assert.Equal(4, fma.apply(0.5));
    Assert.Equal(6, fma.apply(1));
  }

  [Fact]
  public void colourScale_roundTripsTheEnds_andInterpolatesBetweenThem() {
    var min = WhisperFactory.hsvFromRgb(0xffbfc0);
    var max = WhisperFactory.hsvFromRgb(0xafffbf);
    Assert.Equal(0xffbfc0u, WhisperFactory.rgbFromHsv(min));
    Assert.Equal(0xafffbfu, WhisperFactory.rgbFromHsv(max));
    Assert.Equal(0xffbfc0u, WhisperFactory.rgbFromHsv(WhisperFactory.hsvInterpolate(min, max, 0)));
    Assert.Equal(0xafffbfu, WhisperFactory.rgbFromHsv(WhisperFactory.hsvInterpolate(min, max, 1)));
    // Red to green the short way, through yellow, not through blue.
    Assert.InRange(WhisperFactory.hsvInterpolate(min, max, 0.5f).X, 0.1f, 0.25f);
  }
}
