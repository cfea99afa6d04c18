/*
 * Observable list of pieces that can also be read or replaced by UID.
 */
using System.Collections.ObjectModel;
using System.Linq;
using WelneTec.Interfaces;

namespace WelneTec
{
    public class PieceCollection : ObservableCollection<IPiece>
    {
        public PieceCollection() { }

        public IPiece this[string UID]
        {
            get
            {
                // First picks the earliest match and throws when no piece has this UID.
                return this.First<IPiece>(p => p.UID == UID);
            }
            set
            {
                // Writes through the integer indexer, so the match is replaced in place.
                this[IndexOf(this.First<IPiece>(p => p.UID == UID))] = value;
            }
        }
    }
}
