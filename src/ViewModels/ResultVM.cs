using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using EngineCommon.Benchmark;
using EngineCommon.Stats;

namespace Benchmark.ViewModels
{
    /// <summary>View model for benchmark and transcription results.
    /// Implements <see cref="INotifyPropertyChanged" /></summary>
    /// <remarks>Instance properties are written on the task thread except
    /// where otherwise noted.</remarks>
    public sealed partial class ResultVM : INotifyPropertyChanged
    {
        internal readonly BenchmarkTest test;

        /// <summary>Get the short description of the test.</summary>
        public string label { get; }

        /// <summary>Get a value describing the result status.</summary>
        public string status { get; private set; }

        /// <summary>Get a value indicating whether this test is default.</summary>
        public Visibility visDefault { get; }

        /// <summary>
        /// Visible only from testStarting until the test completes, fails or hideProgress runs.
        /// </summary>
        public Visibility visProgress { get; private set; } = Visibility.Collapsed;

        internal ResultVM(in BenchmarkTest test, ResultResources resources)
        {
            this.test = test;
            this.resources = resources;

            label = test.shortDescription();
            visDefault = test.isDefault ? Visibility.Visible : Visibility.Collapsed;

            background = ConditionalFormat.pending;
            status = string.Empty;
        }

        /// <summary>
        /// Only successful, unexpired results get a colour graded between min and max; failed ones
        /// keep the failed brush.
        /// </summary>
        internal void format(double min, double max)
        {                       // called from the UI thread
            if (!success || isExpired)
                return;

            background = ConditionalFormat.conditional(rate, min, max);
            PropertyChanged?.Invoke(this, resources.pceaBackground);
        }

        internal double rate { get; private set; }
        internal bool success { get; private set; }
        internal MemoryUse? memory { get; private set; }
        internal int hresult { get; private set; }
        internal string failMessage { get; private set; }

        internal string transcribedText { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public Brush background { get; private set; }

        public override string ToString() => label + " — " + status;

        /// <summary>
        /// Writes label, a tab, status, and a line break.
        /// </summary>
        internal void appendTsv(StringBuilder sb)
        {
            // Writes one row as label, tab, status, then a newline.
            sb.AppendJoin("\t", new[] { label, status });
            sb.AppendLine();
        }

        public bool isExpired { get; private set; }
        public double progressValue { get; private set; }

        ResultResources resources { get; }

        internal void testCompleted(Dispatcher dispatcher, in BenchmarkResult result)
        {
            rate = result.rate;
            status = $"{result.rate:F2} realtime rate";
            // Reset to pending here; the graded colour is applied later by format on the UI
            // thread.
            background = ConditionalFormat.pending;
            success = true;
            isExpired = false;
            memory = result.memory;
            transcribedText = result.text;

            progressValue = 0.0;
            visProgress = Visibility.Collapsed;

            notify(dispatcher, resources.pceaAll);
        }

        internal void testFailed(Dispatcher dispatcher, int hr, string why)
        {
            // Generic "Unexpected HRESULT" text is dropped so status falls back to the system
            // message for hr, then to hex, e.g. -1 gives "Status 0xFFFFFFFF".
            if (why?.StartsWith("Unexpected HRESULT") == true)
                why = null;
            status = why ?? Marshal.GetExceptionForHR(hr)?.Message?.Trim() ?? $"Status 0x{hr:X8}";

            background = ConditionalFormat.failed;

            isExpired = false;
            hresult = hr;
            // Holds the filtered text, so it is null when the message was generic or absent.
            failMessage = why;
            rate = 0.0;
            success = false;
            progressValue = 0.0;
            visProgress = Visibility.Collapsed;

            notify(dispatcher, resources.pceaAll);
        }

        internal void hideProgress()
        {
            // Skips the notification when already collapsed.
            if (visProgress == Visibility.Collapsed)
                return;

            visProgress = Visibility.Collapsed;
            // Raised directly without the dispatcher, so callers must already be on the UI thread;
            // setExpired has the same rule.
            PropertyChanged?.Invoke(this, resources.pceaAll);
        }

        internal void progressUpdate(Dispatcher dispatcher, double val)
        {
            progressValue = val;
            notify(dispatcher, resources.pceaProgress);
        }

        internal void testStarting(Dispatcher dispatcher)
        {
            visProgress = Visibility.Visible;
            progressValue = 0.0;
            isExpired = false;
            status = string.Empty;
            notify(dispatcher, resources.pceaAll);
        }

        internal void setExpired()
        {
            // Setting an already expired result again raises no second notification.
            if (isExpired)
                return;

            isExpired = true;
            PropertyChanged?.Invoke(this, resources.pceaExpired);
        }

        void notify(Dispatcher dispatcher, PropertyChangedEventArgs pcea)
        {
            var pch = PropertyChanged;
            if (pch is null)
                return;

            // Worker-thread calls are queued to the dispatcher and run later; UI-thread calls run
            // at once.
            if (!dispatcher.CheckAccess()) {
                dispatcher.BeginInvoke(pch, new object[] { this, pcea });
            } else {
                pch.Invoke(this, pcea);
            }
        }
    }
}
