using System;
using System.Xml.Serialization;
using Cgml;
using EngineCommon;
using EngineCommon.Benchmark;

namespace Benchmark.Reports {
public sealed class GpuInfo {
	[ XmlText ]
	public string     name;
	[ XmlAttribute ]
	public ulong      vram;

	[ XmlAttribute ]
	public string     ven;
	[ XmlAttribute ]
	public string     dev;
	[ XmlAttribute ]
	public string     vendor;

	[ XmlAttribute ]
	public string     backend;

	[ XmlAttribute ]
	public string     fl;
	[ XmlAttribute ]
	public string     sm;

	[ XmlAttribute ]
	public string     type;

	[ XmlAttribute ]
	public string     features;

	// XML serialisation support
	public GpuInfo() {}

	internal GpuInfo( in DeviceInfo di ) {
		name = di.name;
		// Only the D3D12 and D3D11 backends can be reported. Any other backend throws, and the
		// whole report save then fails.
		backend = di.backend switch {
			eGpuBackend.Dx12 => "d3d12",
			eGpuBackend.Dx11 => "d3d11",
			_                => throw new NotSupportedException()
		};

		// Always four upper-case hex digits, so 255 gives "00FF".
		ven     = printHex( (ushort) di.vendor );
		dev     = printHex( di.device );
		// When the vendor ID is zero the vendor attribute stays null and is left out.
		if( di.vendor != 0 )
			vendor  = di.vendor.ToString();

		vram    = di.vram;
		fl      = Report.printVersion( di.featureLevelMajor, di.featureLevelMinor );
		sm      = Report.printVersion( di.shaderFeatures.shaderModelMajor, di.shaderFeatures.shaderModelMinor );
		type    = di.gpuType.ToString().ToLowerInvariant();
		features= printFeatures( di.shaderFeatures.optionalFeatures );
	}

	private static string printHex( ushort v ) {
		return string.Format( "{0:X4}", v );
	}

	private static string? printFeatures( eOptionalFeatures bitmap ) {
		// Only the optional-feature bits in mask 0xC4 are kept. If none remain, the attribute is
		// omitted.
		bitmap &=  (eOptionalFeatures)0xC4;
		if( bitmap == 0 )
			return null;

		return bitmap.ToString();
	}
} // end class GpuInfo
} // end namespace
