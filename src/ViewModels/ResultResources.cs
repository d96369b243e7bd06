using System.ComponentModel;

namespace Benchmark.ViewModels {
    internal sealed class ResultResources {
        /// <summary>
        /// Each set of event args is built once and reused, so frequent progress updates allocate
        /// nothing. nameof keeps the names in step with ResultVM.
        /// </summary>
        public ResultResources() {
            pceaProgress = new PropertyChangedEventArgs(nameof(ResultVM.progressValue));
            pceaBackground = new PropertyChangedEventArgs(nameof(ResultVM.background));
            pceaExpired = new PropertyChangedEventArgs(nameof(ResultVM.isExpired));
            // A null property name tells INotifyPropertyChanged listeners that every property
            // changed.
            pceaAll = new PropertyChangedEventArgs(null);
        }
        public PropertyChangedEventArgs pceaProgress { get; }
        public PropertyChangedEventArgs pceaBackground { get; }
        public PropertyChangedEventArgs pceaExpired { get; }
        public PropertyChangedEventArgs pceaAll { get; }
    }
}
