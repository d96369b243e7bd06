// Stand-in for the native GPU engine's benchmark, which cannot be had here: one stand-in device, a
// model kind told from the file's name, and for each test a timed pass over the audio's bytes.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using EngineCommon;
using EngineCommon.Benchmark;
using EngineCommon.Options;
using EngineCommon.Stats;
using Microsoft.Win32;

namespace Cgml;

public static class StandInEngine {
  static readonly Guid deviceId = new("5a1d0c3e-7b2f-4e61-9d48-0c6a2f1b7e90");

  static readonly sDeviceInfo device = new() {
    name = "Stand-in GPU",
    vram = 4ul << 30,
    backend = eGpuBackend.Dx12,
    gpuType = eGpuType.Discrete,
    shaderModelMajor = 6,
    shaderModelMinor = 2,
    featureLevelMajor = 12,
    featureLevelMinor = 0,
  };

  public static (Guid id, sDeviceInfo info)[] listAdapters() => new[] { (deviceId, device) };

  /// <summary>Opens the file, so an unreadable one throws; the kind is told from the file's name.</summary>
  public static eModelType probeModel(string path) {
    using var file = File.OpenRead(path);
    return Path.GetFileName(path).Contains("voxtral", StringComparison.OrdinalIgnoreCase)
      ? eModelType.Voxtral
      : eModelType.Whisper;
  }

  internal static iEngineBenchmark createBenchmark() => new StandInBenchmark();
}

sealed class StandInBenchmark: iEngineBenchmark {
  /// <summary>Nominal bit rate for audio that is not RIFF/WAVE, 128 kbit/s.</summary>
  const double nominalBytesPerSecond = 128000 / 8;
  const int DXGI_ERROR_UNSUPPORTED = unchecked((int)0x887A0004);

  public void benchmarkGpuSetup(iBenchmarkSink sink, ref GpuBenchmarkSetup setup, string audioPath) {
    byte[] audio;
    eModelType modelType;
    try {
      audio = File.ReadAllBytes(audioPath);
      modelType = StandInEngine.probeModel(setup.modelPath);
    } catch (Exception ex) {
      sink.benchmarkFailed(ex.HResult, ex.Message);
      return;
    }

    // The adapter named by setup.adapter, else the first one.
    string adapter = setup.adapter;
    var adapters = StandInEngine.listAdapters();
    var info = adapters[Math.Max(0, Array.FindIndex(adapters, a => a.info.name == adapter))].info;
    var dev = new DeviceInfo(in info);
    string model = Path.GetFileName(setup.modelPath);
    sink.benchmarkStarting(in info, model, modelType);

    var configs = new List<(ShaderModel, AmdFp16Bitcast)>();
    foreach (var sm in Enum.GetValues<ShaderModel>()) {
      foreach (var bc in Enum.GetValues<AmdFp16Bitcast>()) {
        // Bitcasts apply from SM 6.2 on; below it the reduced set keeps only one variation.
        if (!setup.filterTests || sm >= ShaderModel.SM6_2 || bc == AmdFp16Bitcast.Disabled) {
          configs.Add((sm, bc));
        }
      }
    }

    double duration = audioDuration(audio);
    for (int i = 0; i < configs.Count; i++) {
      if (sink.shouldCancel()) {
        break;
      }
      var (sm, bc) = configs[i];
      var test = new BenchmarkTest(info.name, model, sm, bc, 0, i == 0, (ushort)i, (ushort)configs.Count,
        setup.presetIndex);
      sink.testStarting(in test);
      if (!dev.shaderModel((byte)sm)) {
        string why = $"{info.name} supports shader model {info.shaderModelMajor}.{info.shaderModelMinor}, "
          + $"the test needs {(byte)sm >> 4}.{(byte)sm & 0xF}";
        sink.testFailed(in test, DXGI_ERROR_UNSUPPORTED, why);
        continue;
      }

      var sw = Stopwatch.StartNew();
      // Load: the audio is copied into the test's own buffer.
      var buffer = (byte[])audio.Clone();
      sink.progressUpdate(BenchmarkStage.load, 1);
      // Encode and decode: a checksum over the first and the second half of the buffer.
      int half = buffer.Length / 2;
      uint sum = pass(sink, BenchmarkStage.encode, buffer, 0, half, 0);
      pass(sink, BenchmarkStage.decode, buffer, half, buffer.Length, sum);
      sw.Stop();

      var result = new BenchmarkResult(in test, duration / sw.Elapsed.TotalSeconds,
        new MemoryUse((ulong)buffer.Length, 0), null);
      sink.testCompleted(in result);
    }
    sink.benchmarkComplete();
  }

  /// <summary>Reports the fraction of the whole buffer done, every 64 KiB and at the end.</summary>
  static uint pass(iBenchmarkSink sink, BenchmarkStage stage, byte[] buffer, int begin, int end, uint sum) {
    for (int i = begin; i < end; i++) {
      sum = ((sum << 5) | (sum >> 27)) ^ buffer[i];
      if ((i & 0xFFFF) == 0xFFFF || i + 1 == end) {
        sink.progressUpdate(stage, (double)(i + 1) / buffer.Length);
      }
    }
    return sum;
  }

  /// <summary>Seconds of audio: from the byte rate and the data chunk's size of a RIFF/WAVE file,
  /// else from the length at the nominal bit rate.</summary>
  static double audioDuration(byte[] audio) {
    if (audio.Length >= 12 && Encoding.ASCII.GetString(audio, 0, 4) == "RIFF"
      && Encoding.ASCII.GetString(audio, 8, 4) == "WAVE") {
      uint byteRate = 0;
      for (long pos = 12; pos + 8 <= audio.Length;) {
        string id = Encoding.ASCII.GetString(audio, (int)pos, 4);
        uint size = BinaryPrimitives.ReadUInt32LittleEndian(audio.AsSpan((int)pos + 4));
        if (id == "fmt " && pos + 20 <= audio.Length) {
          byteRate = BinaryPrimitives.ReadUInt32LittleEndian(audio.AsSpan((int)pos + 16));
        } else if (id == "data" && byteRate != 0) {
          return (double)size / byteRate;
        }
        // Chunks are padded to an even size.
        pos += 8 + ((size + 1L) & ~1L);
      }
    }
    return audio.Length / nominalBytesPerSecond;
  }

  /// <summary>Under WhisperRegistry.key: Defaults\gpuName\model, or \* for all models.</summary>
  public void storeDefaults(string gpuName, ShaderModel shaderModel, AmdFp16Bitcast amdFp16Bitcast, uint flags,
    string? model) {
    using var key = WhisperRegistry.key.CreateSubKey($"Defaults\\{gpuName}\\{model ?? "*"}");
    key.SetValue("shaderModel", (int)shaderModel, RegistryValueKind.DWord);
    key.SetValue("amdFp16Bitcast", (int)amdFp16Bitcast, RegistryValueKind.DWord);
    key.SetValue("flags", unchecked((int)flags), RegistryValueKind.DWord);
  }

  public byte lookupQueueDepth(string adapter, string modelPath) => 0;

  public void Dispose() {
  }
}
