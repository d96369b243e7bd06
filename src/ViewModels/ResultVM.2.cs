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
public sealed class ResultVM : INotifyPropertyChanged {
	public string  label          {get;}
	public string  status         {get;}
	public Visibility  visDefault {get;}

	internal readonly double        rate;
	internal readonly bool          success;
	internal readonly Bench.BenchmarkTest test;
	internal readonly MemoryUse?    memory;

	// failure case
	internal readonly int                  hresult;
	internal readonly string?              failMessage;
	internal readonly string?      transcribedText;

	public event PropertyChangedEventHandler? PropertyChanged;

	private static readonly
	PropertyChangedEventArgs pceaBackground = new PropertyChangedEventArgs(nameof(background));

	public Brush   background     {get; private set;}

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
	}

	/// <summary>
	/// Failed rows keep their failure background. Successful rows are recoloured by where their
	/// rate falls between min and max.
	/// </summary>
	internal void format( double min, double max ) {
		if( !success )
			return;

		background = ConditionalFormat.conditional( rate, min, max );
		PropertyChanged?.Invoke( this, pceaBackground );
	}

	public override string ToString() {
		return label + " — " + status;
	}

	/// <summary>
	/// Writes label, a tab, status, and a line break.
	/// </summary>
	internal void appendTsv( StringBuilder sb ) {
		sb.AppendJoin( "\t", new string[] { label, status } );
		sb.AppendLine();
	}
} // end class ResultVM
} // end namespace
