using System.IO;
using System.Collections.Generic;
using Benchmark.ViewModels;
using System.Xml.Serialization;
using System;

namespace Benchmark.Reports {
/// <summary>
/// Audio element of the XML report. For known test files only name and hash are written, because
/// bytes stays null and null attributes are omitted.
/// </summary>
public sealed class Audio {
	[XmlAttribute] public string  name;
	[XmlAttribute] public string  bytes;
	[XmlAttribute] public string  hash;

	[ XmlIgnore ]
	public bool              isKnownTest    {get;}

	// XML deserialisation support
	public Audio() {}

	private static readonly HashSet<Guid> knownTests = new HashSet<Guid>() {
		new Guid( "0859b031-7e09-2497-237f-74f3b45ba87d" ),
		new Guid( "c703c93a-4263-afec-08da-c7e64653187f" ),
		new Guid( "1aa528bc-7fe8-a038-936f-f0a381e37150" ),
	};

	/// <summary>
	/// A known test file keeps its file name. Any other file is reported only as "*" plus its
	/// extension, together with its length.
	/// </summary>
	internal Audio( AudioInfo info ) {
		hash        = info.hash.ToString( "D" );
		isKnownTest = knownTests.Contains( info.hash );

		if( isKnownTest ) {
			name = info.name;
			return;
		}

		string ext = Path.GetExtension( info.name );
		name = "*" + ext;
		bytes = info.length.ToString();
	}
}
} // end namespace
