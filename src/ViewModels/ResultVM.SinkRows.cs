using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;

using Bench        = EngineCommon.Benchmark;
using EngineCommon;
using EngineCommon.Benchmark;
using EngineCommon.Stats;

namespace Benchmark.ViewModels {
/// <summary>
/// One row of the results list. Success and failure each have their own constructor.
/// </summary>
public sealed partial class ResultVM : INotifyPropertyChanged {
	/// <summary>
	/// The event args hold no per-row state, so every row Sink makes shares one set.
	/// </summary>
	private static readonly ResultResources sharedResources = new ResultResources();

	internal ResultVM( in Bench.BenchmarkResult result ) {
		rate         = result.rate;
		label        = BenchmarkUtils.shortDescription( in result.test );
		visDefault   = result.test.isDefault ? Visibility.Visible : Visibility.Collapsed;
		// For example, 12.345 gives "12.35 realtime rate", formatted in the current culture.
		status       = string.Format( "{0:F2} realtime rate", result.rate );
		background   = ConditionalFormat.pending;
		success      = true;
		test         = result.test;
		memory       = result.memory;
		transcribedText = result.text;
		resources    = sharedResources;
	}

	/// <summary>
	/// Failure row: success stays false and rate stays 0, so colouring and best-result selection
	/// skip it.
	/// </summary>
	internal ResultVM( Bench.BenchmarkTest test, int hr, string? why ) {
		label      = BenchmarkUtils.shortDescription( in test );
		visDefault = test.isDefault ? Visibility.Visible : Visibility.Collapsed;

		// for reporting native errors, the sink sets an unhelpful placeholder
		if( why != null && why.StartsWith("Unexpected HRESULT") )
			why = null;

		// Falls back to the system text for the HRESULT, then to the raw code. A non-failure code
		// like 5 gives "Status 0x00000005".
		status     = why
			?? Marshal.GetExceptionForHR(hr)?.Message?.Trim()
			?? string.Format( "Status 0x{0:X8}", hr );

		background = ConditionalFormat.failed;
		this.test  = test;
		hresult    = hr;
		failMessage= why;
		resources  = sharedResources;
	}
} // end class ResultVM
} // end namespace
