using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Threading;

using Bench        = EngineCommon.Benchmark;
using EngineCommon;
using EngineCommon.Benchmark;
using Cgml;

namespace Benchmark.ViewModels {
/// <summary>
/// Receives engine callbacks on a worker thread and adds results to the collection on the UI
/// thread.
/// </summary>
internal sealed class Sink : Bench.iBenchmarkSink {
	public DeviceInfo?             deviceInfo   {get; private set;}
	public string?                 modelName    {get; private set;}
	public eModelType              modelType    {get; private set;}
	/// <summary>
	/// byte.MaxValue until a test starts, and ModelInfo reports that as no preset.
	/// </summary>
	public byte?                   presetIndex  {get; private set;} = byte.MaxValue;

	private          TaskCompletionSource<bool>? tscBenchmark;
	private volatile bool          shouldCancel;

	private readonly ProgressVM    progress;
	private readonly Dispatcher    dispatcher;

	public readonly ObservableCollection<ResultVM>  results;

	public AudioInfo?              audioInfo {get; private set;}

	public Sink( ProgressVM progress, iEngineBenchmark engineBenchmark ) {
		this.progress        = progress;
		this.engineBenchmark = engineBenchmark;
		dispatcher           = progress.dispatcher;
		results              = new ObservableCollection<ResultVM>();
		pfnAdd               = addResultImpl;
	}

	public Task runBenchmark( GpuBenchmarkSetup setup, string audio ) {
		// Only one run at a time. tscBenchmark is cleared when the run ends.
		if( tscBenchmark != null )
			throw new InvalidOperationException();

		audioInfo    = new AudioInfo( audio );
		tscBenchmark = new TaskCompletionSource<bool>();

		Action pfn = () => engineBenchmark.benchmarkGpuSetup(
			this, ref setup, audio
		);

		// The task is read before starting, because the field is nulled when the run finishes.
		Task<bool> task = tscBenchmark.Task;
		runBenchmarkImpl( pfn );
		return task;
	}

	public void cancel() {
		shouldCancel = true;
	}

	private readonly Action<ResultVM> pfnAdd;
	private readonly iEngineBenchmark engineBenchmark;

	/// <summary>
	/// The engine polls this. It is volatile so the worker sees a cancel set on the UI thread.
	/// </summary>
	bool Bench.iBenchmarkSink.shouldCancel() {
		return shouldCancel;
	}

	void Bench.iBenchmarkSink.benchmarkStarting( in sDeviceInfo deviceInfo, string modelName, eModelType modelType ) {
		this.deviceInfo = new DeviceInfo(in deviceInfo);
		this.modelName  = modelName;
		this.modelType  = modelType;
	}

	void Bench.iBenchmarkSink.testStarting( in BenchmarkTest test ) {
		progress.testStarting( in test );
		presetIndex = test.presetIndex;
	}

	void Bench.iBenchmarkSink.progressUpdate( BenchmarkStage stage, double val ) {
		progress.progressUpdate( stage, val );
	}

	void Bench.iBenchmarkSink.testCompleted( in BenchmarkResult result ) {
		progress.testCompleted();
		var vm = new ResultVM( in result );
		addResult(vm);
	}

	void Bench.iBenchmarkSink.testFailed( in BenchmarkTest test, int hr, string why ) {
		var vm = new ResultVM( test, hr, why );
		addResult(vm);
	}

	/// <summary>
	/// Posted through the dispatcher queue, so results appear in the order the engine reported
	/// them.
	/// </summary>
	private void addResult( ResultVM i ) {
		if( !dispatcher.CheckAccess() ) {
			dispatcher.BeginInvoke( pfnAdd, i );
			return;
		}

		addResultImpl( i );
	}

	private void addResultImpl( ResultVM i ) {
		results.Add( i );
	}


	void Bench.iBenchmarkSink.benchmarkComplete() {
		progress.benchmarkComplete();
		// TrySet completes the task only once, and the later TrySetResult in runBenchmarkImpl then
		// has no effect.
		tscBenchmark!.TrySetResult(true);
	}

	void Bench.iBenchmarkSink.benchmarkFailed( int hr, string why ) {
		progress.benchmarkComplete();
		var e = new COMException( why, hr );
		// The COMException carries the engine's HRESULT, and its message is what MainWindowVM
		// shows.
		tscBenchmark!.TrySetException(e);
	}

	/// <summary>
	/// async void: every failure of act is caught here and passed on through the task instead of
	/// being lost.
	/// </summary>
	private async void runBenchmarkImpl( Action act ) {
		try {
			results.Clear();
			shouldCancel = false;
			progress.benchmarkStarting();
			await Task.Run(act);
			tscBenchmark!.TrySetResult(true);
		}
		catch( Exception ex ) {
			tscBenchmark!.TrySetException(ex);
		}
		finally {
			tscBenchmark       = null;
			conditionallyFormat();
		}
	}

	private void conditionallyFormat() {
		double min = double.PositiveInfinity;
		double max = double.NegativeInfinity;
		foreach( var i in results ) {
			if( !i.success )
				continue;

			min = Math.Min( min, i.rate );
			max = Math.Max( max, i.rate );
		}

		// No colouring with fewer than two distinct successful rates. With none, min stays +∞
		// above max at −∞.
		if( min >= max )
			return;

		foreach( var i in results )
			i.format( min, max );
	}
} // end class Sink
} // end namespace
