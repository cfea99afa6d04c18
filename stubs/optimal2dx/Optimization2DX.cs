// Stand-in for the optimal2dx optimisation engine (the COM class optimal2dx.Optimization2DX),
// which can't be had here. It has only the members that Optimize calls, and it really lays the
// demand pieces out on the repository pieces (sheets) with guillotine cuts a blade width wide.
// All sizes are whole hundredths; a length runs top to bottom, a width left to right.
using System;
using System.Collections.Generic;
using System.Linq;

namespace optimal2dx
{
    public class Optimization2DX
    {
        class Rect
        {
            public int Top, Left, Length, Width, Stage, Orientation; // Orientation: 0 none, 1 across (horizontal cut), 2 down (vertical cut)
        }

        class Placed
        {
            public int Demand, Top, Left, Length, Width;
            public bool Rotated;
        }

        class Sheet
        {
            public int Repository;
            public List<Rect> Free = new List<Rect>();
            public List<Placed> Pieces = new List<Placed>();
            public List<int[]> Cuts = new List<int[]>(); // x1, y1, x2, y2, stage, orientation
        }

        int[][] repository = new int[0][]; // length, width, 4 values, external index, priority, holes
        int[][] demand = new int[0][];     // length, width, can rotate, external index, priority
        List<Sheet> result = new List<Sheet>();

        public event IOptimization2DXEvents_OnFinishEventHandler OnFinish;
        public event IOptimization2DXEvents_OnProgressEventHandler OnProgress;

        public int Identification { get; set; }
        public int BladeWidth { get; set; }
        public int OptimizationLevel { get; set; }
        public int RandomSeed { get; set; }
        public int NumberOfStages { get; set; }

        public int NumberOfRepositoryPieces
        {
            get { return repository.Length; }
            set { repository = new int[value][]; }
        }

        public int NumberOfDemandPieces
        {
            get { return demand.Length; }
            set { demand = new int[value][]; }
        }

        public int TotalNumberOfUtilizedRepositoryPieces
        {
            get { return result.Count; }
        }

        public void SetRepositoryPiece(int index, int length, int width, int value1, int value2, int value3, int value4, int externalIndex, int priority, int noHoles)
        {
            repository[index] = new[] { length, width, value1, value2, value3, value4, externalIndex, priority, noHoles };
        }

        public void SetDemandPiece(int index, int length, int width, int canRotate, int externalIndex, int priority)
        {
            demand[index] = new[] { length, width, canRotate, externalIndex, priority };
        }

        public void StartGuillotine()
        {
            Start(int.MaxValue);
        }

        public void StartMultiStages()
        {
            Start(NumberOfStages);
        }

        /// <summary>
        /// Tries the pieces largest first by area, by longer side and by perimeter, and as many
        /// shuffled orders as the optimisation level asks for, and keeps the layout that needs the
        /// fewest sheets, then the least sheet area; a layout that places more pieces comes first.
        /// </summary>
        void Start(int maxStages)
        {
            var orders = new List<List<int>>();
            var all = Enumerable.Range(0, demand.Length).ToList();
            orders.Add(all.OrderByDescending(d => (long)demand[d][0] * demand[d][1]).ToList());
            orders.Add(all.OrderByDescending(d => Math.Max(demand[d][0], demand[d][1])).ThenByDescending(d => Math.Min(demand[d][0], demand[d][1])).ToList());
            orders.Add(all.OrderByDescending(d => demand[d][0] + demand[d][1]).ToList());
            var random = new Random(RandomSeed);
            for (int i = 0; i < OptimizationLevel; i++)
                orders.Add(all.OrderBy(d => random.Next()).ToList());

            List<Sheet> best = null;
            IComparable bestScore = null;
            foreach (var order in orders)
            {
                var layout = Lay(order, maxStages);
                IComparable score = Score(layout);
                if (best == null || score.CompareTo(bestScore) < 0)
                {
                    best = layout;
                    bestScore = score;
                }
                OnProgress?.Invoke();
            }
            result = best;
            OnFinish?.Invoke();
        }

        Tuple<int, int, long> Score(List<Sheet> layout)
        {
            return Tuple.Create(-layout.Sum(s => s.Pieces.Count), layout.Count, layout.Sum(s => (long)repository[s.Repository][0] * repository[s.Repository][1]));
        }

        List<Sheet> Lay(List<int> order, int maxStages)
        {
            var sheets = new List<Sheet>();
            var used = new bool[repository.Length];
            foreach (int d in order)
            {
                if (TryPlace(sheets, d, maxStages))
                    continue;
                for (int r = 0; r < repository.Length; r++)
                {
                    if (used[r])
                        continue;
                    var sheet = new Sheet { Repository = r };
                    sheet.Free.Add(new Rect { Length = repository[r][0], Width = repository[r][1] });
                    if (TryPlace(new List<Sheet> { sheet }, d, maxStages))
                    {
                        used[r] = true;
                        sheets.Add(sheet);
                        break;
                    }
                }
            }
            return sheets;
        }

        /// <summary>
        /// Puts the piece into the free rectangle, on any of the sheets, that it fills best, turned
        /// only when it may be, and cuts it free within the allowed number of stages.
        /// </summary>
        bool TryPlace(List<Sheet> sheets, int d, int maxStages)
        {
            Sheet bestSheet = null;
            Rect bestRect = null;
            int[] bestSplit = null;
            long bestWaste = long.MaxValue;
            for (int turn = 0; turn < (demand[d][2] != 0 ? 2 : 1); turn++)
            {
                int length = turn == 0 ? demand[d][0] : demand[d][1];
                int width = turn == 0 ? demand[d][1] : demand[d][0];
                foreach (var sheet in sheets)
                    foreach (var rect in sheet.Free)
                    {
                        if (length > rect.Length || width > rect.Width)
                            continue;
                        int[] split = ChooseSplit(rect, length, width, maxStages);
                        long waste = (long)rect.Length * rect.Width - (long)length * width;
                        if (split != null && waste < bestWaste)
                        {
                            bestWaste = waste;
                            bestSheet = sheet;
                            bestRect = rect;
                            bestSplit = split;
                        }
                    }
            }
            if (bestSheet == null)
                return false;
            bestSheet.Free.Remove(bestRect);
            Cut(bestSheet, bestRect, bestSplit);
            bestSheet.Pieces.Add(new Placed { Demand = d, Top = bestRect.Top, Left = bestRect.Left, Length = bestSplit[0], Width = bestSplit[1], Rotated = bestSplit[0] != demand[d][0] || bestSplit[1] != demand[d][1] });
            return true;
        }

        /// <summary>
        /// The piece sits in the rectangle's top left corner. Two ways free it: a cut across first,
        /// then one down beside the piece, or the other way round. A cut continuing the direction
        /// of the cut that made the rectangle stays in its stage; a turn starts the next stage.
        /// Gives length, width, first direction and the stages of both cuts, or null when neither
        /// way keeps within maxStages; of two ways the one leaving the larger offcut is taken.
        /// </summary>
        int[] ChooseSplit(Rect rect, int length, int width, int maxStages)
        {
            int[] best = null;
            long bestOffcut = -1;
            foreach (int first in new[] { 1, 2 })
            {
                bool acrossNeeded = length < rect.Length, downNeeded = width < rect.Width;
                bool firstNeeded = first == 1 ? acrossNeeded : downNeeded;
                bool secondNeeded = first == 1 ? downNeeded : acrossNeeded;
                int stage = rect.Stage, orientation = rect.Orientation;
                int firstStage = stage, secondStage = stage;
                if (firstNeeded)
                {
                    firstStage = orientation == first ? stage : stage + 1;
                    stage = firstStage;
                    orientation = first;
                }
                if (secondNeeded)
                    secondStage = orientation == 3 - first ? stage : stage + 1;
                if (Math.Max(firstStage, secondStage) > maxStages)
                    continue;
                long across = (long)Math.Max(0, rect.Length - length - BladeWidth) * (first == 1 ? rect.Width : width);
                long down = (long)Math.Max(0, rect.Width - width - BladeWidth) * (first == 2 ? rect.Length : length);
                if (Math.Max(across, down) > bestOffcut)
                {
                    bestOffcut = Math.Max(across, down);
                    best = new[] { length, width, first, firstStage, secondStage };
                }
            }
            return best;
        }

        void Cut(Sheet sheet, Rect rect, int[] split)
        {
            int length = split[0], width = split[1];
            bool acrossFirst = split[2] == 1;
            int acrossStage = acrossFirst ? split[3] : split[4], downStage = acrossFirst ? split[4] : split[3];
            if (length < rect.Length)
            {
                int span = acrossFirst ? rect.Width : width;
                sheet.Cuts.Add(new[] { rect.Left, rect.Top + length, rect.Left + span, rect.Top + length, acrossStage, 1 });
                AddFree(sheet, rect.Top + length + BladeWidth, rect.Left, rect.Length - length - BladeWidth, span, acrossStage, 1);
            }
            if (width < rect.Width)
            {
                int span = acrossFirst ? length : rect.Length;
                sheet.Cuts.Add(new[] { rect.Left + width, rect.Top, rect.Left + width, rect.Top + span, downStage, 2 });
                AddFree(sheet, rect.Top, rect.Left + width + BladeWidth, span, rect.Width - width - BladeWidth, downStage, 2);
            }
        }

        static void AddFree(Sheet sheet, int top, int left, int length, int width, int stage, int orientation)
        {
            if (length > 0 && width > 0)
                sheet.Free.Add(new Rect { Top = top, Left = left, Length = length, Width = width, Stage = stage, Orientation = orientation });
        }

        public void GetUtilizedRepositoryPiece(int sheet, out int repositoryIndex, out int externalIndex)
        {
            repositoryIndex = result[sheet].Repository;
            externalIndex = repository[repositoryIndex][6];
        }

        public void GetRepositoryPiece(int index, out int length, out int width, out int value1, out int value2, out int value3, out int value4, out int externalIndex, out int priority, out int noHoles)
        {
            int[] r = repository[index];
            length = r[0]; width = r[1]; value1 = r[2]; value2 = r[3]; value3 = r[4]; value4 = r[5];
            externalIndex = r[6]; priority = r[7]; noHoles = r[8];
        }

        /// <summary>Share of the sheet covered by pieces, the number of pieces and of offcuts.</summary>
        public void SurfaceCovered(int sheet, out double covered, out int pieces, out int offcuts)
        {
            Sheet s = result[sheet];
            int[] r = repository[s.Repository];
            covered = s.Pieces.Sum(p => (double)p.Length * p.Width) / ((double)r[0] * r[1]);
            pieces = s.Pieces.Count;
            offcuts = s.Free.Count;
        }

        /// <summary>The number of cuts, and of those across and down.</summary>
        public void NumberOfCuttings(int sheet, out int count, out int across, out int down)
        {
            var cuts = result[sheet].Cuts;
            count = cuts.Count;
            across = cuts.Count(c => c[5] == 1);
            down = count - across;
        }

        /// <summary>A cut from (x1, y1) to (x2, y2), its thickness, its stage and direction.</summary>
        public void GetCut(int sheet, int cut, out int x1, out int y1, out int x2, out int y2, out int thickness, out int stage, out int orientation)
        {
            int[] c = result[sheet].Cuts[cut];
            x1 = c[0]; y1 = c[1]; x2 = c[2]; y2 = c[3];
            thickness = BladeWidth;
            stage = c[4];
            orientation = c[5];
        }

        /// <summary>The number of pieces on the sheet, on all sheets, and asked for.</summary>
        public void NumberOfUtilizedDemandPieces(int sheet, out int count, out int placed, out int asked)
        {
            count = result[sheet].Pieces.Count;
            placed = result.Sum(s => s.Pieces.Count);
            asked = demand.Length;
        }

        public void GetUtilizedDemandPiece(int sheet, int piece, out int top, out int left, out int bottom, out int right, out int rotated, out int demandIndex, out int priority, out int canRotate, out int externalIndex)
        {
            Placed p = result[sheet].Pieces[piece];
            top = p.Top; left = p.Left; bottom = p.Top + p.Length; right = p.Left + p.Width;
            rotated = p.Rotated ? 1 : 0;
            demandIndex = p.Demand;
            priority = demand[p.Demand][4];
            canRotate = demand[p.Demand][2];
            externalIndex = demand[p.Demand][3];
        }

        /// <summary>The number of offcuts left on the sheet, and their area and that of the sheet in whole units.</summary>
        public void NumberOfWastePieces(int sheet, out int count, out int area, out int sheetArea)
        {
            Sheet s = result[sheet];
            int[] r = repository[s.Repository];
            count = s.Free.Count;
            area = (int)(s.Free.Sum(f => (long)f.Length * f.Width) / 10000);
            sheetArea = (int)((long)r[0] * r[1] / 10000);
        }

        public void GetWastePiece(int sheet, int waste, out int left, out int top, out int right, out int bottom, out int stage, out int orientation)
        {
            Rect f = result[sheet].Free[waste];
            left = f.Left; top = f.Top; right = f.Left + f.Width; bottom = f.Top + f.Length;
            stage = f.Stage;
            orientation = f.Orientation;
        }
    }
}
