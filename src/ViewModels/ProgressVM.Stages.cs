using System.ComponentModel;
using System.Diagnostics;

using Bench = EngineCommon.Benchmark;

using System.Windows;
using System.Windows.Threading;

namespace Benchmark.ViewModels {
/// <summary>
/// Each test owns an equal 1/testCount slice of the bar. The first loadFraction of the slice covers
/// the load stage and the rest covers the later stages.
/// </summary>
public sealed partial class ProgressVM : INotifyPropertyChanged {
	public Visibility      visibility  {get; private set;} = Visibility.Hidden;

	/// <summary>
	/// Before any test has been timed, one eighth of each slice is given to loading.
	/// </summary>
	private const double             defaultLoadFraction = 0.125;
	private double                   loadFraction = defaultLoadFraction;

	/// <summary>
	/// Locked because the benchmark thread writes this value while the UI thread reads it.
	/// </summary>
	public double          progress {
		get {
			lock( syncRoot )
				return m_progress;
		}
		private set {
			lock( syncRoot )
				m_progress = value;
		}
	}

	private ushort                   testIndex, testCount;
	private Bench.BenchmarkStage     stage;

	private readonly Stopwatch       stopwatch;
	private long                     loadTicks;

	public void benchmarkStarting() {
		isPending = true;
		visibility = Visibility.Visible;
		label = string.Empty;
		progress = 0;
		loadFraction = defaultLoadFraction;
		testIndex = 0;
		// A count of 1 avoids dividing by zero before the first test reports.
		testCount = 1;
		stage = Bench.BenchmarkStage.load;
		// Raises with null property name, which WPF treats as "all properties changed", so
		// both visibilities and progress refresh together.
		PropertyChanged?.Invoke( this, new PropertyChangedEventArgs(null) );
	}

	internal void testStarting( in Bench.BenchmarkTest test ) {
		testIndex = test.testIndex;
		testCount = test.testsCount;
		stage = Bench.BenchmarkStage.load;
		loadTicks = 0;

		// For example, test index 2 of 4 with loadFraction 0.125 maps loading from 0.5 to 0.53125.
		double start = (double)testIndex / testCount;
		double end = (testIndex + loadFraction) / testCount;
		fma = FmaConstants.fromRange( start, end );
		stopwatch.Restart();

		string desc = BenchmarkUtils.shortDescription( in test );
		label = $"Test {testIndex + 1} of {testCount} — {desc}";
		postUpdate( pceaLabel );

		// fma.add is the bar position at the start of the mapped range.
		progress = fma.add;
		postUpdate( pceaProgress );
	}

	internal void testCompleted() {
		stopwatch.Stop();
		long totalTicks = stopwatch.Elapsed.Ticks;
		// The measured ratio of load time to total time for this test becomes the load share of
		// the next test's slice.
		loadFraction = (double)loadTicks / totalTicks;
	}

	internal void progressUpdate( Bench.BenchmarkStage stage, double progress ) {
		// On a stage change, the rest of the slice is remapped and the elapsed time is recorded as
		// the load time.
		if( stage != this.stage ) {
			this.stage = stage;
			loadTicks = stopwatch.Elapsed.Ticks;

			double start = (testIndex + loadFraction) / testCount;
			double end = (testIndex + 1.0) / testCount;
			this.fma = FmaConstants.fromRange( start, end );
		}

		this.progress = fma.apply( progress );
		postUpdate( pceaProgress );
	}
} // end class ProgressVM
} // end namespace
