namespace LorlaLia
{
    /// <summary>
    /// How pieces are marked on a drawn sheet; stored as an int in
    /// Settings.DrawingPrintPieceSymbolOption, where the default 0 gives letters.
    /// </summary>
    public enum PrintPiecesSymbolOption
    {
        Alphabetic = 0,
        Numeric = 1
    }
}
