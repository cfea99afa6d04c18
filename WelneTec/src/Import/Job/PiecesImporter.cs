/*
 * Adds each piece from the piece source to the job's piece collection and hands back the source's
 * maps of sheet and edging materials it reports missing.
 */
using System.Collections.Generic;
using WelneTec.Interfaces;

namespace WelneTec.Import.Job
{
    public class PiecesImporter
    {
        private IJob _job;
        private IPiecesSource _pieceSource;
        public PiecesImporter(IJob job, IPiecesSource inputPieceSource)
        {
            _job = job;
            _pieceSource = inputPieceSource;
        }

        public void Import(out Dictionary<string, string> MissingSheetMaterials, out Dictionary<string, string> MissingEdgingMaterials)
        {
            // GetPieces sets both out maps once it returns, before the loop reads any piece.
            foreach (var p in _pieceSource.GetPieces(out MissingSheetMaterials, out MissingEdgingMaterials))
            {
                _job.Pieces.Add(p);
            }
        }
    }
}
