using System;
using System.Collections.Generic;

namespace Benchmark.ViewModels {
    internal static class CompletionExt {
        // Get how much better the performance is than the default parameters
        public static eCompletionStatus completionStatus(this IEnumerable<ResultVM> coll) {
            double valueMax = 0.0;
            double valueDefault = 0.0;
            foreach (ResultVM vm in coll) {
                if (vm.success) {
                    valueMax = Math.Max(valueMax, vm.rate);
                    if (vm.test.isDefault) {
                        valueDefault = vm.rate;
                    }
                }
            }
            // With default rate 10.0, a best rate up to 10.05 is WorseOrEqual, below 10.5 is
            // SlightlyBetter, and 10.5 or more is Better. With no successful default, valueDefault
            // stays 0 and any positive rate counts as Better.
            double threshold = valueDefault * 1.005;
            if (valueMax <= threshold) {
                return eCompletionStatus.WorseOrEqual;
            }
            threshold = valueDefault * 1.05;
            if (valueMax < threshold) {
                return eCompletionStatus.SlightlyBetter;
            }
            return eCompletionStatus.Better;
        }
    }
}
