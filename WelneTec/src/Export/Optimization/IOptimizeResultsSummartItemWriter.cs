/*
 * Contract for writing a sequence of optimization summary items to an export target.
 */
using System.Collections.Generic;

namespace WelneTec.Export.Optimization
{
    public interface IOptimizeResultsSummartItemWriter
    {
        void WriteResults(IEnumerable<OptimizeResultsSummaryItem> Results);
    }
}
