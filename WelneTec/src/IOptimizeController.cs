/*
 * Runs optimization over the input pieces, keeps one Optimizer per string key in OptimizerResults,
 * and exposes read-only totals that ResetTotals clears.
 */
using System.Collections.Generic;
using WelneTec.Interfaces;
using Optimize;

namespace WelneTec
{
    public interface IOptimizeController
    {
        Dictionary<string, Optimizer> OptimizerResults { get; }

        double UtilizationUnused { get; }
        long TotalPlacedPieces { get; }
        long TotalOptimizedSheets { get; }
        long TotalUniqueLayouts { get; }
        long TotalUniqueMaterials { get; }
        bool CannotPlacePiecesWarning { get; }
        void ResetTotals();
        bool Optimize_Input_Pieces();        
    }
}
