using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using EngineCommon.Benchmark;

namespace Benchmark.ViewModels
{
    public sealed partial class ProgressVM : INotifyPropertyChanged
    {
        internal readonly Dispatcher dispatcher;

        public string label { get; private set; } = string.Empty;

        public Visibility visProgress =>
            isPending ? Visibility.Visible : Visibility.Collapsed;

        public Visibility visIdle =>
            isPending ? Visibility.Collapsed : Visibility.Visible;

        FmaConstants fma;

        bool isPending = false;
        readonly object syncRoot = new object();
        double m_progress;

        public bool progressInd { get; internal set; }

        readonly PropertyChangedEventArgs pceaProgress, pceaLabel, pceaAll;

        internal ProgressVM(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
            pceaProgress = new PropertyChangedEventArgs(nameof(progress));
            pceaLabel = new PropertyChangedEventArgs(nameof(label));
            pceaAll = new PropertyChangedEventArgs(null);
            stopwatch = new Stopwatch();
        }

        public void benchmarkComplete()
        {
            isPending = false;
            visibility = Visibility.Hidden;
            PropertyChanged?.Invoke(this, pceaAll);
        }

        /// <summary>
        /// A negative count or one above 65535 throws OverflowException here rather than wrapping.
        /// </summary>
        internal void plannedTests(int length) => testCount = checked((ushort)length);

        public event PropertyChangedEventHandler PropertyChanged;

        internal void testStarting(in BenchmarkTest test, ushort testIndex)
        {
            string testDescr = test.shortDescription();
            label = $"Test {testIndex + 1} of {testCount} — {testDescr}";

            postUpdate(pceaLabel);

            // With progressInd set, only the label is updated and the numeric bar stays as it is.
            if (progressInd)
                return;

            // Each test owns one equal slice of the bar, e.g. index 1 of 4 spans 0.25 to 0.5.
            var low = (double)testIndex / testCount;
            var high = (double)(testIndex + 1) / testCount;
            fma = FmaConstants.fromRange(low, high);

            progress = fma.add;      // y-intercept
            postUpdate(pceaProgress);
        }

        internal void progressUpdate(double progress)
        {
            if (progressInd)
                return;

            this.progress = fma.apply(progress);

            postUpdate(pceaProgress);
        }

        /// <summary>
        /// Raised directly on the UI thread. From any other thread it is queued with BeginInvoke and
        /// not waited for.
        /// </summary>
        void postUpdate(PropertyChangedEventArgs pcea)
        {
            // A local copy keeps a concurrent unsubscribe from nulling the handler between the
            // check and the call.
            var pch = PropertyChanged;

            if (pch is null)
                return;

            // Calls from worker threads are queued to the UI thread and run later; calls on the UI
            // thread run at once.
            if (!dispatcher.CheckAccess()) {
                dispatcher.BeginInvoke(pch, new object[] { this, pcea });
            } else {
                pch.Invoke(this, pcea);
            }
        }
    }
}
