using System.Xml.Serialization;
using Benchmark.ViewModels;
using EngineCommon;

namespace Benchmark.Reports {
public sealed class ModelInfo {
	[XmlAttribute]
	public eModelType    type;

	[XmlAttribute]
	public string?       voxtralPreset;

	[XmlText]
	public string?       name;

	// XML deserialisation support
	public ModelInfo() {}

	internal ModelInfo( Sink sink ) {
		name = sink.modelName;

		type = sink.modelType;

		// The preset is written only for Voxtral models. Indexes outside 0–2 leave it null and
		// omitted, including null and the byte.MaxValue that Sink starts with.
		if( type == eModelType.Voxtral ) {
			voxtralPreset = sink.presetIndex switch {
				0 => "low",
				1 => "medium",
				2 => "high",
				_ => null
			};
		}
	}
}
} // end namespace
