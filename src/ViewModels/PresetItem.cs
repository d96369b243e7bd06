namespace Benchmark.ViewModels {
    public sealed class PresetItem {
        private PresetItem(string label, byte value) {
            this.label = label;
            this.value = value;
        }

        /// <summary>
        /// value is passed as the benchmark preset index. The main window selects index 1 by
        /// default, so reordering these entries changes that default.
        /// </summary>
        public static readonly PresetItem[] voxtralPresets = {
            new PresetItem("Low", 0),
            new PresetItem("Medium", 1),
            new PresetItem("High", 2),
        };

        /// <summary>
        /// The label is what WPF displays for the item.
        /// </summary>
        public override string ToString() {
            return this.label;
        }

        private readonly string label;

        public readonly byte value;
    }
}
