/*
 * Supplies imported pieces and reports unmatched sheet and edging materials through two out maps,
 * which must be assigned on every return.
 */
using System.Collections.Generic;
using WelneTec.Interfaces;

namespace WelneTec.Import.Job
{
    public interface IPiecesSource
    {
        List<IPiece> GetPieces(out Dictionary<string, string> MissingSheetMaterials, out Dictionary<string, string> MissingEdgingMaterials);
    }
}
