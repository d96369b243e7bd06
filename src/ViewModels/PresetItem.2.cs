using System.Runtime.CompilerServices;
using EngineCommon;

namespace Benchmark.ViewModels {
public sealed class PresetItem {
	private readonly         string label;
	public readonly          byte   value;

	private PresetItem( string label, byte value ) {
		this.label = label;
		this.value = value;
	}

	public override string ToString() {
		return label;
	}

	// Voxtral preset
	public static readonly
	PresetItem[] voxtralPresets = [
		new PresetItem( "Low",    0 ),
		new PresetItem( "Medium", 1 ),
		new PresetItem( "High",   2 ),
	];
} // end class PresetItem
} // end namespace
