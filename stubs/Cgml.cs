// Stand-in for the native GPU engine's device types (Cgml), which cannot be had here: only the
// members that the program reads.
using System;

namespace Cgml {
  /// <summary>PCI vendor IDs.</summary>
  public enum eGpuVendor : ushort {
    AMD = 0x1002,
    nVidia = 0x10DE,
    Intel = 0x8086,
  }

  public enum eGpuBackend : byte {
    Dx12,
    Dx11,
  }

  public enum eGpuType : byte {
    Discrete,
    Integrated,
    Software,
  }

  [Flags]
  public enum eOptionalFeatures : uint {
    None = 0,
  }

  /// <summary>What the engine reports of a device.</summary>
  public struct sDeviceInfo {
    public string name;
    public ulong vram;
    public eGpuVendor vendor;
    public ushort device;
    public eGpuBackend backend;
    public eGpuType gpuType;
    public byte shaderModelMajor;
    public byte shaderModelMinor;
    public eOptionalFeatures optionalFeatures;
    public byte featureLevelMajor;
    public byte featureLevelMinor;
  }
}

namespace Cgml.Shaders {
  public readonly struct ShaderFeatures {
    public readonly byte shaderModelMajor;
    public readonly byte shaderModelMinor;
    public readonly eOptionalFeatures optionalFeatures;

    public ShaderFeatures(byte major, byte minor, eOptionalFeatures features) {
      shaderModelMajor = major;
      shaderModelMinor = minor;
      optionalFeatures = features;
    }

    /// <summary>Major version in the high nibble, minor in the low one, e.g. 0x62 for 6.2.</summary>
    public byte shaderModel => (byte)((shaderModelMajor << 4) | shaderModelMinor);
  }
}
