using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using Cgml;
using Benchmark.ViewModels;
using EngineCommon;
using EngineCommon.Benchmark;

namespace Benchmark.Reports {
public sealed class Report {
	[XmlElement( "Adapter" )]
	public GpuInfo                   gpuInfo;

	[XmlElement("Model")]
	public ModelInfo                 model;

	[XmlElement("Audio")]
	public Audio                     audio;

	[XmlElement("Test")]
	public List<ReportEntry>         entries;

	// XML deserialisation support
	public Report() {}

	/// <summary>
	/// Building an XmlSerializer is costly, so one instance is created once and reused for every
	/// save.
	/// </summary>
	private static readonly
	XmlSerializer serialiser = new XmlSerializer( typeof(Report) );

	/// <summary>
	/// For example, major 6 and minor 0 give "6.0".
	/// </summary>
	internal static string printVersion( byte major, byte minor ) {
		return string.Format( "{0}.{1}", major, minor );
	}

	/// <summary>
	/// Needs a run that has at least started. A null deviceInfo or audioInfo makes this constructor
	/// throw.
	/// </summary>
	private Report( Sink sink ) {
		gpuInfo  = new GpuInfo(sink.deviceInfo!.Value);
		model    = new ModelInfo(sink);
		audio    = new Audio(sink.audioInfo!.Value);
		entries  = sink.results.Select( e => ReportEntry.create( e, audio.isKnownTest ) ).ToList();
	}

	internal static void save( string path, Sink sink ) {
		using FileStream fileStream = File.Create(path);
		save(fileStream, sink);
	}

	internal static void save( Stream stream, Sink sink ) {
		Report report = new Report( sink );
		// The output is UTF-8 with no byte order mark. The second argument makes the encoder throw
		// on invalid characters rather than substitute them.
		XmlWriterSettings xws = new XmlWriterSettings {
			Indent      = true,
			IndentChars = "\t",
			Encoding    = new UTF8Encoding( false, true )
		};

		using XmlWriter xmlWriter = XmlWriter.Create( stream, xws );
		serialiser.Serialize( xmlWriter, report );
	}
}
} // end namespace
