using System.Xml;
using System.Xml.Serialization;
using Benchmark.ViewModels;
using EngineCommon.Benchmark;
using EngineCommon.Stats;

namespace Benchmark.Reports {
/// <summary>
/// Test element of the XML report, one per result. Null attributes are omitted: a failed test has
/// no rate, a successful one no hresult, and the text is written only for known test audio.
/// </summary>
public sealed class ReportEntry {
	[XmlAttribute] public string  sm;
	[XmlAttribute] public string  bitcasts;
	[XmlAttribute] public string? flags;
	[XmlAttribute] public bool    isDefault;

	[XmlAttribute] public string? rate;
	[XmlAttribute] public string? hresult;
	[XmlAttribute] public string? message;

	[XmlAttribute] public string? cpuMemory;
	[XmlAttribute] public string? gpuMemory;

	[XmlText]
	public string?                text;

	// XML deserialisation support
	public ReportEntry() {}

	internal static ReportEntry create( ResultVM vm, bool isKnownTest ) {
		ReportEntry e = new ReportEntry();
		BenchmarkTest test = vm.test;

		// The shader model keeps the major version in the high nibble, so 0x62 gives "6.2".
		byte smByte = (byte)test.shaderModel;
		e.sm        = Report.printVersion( (byte)( smByte >> 4 ), (byte)( smByte & 0xF ) );
		e.bitcasts  = test.amdFp16Bitcast.ToString().ToLowerInvariant();
		if( test.flags != 0 )
			e.flags = test.flags.ToString();
		e.isDefault = test.isDefault;

		if( vm.success )
			e.rate = XmlConvert.ToString( vm.rate );
		else {
			e.hresult = string.Format( "0x{0:X8}", vm.hresult );
			e.message = vm.failMessage;
		}

		// In bytes; only successful tests carry a memory use.
		if( vm.memory is MemoryUse mem ) {
			e.cpuMemory = mem.cpu.ToString();
			e.gpuMemory = mem.gpu.ToString();
		}

		if( isKnownTest )
			e.text = vm.transcribedText;
		return e;
	}
} // end class ReportEntry
} // end namespace
