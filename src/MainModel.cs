using EngineCommon.ViewModels;

namespace Benchmark {
    /// <summary>Just the parts exposed to the UI.</summary>
    internal sealed class MainModel {
        /// <summary>
        /// Adapters and models are listed once here, and this class never refreshes the lists.
        /// </summary>
        public MainModel() {
            string modelPath = ModelPickerVM.getModelsFolder();
            localModels = LocalModelItem.getModels(modelPath, false);
            graphicAdapters = GraphicAdapterItem.list();
        }
        public readonly GraphicAdapterItem[] graphicAdapters;
        public readonly LocalModelItem[] localModels;
    }
}
