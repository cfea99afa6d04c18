/*
 * Contract for writing a list of pieces out to an export target.
 */
using System.Collections.Generic;
using WelneTec.Interfaces;

namespace WelneTec.Export.Job
{
    public interface IPiecesWriter
    {
        void WritePieces(List<IPiece> inputPieces);
    }
}
