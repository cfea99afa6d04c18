using System.Collections.Generic;
using System.Linq;
using Optimize;
using Xunit;

namespace Tests
{
    public class OptimizerTests
    {
        static Optimizer Run(double blade, InputSheet sheet, int type, int stages, params InputPiece[] pieces)
        {
            var optimizer = new Optimizer { BladeWidth = blade, OptimizationType = type, OptimizationNoStages = stages };
            optimizer.InputSheets.Add(sheet);
            optimizer.InputPieces.AddRange(pieces);
            optimizer.RunOptimizer();
            return optimizer;
        }

        /// <summary>Every placed piece lies inside its sheet's trims, and pieces on one sheet are a blade width apart.</summary>
        static void AssertValidLayout(Optimizer optimizer, double blade)
        {
            foreach (var sheet in optimizer.OptimizedSheets)
            {
                foreach (var p in sheet.Pieces)
                {
                    Assert.True(p.Position.Left >= sheet.TrimLeft && p.Position.Top >= sheet.TrimTop);
                    Assert.True(p.Position.Left + p.Position.Width <= sheet.Position.Width - sheet.TrimRight);
                    Assert.True(p.Position.Top + p.Position.Height <= sheet.Position.Height - sheet.TrimBottom);
                    var size = new[] { p.Position.Width, p.Position.Height };
                    var input = new[] { p.LinkedInputPiece.Width, p.LinkedInputPiece.Height };
                    Assert.Equal(p.IsRotated ? input.Reverse() : input, size);
                }
                foreach (var a in sheet.Pieces)
                    foreach (var b in sheet.Pieces.Where(b => b != a))
                        Assert.True(a.Position.Left + a.Position.Width + blade <= b.Position.Left + 1e-9
                            || b.Position.Left + b.Position.Width + blade <= a.Position.Left + 1e-9
                            || a.Position.Top + a.Position.Height + blade <= b.Position.Top + 1e-9
                            || b.Position.Top + b.Position.Height + blade <= a.Position.Top + 1e-9);
            }
        }

        [Fact]
        public void PiecesAreLaidOutOnTrimmedSheetsWithKerfs()
        {
            var sheet = new InputSheet("board", 1000, 500, 5) { TrimLeft = 10, TrimRight = 10, TrimTop = 5, TrimBottom = 5 };
            var doors = new InputPiece("door", 300, 200, 5, 1, true);
            var shelves = new InputPiece("shelf", 450, 120, 4, 1, true);
            var optimizer = Run(3.5, sheet, 0, 0, doors, shelves);

            Assert.Equal(9, optimizer.PlacedPieces.Count);
            Assert.Equal(5, optimizer.PlacedPieces.Count(p => p.LinkedInputPiece == doors));
            AssertValidLayout(optimizer, 3.5);
            Assert.Equal(2, optimizer.OptimizedSheets.Count);
            Assert.Equal(1.0, optimizer.AreaTotal, 9);
            Assert.Equal(5 * 0.06 + 4 * 0.054, optimizer.AreaUsed, 9);
            Assert.Equal(optimizer.AreaUsed / optimizer.AreaTotal, optimizer.UtilizationUsed, 9);
            Assert.True(optimizer.CutLength > 0);
            foreach (var s in optimizer.OptimizedSheets)
                foreach (var group in s.Pieces.GroupBy(p => p.LinkedInputPiece))
                    Assert.Single(group.Select(p => p.SymbolAlphabetic).Distinct());
        }

        [Fact]
        public void EqualSheetsShareOneLayoutAndTheirCuts()
        {
            var optimizer = Run(0, new InputSheet("board", 1000, 500, 3), 0, 0, new InputPiece("p", 500, 250, 8, 1, false));

            Assert.Equal(2, optimizer.OptimizedSheets.Count);
            var layout = Assert.Single(optimizer.OptimizedUniqueLayouts);
            Assert.Equal(2, layout.Occurances);
            Assert.Equal(3.0, optimizer.CutLength, 9);
            Assert.Equal(34m, optimizer.GetTotalPriceOfCutting(10, 2));
            Assert.Equal(1.0, optimizer.UtilizationUsed, 9);
            Assert.Equal(new[] { "A", "A", "A", "A" }, layout.Pieces.Select(p => p.SymbolAlphabetic));
            Assert.Equal(4, Assert.Single(layout.UniqueDimensionPieces).Quantity);
        }

        [Fact]
        public void PiecesTurnOnlyWhenAllowedAndOversizedOnesStayOut()
        {
            var fixedPiece = new InputPiece("grain", 600, 100, 1, 1, false);
            var turning = new InputPiece("turns", 600, 100, 1, 1, true);
            var huge = new InputPiece("huge", 2000, 2000, 1, 1, true);
            var small = new InputPiece("small", 100, 100, 2, 1, false);
            var optimizer = new Optimizer { HasGrain = true };
            optimizer.InputSheets.Add(new InputSheet("board", 500, 1000, 2));
            optimizer.InputPieces.AddRange(new[] { fixedPiece, turning, huge, small });
            optimizer.RunOptimizer();

            var placed = optimizer.PlacedPieces.Select(p => p.LinkedInputPiece).ToList();
            Assert.DoesNotContain(fixedPiece, placed);
            Assert.DoesNotContain(huge, placed);
            Assert.True(optimizer.PlacedPieces.Single(p => p.LinkedInputPiece == turning).IsRotated);
            Assert.All(optimizer.PlacedPieces.Where(p => p.LinkedInputPiece == small), p => Assert.False(p.IsRotated));
            Assert.Equal(3, placed.Count);
            AssertValidLayout(optimizer, 0);

            optimizer.InputPieces.Clear();
            optimizer.RunOptimizer();
            Assert.Empty(optimizer.OptimizedSheets);
            Assert.Empty(optimizer.OptimizedUniqueLayouts);
        }

        [Fact]
        public void MultiStageRunsKeepToTheirStages()
        {
            var strip = new InputPiece("strip", 1000, 100, 3, 1, false);
            var half = new InputPiece("half", 500, 100, 1, 1, false);

            var oneStage = Run(2, new InputSheet("board", 1000, 500, 1), 1, 1, strip, half);
            Assert.Equal(3, oneStage.PlacedPieces.Count);
            Assert.All(oneStage.PlacedPieces, p => Assert.Same(strip, p.LinkedInputPiece));

            var twoStages = Run(2, new InputSheet("board", 1000, 500, 1), 1, 2, strip, half);
            Assert.Equal(4, twoStages.PlacedPieces.Count);
            AssertValidLayout(twoStages, 2);
        }
    }
}
