using Cgml;
using Cgml.Shaders;

namespace EngineCommon.Benchmark;

readonly struct DeviceInfo {
  public readonly string name;
  public readonly ulong vram;
  public readonly eGpuVendor vendor;
  public readonly ushort device;
  public readonly eGpuBackend backend;
  public readonly ShaderFeatures shaderFeatures;
  public readonly eGpuType gpuType;
  public readonly byte featureLevelMajor;
  public readonly byte featureLevelMinor;

  /// <summary>
  /// Copies the native record, grouping the shader model numbers and optional features into one
  /// ShaderFeatures value.
  /// </summary>
  public DeviceInfo(in sDeviceInfo di) {
    name = di.name;
    vram = di.vram;
    vendor = di.vendor;
    device = di.device;
    backend = di.backend;
    gpuType = di.gpuType;
    shaderFeatures = new(di.shaderModelMajor, di.shaderModelMinor, di.optionalFeatures);
    featureLevelMajor = di.featureLevelMajor;
    featureLevelMinor = di.featureLevelMinor;
  }

  public bool shaderModel(byte sm) => shaderFeatures.shaderModel >= sm;

  /// <summary>
  /// True only when every requested bit is present; an empty mask always passes.
  /// </summary>
  public bool shaderFeature(eOptionalFeatures bits) => bits == (shaderFeatures.optionalFeatures & bits);
}
