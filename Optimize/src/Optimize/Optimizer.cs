using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LorlaLia;

namespace Optimize
{
    public class Optimizer
    {
        #region Data Members

        public List<OptimizedSheet> OptimizedSheets = new List<OptimizedSheet>();
        public ObservableCollection<OptimizedSheet> OptimizedUniqueLayouts = new ObservableCollection<OptimizedSheet>();

        public List<OptimizedPiece> PlacedPieces = new List<OptimizedPiece>();
        public List<OptimizedPiece> UnplacedPieces = new List<OptimizedPiece>();

        public List<InputPiece> InputPieces = new List<InputPiece>();
        public List<InputSheet> InputSheets = new List<InputSheet>();

        private double _BladeWidth;
        private int _OptimizationLevel;
        private int _RandomSeed;
        private bool _HasGrain;
        private int _OptimizationType;
        private int _OptimizationNoStages;

        #endregion

        #region Constructor

        public Optimizer ()
        {

        }

        #endregion

        #region Properties
        public double BladeWidth
        {
            get { return _BladeWidth; }
            set { _BladeWidth = value; }
        }

        public int OptimizationLevel
        {
            get { return _OptimizationLevel; }
            set { _OptimizationLevel = value; }
        }

        public int RandomSeed
        {
            get { return _RandomSeed; }
            set { _RandomSeed = value; }
        }

        public bool HasGrain
        {
            get { return _HasGrain; }
            set { _HasGrain = value; }
        }

        public int OptimizationType
        {
            get { return _OptimizationType; }
            set { _OptimizationType = value; }
        }

        public int OptimizationNoStages
        {
            get { return _OptimizationNoStages; }
            set { _OptimizationNoStages = value; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Gives every piece a symbol per sheet: pieces are sorted so equal sizes are adjacent,
        /// then each run of equal size becomes one unique-dimension entry.
        /// </summary>
        private void CalculateDimensionalPieces()
        {

            foreach (OptimizedSheet s in OptimizedSheets)
            {
                // Sheets with grain keep width and height apart, so a rotated size counts as a
                // different piece; others match in either orientation.
                if (s.HasGrain == true)
                {
                    s.Pieces.Sort(PieceComparer.CompareHeightWidth);
                }
                else
                {
                    s.Pieces.Sort(PieceComparer.CompareLargerSmallerDimension);
                }

                // 64 is one below 'A', so the first size gets 'A' and numeric 1; symbols restart
                // on each sheet.
                int pieceName = 64;

                // Blank entry with zero size, so the first piece always starts a new group unless
                // it has zero width and height.
                UniqueDimensionPiece prevPiece = new UniqueDimensionPiece();

                foreach (OptimizedPiece piece in s.Pieces)
                {
                    if (s.HasGrain)
                    {
                        // Comparing only with the previous entry is enough because the sort above
                        // placed equal sizes next to each other.
                        if ((prevPiece.Height != piece.Position.Height) || (prevPiece.Width != (piece.Position.Width)))
                        {
                            pieceName = (pieceName + 1);
                            UniqueDimensionPiece udp = new UniqueDimensionPiece(piece);
                            s.UniqueDimensionPieces.Add(udp);
                            prevPiece = udp;
                        }
                        else
                        {
                            prevPiece.Quantity += 1;
                        }
                    }
                    else
                    {
                        if ((prevPiece.LargerDimension != piece.Position.LargerDimension) || (prevPiece.SmallerDimension != (piece.Position.SmallerDimension)))
                        {
                            pieceName = (pieceName + 1);
                            UniqueDimensionPiece udp = new UniqueDimensionPiece(piece);
                            s.UniqueDimensionPieces.Add(udp);
                            prevPiece = udp;
                        }
                        else
                        {
                            prevPiece.Quantity += 1;
                        }
                    }

                    // After 26 sizes the alphabetic symbol continues with the characters after
                    // 'Z', while the numeric symbol keeps counting.
                    piece.SymbolAlphabetic = ((char)pieceName).ToString();
                    piece.SymbolNumeric = (pieceName - 64).ToString();
                    prevPiece.SymbolAlphabetic = piece.SymbolAlphabetic;
                    prevPiece.SymbolNumeric = piece.SymbolNumeric;
                }
            }
        }

        /// <summary>
        /// Groups sheets whose layout description is the same; the first sheet of each group is
        /// kept as its representative and its Occurances grows for each further match.
        /// </summary>
        private void CalculateUniqueLayouts()
        {
            this.OptimizedUniqueLayouts.Clear();

            // Descriptions are refreshed for every sheet before any comparison, so a match never
            // uses a stale description.
            for (int i = 0; i < this.OptimizedSheets.Count; i++)
            {
                this.OptimizedSheets[i].RefreshLayoutDescriptionString();
            }

            for (int i = 0; i < this.OptimizedSheets.Count; i++)
            {
                OptimizedSheet currentSheet = this.OptimizedUniqueLayouts.FirstOrDefault(s => s.LayoutDescription == this.OptimizedSheets[i].LayoutDescription);

                if (currentSheet == null)
                {
                    SheetTemplate st = new SheetTemplate();
                    st.LayoutDescription = this.OptimizedSheets[i].LayoutDescription;
                    // Template names are 1-based and follow the order in which new layouts are
                    // first found.
                    st.Name = (this.OptimizedUniqueLayouts.Count + 1).ToString();
                    st.OptimizedSheets.Add(this.OptimizedSheets[i]);

                    // The representative is the sheet itself, not a copy, so raising Occurances
                    // changes that sheet in OptimizedSheets.
                    this.OptimizedUniqueLayouts.Add(st.OptimizedSheets.First());
                }
                else
                {
                    currentSheet.Occurances +=1;
                }
            }
        }

        #endregion

        #region Output Properties

        public double AreaTotal
        {
            get 
            {
                double areaTotal = 0.0d;

                foreach (OptimizedSheet os in this.OptimizedSheets)
                {
                    areaTotal += os.AreaTotal;
                }

                return areaTotal; 
            }
        }

        public double AreaUsed
        {
            get 
            {
                double areaUsed = 0.0d;

                foreach (OptimizedSheet os in this.OptimizedSheets)
                {
                    areaUsed += os.AreaUsed;
                }

                return areaUsed; 
            }            
        }

        public double UtilizationUsed
        {
            get 
            {
                double utilUsed = this.AreaUsed;

                // When nothing is used the result is 0 rather than 0 divided by the total area.
                if (this.AreaUsed != 0.0d)
                {
                    utilUsed = this.AreaUsed / this.AreaTotal;
                }
                else
                {
                    utilUsed = 0.0d;
                }

                return utilUsed; 
            }
        }

        public double UtilizationUnused
        {
            get { return 1.0d - this.UtilizationUsed; }
        }

        /// <summary>
        /// The sheet cut lengths are summed and scaled by 0.001, e.g. 5000 becomes 5.0.
        /// </summary>
        public double CutLength
        {
            get 
            {
                double cutLength = 0.0d;      
                
                foreach (OptimizedSheet os in this.OptimizedSheets)
                {
                    cutLength += os.CutLength;
                }

                return cutLength * 0.001;
            }
        }

        /// <summary>
        /// Returns the total cost of all the cuts based on 
        /// the cost of the cut per meter.
        /// </summary>
        public decimal GetTotalPriceOfCutting(decimal PricePerMeterOfCutting, decimal PricePerSheetOfCutting)
        {
            // CutLength is already in metres: the metres times the price per metre, plus the
            // per-sheet price times the sheet count.
            decimal cost = Convert.ToDecimal(this.CutLength);
            cost = cost * PricePerMeterOfCutting;
            cost = cost + (this.OptimizedSheets.Count * PricePerSheetOfCutting);
            return cost;
        }

        /// <summary>
        /// Takes the size of the first sheet for all sheets, so the result matches the real total
        /// only when every sheet has the same size; 0 when there are no sheets.
        /// </summary>
        public double GetTotalSheetSqm
        {
            get
            {
                double totalArea = 0.0d;
                if (this.OptimizedSheets.Count > 0)
                {
                    totalArea = this.OptimizedSheets.Count;
                    totalArea = totalArea * this.OptimizedSheets[0].Position.Width;
                    totalArea = totalArea * this.OptimizedSheets[0].Position.Height;
                    totalArea = totalArea * 0.000001;
                }                             

                return totalArea;
            }
        }

        #endregion

        /// <summary>
        /// Clears earlier results before running; with no input pieces it produces no sheets, but
        /// the layout and symbol steps still run and the unique layouts are emptied.
        /// </summary>
        public void RunOptimizer()
        {           
            OptimizeEngine oe = new OptimizeEngine();

            this.PlacedPieces.Clear();
            this.OptimizedSheets.Clear();

            // Set the material type (solid or has grain)
            if (this.InputPieces.Count > 0)
            {
                oe.HasGrain = HasGrain;

                // The blade width is rounded up to an int before it reaches the engine.
                oe.RunOptimizer(ConvertSpecial.ConvertDoubleToRoundedUpInt(this.BladeWidth), this.OptimizationLevel, this.RandomSeed,
                                            this.OptimizedSheets, this.PlacedPieces, this.InputPieces, this.InputSheets, this.OptimizationType, this.OptimizationNoStages);
            }
            else
            {
                this.OptimizedSheets.Clear();
            }

            // Unique layouts are computed before symbols are assigned, so layout descriptions do
            // not reflect the symbols.
            this.CalculateUniqueLayouts();
            this.CalculateDimensionalPieces();
        }
    }
}
