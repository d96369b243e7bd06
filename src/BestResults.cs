using EngineCommon;
using EngineCommon.GpuInfo;
using EngineCommon.ViewModels;
using System;

namespace Benchmark {
    // This is the best results produced by the benchmark for a sepcified GPU and speech to text model.
    internal sealed class BestResults {
        // Create new instance
        public BestResults(ViewModels.Sink sink, GraphicAdapterItem gpu) {
            // Each benchmark result is reduced to at most one configuration per backend, and the
            // results are ordered fastest first.
            this.gpu = gpu;
            gpuInfo = sink.gpuInfo.Value.info;
            model = sink.modelName;
            // We'll use up to one best config for each backend if they are successful.
            var bd = sink.results;
            if (bd.Length <= 0)
                throw new System.ApplicationException("No benchmark results available");
            // Take the best result for each backend
            var span = new ResultTemp[3];
            foreach (ViewModels.ResultVM vm in bd) {
                if (vm.success) {
                    var bk = vm.test.config.backend;
                    ref ResultTemp sl = ref span[(int)bk];
                    var temp = new ResultTemp(vm);
                    // The comparison is strict, so on equal rates the first result seen is kept. A
                    // successful result with rate 0 or below never fills an empty slot, and that
                    // backend counts as missing.
                    if (temp.rate > sl.rate)
                        sl = temp;
                }
            }
            // Sort the backends by their speech speed
            Array.Sort(span);
            // Count the backends that delivered a result
            int count;
            for (count = 0; count < span.Length; ++count) {
                if (!span[count].isValid) {
                    break;
                }
            }
            if (count <= 0)
                throw new System.ApplicationException("None of the benchmarks completed successfully");
            // Copy the items
            var tmp = new BackendConfig[count];
            for (int bk = 0; bk < count; ++bk) {
                tmp[bk] = span[bk].upd;
            }
            arr = tmp;
        }
        public GraphicAdapterItem gpu { get; }
        public string model { get; }
        public string shortDescription() {
            return BenchmarkUtils.shortDescription(arr[0]);
        }
        /// <summary>
        /// This returns a reference into the array, so callers edit the fastest configuration in
        /// place rather than a copy.
        /// </summary>
        public ref BackendConfig updates() {
            return ref arr[0];
        }
        public int updatesCount {
            get { return arr.Length; }
        }
        public readonly GpuInformation gpuInfo;
        private readonly BackendConfig[] arr; // Array length is 1..3, ordered, fastest backend first
        private struct ResultTemp : IComparable<ResultTemp> {
            public ResultTemp(ViewModels.ResultVM vm) {
                rate = vm.rate;
                upd = vm.test.config;
                isValid = true;
            }
            public int CompareTo(ResultTemp other) {
                // Handle the case when one item is valid, and the other one isn't.
                // It gets sorted in descending order, so these are negated to have invalid ones after the valid ones.
                if (isValid != other.isValid) {
                    if (!isValid)
                        return 1;
                    return -1;
                }
                // Compare rates
                return other.rate.CompareTo(rate);
            }
            public readonly double rate;
            public readonly BackendConfig upd;
            public readonly bool isValid;
        }
    }
}
