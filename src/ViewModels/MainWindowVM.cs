using EngineCommon;
using EngineCommon.Benchmark;
using EngineCommon.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;

namespace Benchmark.ViewModels {
    public sealed partial class MainWindowVM : PropertyChangedBase, IDisposable {

        #region glue to the form

        /// <summary>
        /// Setup order matters. The sink must exist before results is read, and graphicAdapters[0]
        /// throws when no adapter is listed. The model is assigned through the field, so
        /// refreshQueue does not run here and the queue depth stays at "64".
        /// </summary>
        public MainWindowVM(Window window) {
            this.window = window;
            progress = new ProgressVM(window.Dispatcher);
            engineBenchmark = WhisperFactory.createBenchmark();
            sink = new Sink(progress, engineBenchmark);
            results = sink.results;
            graphicAdapters = App.mainModel.graphicAdapters;
            m_selectedAdapter = graphicAdapters[0];
            localModels = App.mainModel.localModels;
            m_selectedModel = localModels.FirstOrDefault();
            modelChanged(m_selectedModel);
            voxtralPresets = PresetItem.voxtralPresets;
            // Index 1 is the "Medium" preset.
            selectedVoxtralPreset = voxtralPresets[1];
            ConditionalFormat.startup();
            setupTestAudio();
            if (App.developerMode) {
                // A failure here only disables developer dumps. devDumps stays null, and every
                // later use goes through ?.
                try {
                    devDumps = new DeveloperDumps();
                } catch (Exception ex) {
                    string msg = ex.Message.Trim();
                    msg = "The program won’t append these XMLs to the ZIP file.\n" + msg;
                    MessageBox.Show(window, msg, "Unable to initialise developer mode", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }

        private async System.Threading.Tasks.Task transcribe() {
            string err = validateInputs();
            if (err != null) {
                MessageBox.Show(window, err, errorTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            } else {
                // This returns true only when the user pressed Cancel in the save-preferences
                // prompt, which aborts this start.
                if (!closingOrRestarting()) {
                    GpuBenchmarkSetup setup = default;
                    var adapter = selectedAdapter;
                    setup.adapter = adapter.pref;
                    setup.adapterName = adapter.ToString();
                    setup.adapterGuid = adapter.id;
                    setup.modelPath = m_selectedModel.path;
                    setup.gpuBackend = GpuBackend.AnyPrefer12;
                    setup.performanceMode = PerformanceMode.Normal;
                    setup.presetIndex = selectedVoxtralPreset.value;
                    setup.filterTests = this.reducedTestCount;
                    setup.builtinLog = BuiltinLogDestination.None;
                    if (RegistryExt.getBool(WhisperRegistry.key, "dbgLogToMailslot")) {
                        setup.builtinLog = BuiltinLogDestination.Mailslot;
                    }
                    setup.console = false;
                    // The benchmarked model and GPU are captured at start, so reports describe
                    // this run even if the selection changes later.
                    benchmarkedModel = Path.GetFileName(setup.modelPath);
                    benchmarkedGpu = selectedAdapter;
                    try {
                        // validateInputs has already limited the text to 1..128, so it fits a
                        // byte. A parse failure still lands in the catch below and shows a message
                        // box.
                        setup.gpuQueueLength = byte.Parse(gpuQueueLength.Trim());
                        // Set up the UI
                        completionStatus = eCompletionStatus.Incomplete;
                        windowEnabled = false;
                        transcribeOrCancelEnabled = true;
                        transcribeEnabled = false;
                        transcribeButton = "Cancel";
                        resultsAvailable = false;
                        Refresh();
                        // Only beyond this point can be cancelled.
                        await sink.runBenchmark(setup, audioPath);
                        // Update and refresh the UI.
                        resultsAvailable = true;
                        // completionStatus must be set before restoreIdleState, because Refresh
                        // there publishes it.
                        completionStatus = results.completionStatus();
                        // Save dumps. When in developer mode, successful benchmarks are also saved in the special container file.
                        devDumps?.add(sink);
                        // Restore the UI into a state that is ready to process another benchmark.
                        // The graphics device and the speech to text model may be changed, including the amount of the GPU parallel queue size for them.
                        restoreIdleState();
                    } catch (Exception ex) {
                        // Restore the UI into a state that is ready to process another benchmark.
                        restoreIdleState();
                        // While the window is closing, no message box is shown.
                        if (shuttingDown) {
                            // If we are closing the benchmark program while it is working,
                            // immediately exit the function, and the event handler.
                            return;
                        }
                        string text = ex.Message.Trim();
                        MessageBox.Show(window, text, errorTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    } finally {
                        // This runs on every path, including the early return during shutdown.
                        transcribeTask = null;
                    }
                }
            }
        }

        // If all the form inputs are valid, return null. Otherwise, return an error message.
        private string validateInputs() {
            // Validate the inputs.
            if (selectedAdapter == null) {
                return "Please select a graphics adapter to benchmark";
            }
            if (m_selectedModel == null) {
                return "Please select a speech to text model to benchmark";
            }
            // The audio file is checked again here because it may have been removed after it was
            // selected.
            if (!canTranscribe()) {
                return "Source audio file is missing";
            }
            // Validate the "parallel tasks in GPU queue" text box.
            {
                string txt = gpuQueueLength.Trim();
                long l;
                if (!long.TryParse(txt, out l)) {
                    return "The queue depth must be a number";
                }
                if (l < 1 || l > 128) {
                    return "The queue depth must be in [ 1 .. 128 ] interval";
                }
                // The normalized text is written back, so "064" becomes "64".
                txt = l.ToString();
                if (gpuQueueLength != txt) {
                    gpuQueueLength = txt;
                    this.NotifyOfPropertyChange(nameof(gpuQueueLength));
                }
            }
            return null;
        }

        private void restoreIdleState() {
            progress.benchmarkComplete();
            this.windowEnabled = true;
            this.transcribeOrCancelEnabled = true;
            // This re-enables the button without rechecking the audio file, which the next start
            // validates again.
            this.transcribeEnabled = true;
            this.transcribeButton = defaultButton;
            Refresh();
        }

        #endregion



        #region graphics devices and models

        public GraphicAdapterItem[] graphicAdapters { get; }

        public GraphicAdapterItem selectedAdapter {
            get {
                return this.m_selectedAdapter;
            }
            set {
                this.m_selectedAdapter = value;
                // Changing the adapter or model overwrites any queue depth the user typed with the
                // recommended one.
                refreshQueue();
            }
        }

        public LocalModelItem[] localModels { get; }

        public LocalModelItem selectedModel {
            get {
                return this.m_selectedModel;
            }
            set {
                this.m_selectedModel = value;
                modelChanged(value);
                refreshQueue();
            }
        }

        public PresetItem[] voxtralPresets { get; }
        public PresetItem selectedVoxtralPreset { get; set; }

        public System.Windows.Visibility visVoxtralPreset { get; private set; } = Visibility.Collapsed;

        public bool windowEnabled { get; private set; } = true;


        private const string errorTitle = "Unable to benchmark";

        private bool shuttingDown = false;
        private Task transcribeTask = null;

        #endregion

        #region audio source

        public bool transcribeEnabled { get; private set; }

        public bool transcribeOrCancelEnabled { get; private set; }

        // Can transcribe if there's not icon telling about the problem
        private bool canTranscribe() {
            if (string.IsNullOrWhiteSpace(this.audioPath)) {
                return false;
            }
            return File.Exists(this.audioPath);
        }

        #endregion


        public bool reducedTestCount { get; set; } = true;

        private const string defaultButton = "Benchmark";
        public string transcribeButton { get; private set; } = defaultButton;

        private string m_audioPath = string.Empty;

        private readonly Dictionary<LocalModelItem, eModelType> dictModelTypes = new Dictionary<LocalModelItem, eModelType>();

        private LocalModelItem m_selectedModel;
        private GraphicAdapterItem m_selectedAdapter;

        private string benchmarkedModel = string.Empty;

        public string gpuQueueLength { get; set; } = "64";

        private string savePath(bool xml) {
            SaveFileDialog dialog = new SaveFileDialog {
                Title = "Save Performance Report"
            };
            if (xml) {
                dialog.Filter = "XML files (*.xml)|*.xml";
                dialog.DefaultExt = "xml";
            } else {
                dialog.Filter = "Text files (*.txt)|*.txt";
                dialog.DefaultExt = "txt";
            }
            // ShowDialog returns bool?, and only true means the user confirmed.
            if (dialog.ShowDialog(window) != true) {
                return null;
            }
            return dialog.FileName;
        }

        public ProgressVM progress { get; }

        public bool resultsAvailable { get; private set; }

        public void Dispose() {
            // devDumps is null when developer mode is off or failed to initialise.
            this.devDumps?.Dispose();
            this.engineBenchmark.Dispose();
        }

        readonly Sink sink;
        readonly Window window;
        readonly EngineCommon.Benchmark.iEngineBenchmark engineBenchmark;

        public eCompletionStatus completionStatus { get; private set; }

        public bool closingOrRestarting() {
            string worthwhile;
            // The prompt appears only after a run that beat the defaults. Yes applies the best
            // settings first, No continues without saving, and Cancel stops the start.
            switch (this.completionStatus) {
                case eCompletionStatus.SlightlyBetter:
                    worthwhile = "slightly";
                    break;
                case eCompletionStatus.Better:
                    worthwhile = "substantially";
                    break;
                default:
                    return false;
            }
            string msg = "The previous benchmark delivered the parameters\n"
                + worthwhile + " better than default values.\n"
                + "Save the found preferences?";
            switch (MessageBox.Show(this.window, msg, "Confirmation", MessageBoxButton.YesNoCancel, MessageBoxImage.Question)) {
                case MessageBoxResult.Yes:
                    applyBest();
                    return false;
                case MessageBoxResult.Cancel:
                    return true;
                default:
                    return false;
            }
        }

        // Updates the GPU queue depth to the recommended value, and notify the UI.
        private void refreshQueue() {
            // With no model selected, the queue depth shown is left unchanged.
            if (this.m_selectedModel == null) {
                return;
            }
            byte depth;
            // We ignore exceptions. Instead of notifying the user, we silently keep the queue depth in UI unchanged.
            try {
                depth = this.engineBenchmark.lookupQueueDepth(this.m_selectedAdapter.pref, this.m_selectedModel.path);
            } catch {
                return;
            }
            // A depth of 0 means no recommendation, so the depth falls back to 64, the same as the
            // initial value.
            if (depth == 0) {
                depth = 64;
            }
            this.gpuQueueLength = depth.ToString();
            this.NotifyOfPropertyChange(nameof(gpuQueueLength));
        }

        // GPU used for the best results (if any)
        EngineCommon.ViewModels.GraphicAdapterItem benchmarkedGpu;


    }
}
