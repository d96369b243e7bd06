using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Cgml;
using EngineCommon;
using EngineCommon.Benchmark;
using EngineCommon.ViewModels;
using Whisper;

namespace Benchmark.ViewModels {
/// <summary>
/// View model of the main window. windowEnabled is false while a run is in progress, and the
/// Benchmark button then acts as Cancel.
/// </summary>
public sealed partial class MainWindowVM : PropertyChangedBase, IDisposable {
	private void modelChanged( LocalModelItem? sel ) {
		// This may open the model file to probe its type, so the first selection of a model can be
		// slow or fail.
		Visibility vis = getModelType( sel ) == eModelType.Voxtral
			? Visibility.Visible
			: Visibility.Collapsed;

		if( vis != visVoxtralPreset ) {
			visVoxtralPreset = vis;
			NotifyOfPropertyChange(nameof(visVoxtralPreset));
		}
	}

	/// <summary>
	/// Probed types are cached per item. A failed probe returns Unknown without caching, so it is
	/// tried again on the next selection.
	/// </summary>
	private eModelType getModelType( LocalModelItem? i ) {
		if( i == null )
			return eModelType.Unknown;

		if( dictModelTypes.TryGetValue(i, out var type) )
			return type;

		try {
			type = WhisperFactory.getModelType( i.path );
			dictModelTypes.Add( i, type );
			return type;
		}
		catch {
			return eModelType.Unknown;
		}
	}

	public  string                 audioPath {
		get => m_audioPath;
		set {
			// Null becomes an empty string. Surrounding whitespace is trimmed, and only a trimmed
			// value is pushed back to the view.
			if( value != null ) {
				ReadOnlySpan<char> trimmed= value.AsSpan().Trim();
				if( trimmed.Length != value.Length ) {
					m_audioPath = trimmed.ToString();
					delayNotification( nameof(audioPath) );
				}
				else {
					m_audioPath = value;
				}
			}
			else {
				m_audioPath = string.Empty;
			}
			updateWithAudio();
		}
	}

	internal void transcribeOrCancel() {
		// During a run this only asks the sink to cancel. The button stays disabled until the run
		// ends and restoreIdleState re-enables it.
		if( !windowEnabled ) {
			sink.cancel();
			transcribeOrCancelEnabled = false;
			NotifyOfPropertyChange( nameof(transcribeOrCancelEnabled) );
			return;
		}
		// The task is kept so that windowClosing can cancel it and wait for it.
		transcribeTask = transcribe();
	}

	/// <summary>
	/// shuttingDown suppresses the error box a cancelled run would raise. The wait is capped at 128
	/// ms so closing the window is never held up for long.
	/// </summary>
	internal void windowClosing() {
		shuttingDown = true;

		if( transcribeTask == null )
			return;

		sink.cancel();
		try {
			transcribeTask.Wait( 128 );
		}
		catch {
			// we don't care about anything the
			// task did once we've canceled it.
		}
	}

	/// <summary>
	/// The dialog opens in the folder of the current audio file only when that file exists. Returns
	/// false if the user cancels.
	/// </summary>
	internal bool browseForAudio() {
		string? root = null;
		if( canTranscribe() )
			root = Path.GetDirectoryName( audioPath );

		string? file = AudioFilePicker.pickSingle( window, root );
		if( file == null )
			return false;

		audioPath = file;
		NotifyOfPropertyChange(nameof(audioPath));
		updateWithAudio();
		return true;
	}

	/// <summary>
	/// Notifies only when the computed enabled state actually changes.
	/// </summary>
	private void updateWithAudio() {
		bool wasEnabled = transcribeEnabled;
		bool isEnabled = canTranscribe();
		if( isEnabled == wasEnabled )
			return;

		transcribeEnabled = isEnabled;
		transcribeOrCancelEnabled = isEnabled;
		NotifyOfPropertyChange(nameof(transcribeEnabled));
		NotifyOfPropertyChange(nameof(transcribeOrCancelEnabled));
	}

	public ObservableCollection<ResultVM>       results       {get;}

	/// <summary>
	/// Returns null when the user cancels the dialog.
	/// </summary>
	private string? getPath( bool xml ) {
		var dlg = new Microsoft.Win32.SaveFileDialog() {
			Title = "Save Performance Report",
		};

		if( xml ) {
			dlg.Filter     = "XML files (*.xml)|*.xml";
			dlg.DefaultExt = "xml";
		}
		else {
			dlg.Filter     = "Text files (*.txt)|*.txt";
			dlg.DefaultExt = "txt";
		}

		if( !dlg.ShowDialog(window).GetValueOrDefault() )
			return null;

		return dlg.FileName;
	}

	/// <summary>
	/// Two header lines, then one tab-separated line per result.
	/// </summary>
	private string currentText() {
		var sb = new StringBuilder();
		sb.AppendLine( "==== " + benchmarkedGpu + " ====" );
		sb.AppendLine( "---- " + benchmarkedModel + " ----" );
		foreach( ResultVM i in results )
			i.appendTsv( sb );

		return sb.ToString();
	}

	internal void copyTsv() {
		var text = currentText();
		Clipboard.SetText( text );
	}

	/// <summary>
	/// Failures are shown in a message box and never propagate.
	/// </summary>
	internal void saveReport( bool xml ) {
		string? path = getPath(xml);
		if( path == null )
			return;

		try {
			if( xml ) {
				Reports.Report.save( path, sink );
				return;
			}

			File.WriteAllText( path, currentText() );
		}
		catch( Exception ex ) {
			string msg = ex.Message.Trim();
			msg = "Unable to save the report.\n" + msg;

			MessageBox.Show( window,
				msg,
				"Operation failed",
				MessageBoxButton.OK,
				MessageBoxImage.Exclamation
			);
		}
	}

	/// <summary>
	/// Errors from selectBest, such as having no successful results, surface here as a message box.
	/// </summary>
	internal void applyBest() {
		try {
			var best = selectBest();
			var dlg = new ApplyDialog(engineBenchmark, best) {
				Owner = window,
			};
			if( dlg.ShowDialog() == true ) {
				// Once preferences are applied, the status is lowered so the next start does
				// not prompt to save them again.
				completionStatus = eCompletionStatus.WorseOrEqual;
			}
		}
		catch( Exception ex ) {
			string msg = ex.Message.Trim();
			msg = "Unable to apply the preferences\n" + msg;

			MessageBox.Show( window,
				msg,
				"Apply preferences",
				MessageBoxButton.OK,
				MessageBoxImage.Exclamation
			);
		}

		BenchmarkTest selectBest() {
			if( results.Count <= 0 )
				throw new ApplicationException("No benchmark results available");

			bool hasGood = results.Any( static i => i.success );
			if( !hasGood )
				throw new ApplicationException("None of the benchmarks completed successfully");

			// Highest realtime rate among successful tests. On a tie the sort is stable, so the
			// earliest result wins.
			return results.Where( static i => i.success )
				.OrderByDescending( static i => i.rate )
				.Select( i => i.test )
				.First();
		}
	}

	/// <summary>
	/// Preselects the shared test audio when one exists. Returns false otherwise.
	/// </summary>
	private bool setupTestAudio() {
		string? path = SharedUtils.testAudioPath();
		if( path == null )
			return false;

		audioPath = path;
		NotifyOfPropertyChange(nameof(audioPath));
		updateWithAudio();
		return true;
	}


	/// <summary>
	/// Created only in developer mode and null otherwise, hence the ?. calls.
	/// </summary>
	private readonly iDeveloperDumps? devDumps;
} // end class MainWindowVM
} // end namespace
