using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace Optimize {
	public class OptimizeEngine {
		/// <summary>
		/// Flag values passed to the C runtime _controlfp call that restores the floating point
		/// control word.
		/// </summary>
		private const int _RC_NEAR = 0x00000000;       // Rounding Control: round to nearest
		private const int _PC_53 = 0x00010000;         // Precision Control 53 bits
		private const int _EM_INVALID = 0x00000010;    // Exception Mask: invalid operation
		private const int _EM_UNDERFLOW = 0x00000002;  // Exception Mask: underflow
		private const int _EM_ZERODIVIDE = 0x00000008; // Exception Mask: zero divide
		private const int _EM_OVERFLOW = 0x00000004;   // Exception Mask: overflow
		private const int _EM_INEXACT = 0x00000001;    // Exception Mask: inexact
		private const int _EM_DENORMAL = 0x00080000;   // Exception Mask: denormal operand
		private const int _CW_DEFAULT = 0x0009001f;    // Default control word
		/// <summary>
		/// Binds to the Visual C++ 2010 runtime, so that DLL must be present at run time.
		/// </summary>
		[DllImport("msvcr100.dll", EntryPoint = "_controlfp", CallingConvention = CallingConvention.Cdecl)]
		private static extern int ControlFp(int newControl, int mask);
		
		/// Optimization2DX object
		static optimal2dx.Optimization2DX _optimizer;
		List<OptimizedPiece> _placedPieces;
		List<OptimizedPiece> _unusedPieces;
		List<OptimizedSheet> _optimizedSheets;
		List<InputPiece> _piecesToOptimize;
		List<InputSheet> _availableSheets;

		bool _hasGrain;
 public bool HasGrain {
			get {
				return _hasGrain;
			}
			set {
				_hasGrain = value;
			}
		}

		private void CollectStatistics() {
		}
		/// <summary>
		/// Rebuilds the sheet list from the solver's last run; placed pieces are appended to
		/// _placedPieces, which is not cleared here.
		/// </summary>
		private void ReadOptimizationResult() {
			_optimizedSheets.Clear();
			for (int sheetNo = 0; sheetNo < _optimizer.TotalNumberOfUtilizedRepositoryPieces; sheetNo++) {
				// Create new sheet optimization element
				OptimizedSheet sheet = new OptimizedSheet();
				// Clear usage list
				sheet.Cuts.Clear();
				sheet.Pieces.Clear();
				sheet.HasGrain = HasGrain;
				sheet.UnusedSpaces.Clear();
				// Add this new sheet optimization element to the list
				_optimizedSheets.Add(sheet);
				// Get repository piece number
				int repositoryIndex, sheetIndex;
				// sheetIndex is the value given as the index when the repository piece was set, so
				// it points back into _availableSheets.
				_optimizer.GetUtilizedRepositoryPiece(sheetNo, out repositoryIndex, out sheetIndex);
				// Get actual repository piece
				int repHeight, repWidth, repValue1, repValue2, repValue3, repValue4, repIndex, repPriority, repNoHoles;
				_optimizer.GetRepositoryPiece(repositoryIndex, out repHeight, out repWidth, out repValue1, out repValue2, out repValue3, out repValue4, out repIndex, out repPriority, out repNoHoles);
				// Write repository piece info to Optimized Sheet
				sheet.LinkedInputSheet = _availableSheets[sheetIndex];
				sheet.Position.Height = sheet.LinkedInputSheet.Height;
				sheet.Position.Width = sheet.LinkedInputSheet.Width;
				sheet.TrimTop = sheet.LinkedInputSheet.TrimTop;
				sheet.TrimBottom = sheet.LinkedInputSheet.TrimBottom;
				sheet.TrimLeft = sheet.LinkedInputSheet.TrimLeft;
				sheet.TrimRight = sheet.LinkedInputSheet.TrimRight;
				// Creates the desired output of cutting lines.
				int value1, value2, value3, value4, cutWidth, info1, info2, info3, pieceIndex, rotated;
				double surfaceCovered;
				_optimizer.SurfaceCovered(sheetNo, out surfaceCovered, out info1, out info2);
				_optimizer.NumberOfCuttings(sheetNo, out int cutCount, out info1, out info2);
				for (int cutNo = 0; cutNo < cutCount; cutNo++) {
					_optimizer.GetCut(sheetNo, cutNo, out value1, out value2, out value3, out value4, out cutWidth, out info1, out info2);
					// Solver values are integers in the scaled form made by
					// ConvertDoubleToRoundedUpInt and are turned back into doubles.
					Cut cut = new Cut(ConvertSpecial.ConvertRoundedUpIntToDouble(value1), ConvertSpecial.ConvertRoundedUpIntToDouble(value2), ConvertSpecial.ConvertRoundedUpIntToDouble(value3), ConvertSpecial.ConvertRoundedUpIntToDouble(value4), (int)ConvertSpecial.ConvertRoundedUpIntToDouble(cutWidth));
					sheet.Cuts.Add(cut);
				}
				// Add "border" trim cut-lines
				// Left:
				if (sheet.TrimLeft > 0) sheet.Cuts.Add(new Cut(sheet.TrimLeft, 0, sheet.TrimLeft, sheet.Position.Height, (_optimizer.BladeWidth < sheet.TrimLeft) ? _optimizer.BladeWidth : sheet.TrimLeft));
				// Top trim starts after the left trim and runs to the full width, so it crosses
				// the right trim.
				if (sheet.TrimTop > 0) sheet.Cuts.Add(new Cut(sheet.TrimLeft, sheet.TrimTop, sheet.Position.Width, sheet.TrimTop, (_optimizer.BladeWidth < sheet.TrimTop) ? _optimizer.BladeWidth : sheet.TrimTop));
				// Right:
				if (sheet.TrimRight > 0) sheet.Cuts.Add(new Cut(sheet.Position.Width - sheet.TrimRight, sheet.TrimTop, sheet.Position.Width - sheet.TrimRight, sheet.Position.Height, (_optimizer.BladeWidth < sheet.TrimRight) ? _optimizer.BladeWidth : sheet.TrimRight));
				// Bottom
				if (sheet.TrimBottom > 0) sheet.Cuts.Add(new Cut(sheet.TrimLeft, sheet.Position.Height - sheet.TrimBottom, sheet.Position.Width - sheet.TrimRight, sheet.Position.Height - sheet.TrimBottom, (_optimizer.BladeWidth < sheet.TrimBottom) ? _optimizer.BladeWidth : sheet.TrimBottom));


				// Create the layout description of which pieces are used in which sheet.
				// Get number of used pieces in each sheet
				_optimizer.NumberOfUtilizedDemandPieces(sheetNo, out int pieceCount, out info1, out info2);
				for (int pieceNo = 0; pieceNo < pieceCount; pieceNo++) {
					// Get demand piece from optimization result
					_optimizer.GetUtilizedDemandPiece(sheetNo, pieceNo, out value1, out value2, out value3, out value4, out rotated, out info1, out info3, out info2, out pieceIndex);
					// Adjust the positions to be void of trims.
					value2 += ConvertSpecial.ConvertDoubleToRoundedUpInt(sheet.TrimLeft);
					value1 += ConvertSpecial.ConvertDoubleToRoundedUpInt(sheet.TrimTop);
					value4 += ConvertSpecial.ConvertDoubleToRoundedUpInt(sheet.TrimLeft);
					value3 += ConvertSpecial.ConvertDoubleToRoundedUpInt(sheet.TrimTop);
					// Add to list
					OptimizedPiece placedPiece = new OptimizedPiece(value2, value1, value4, value3, _piecesToOptimize[pieceIndex], System.Convert.ToBoolean(rotated), sheet);
					sheet.Pieces.Add(placedPiece);
					_placedPieces.Add(placedPiece);
				}
				_optimizer.NumberOfWastePieces(sheetNo, out int wasteCount, out info1, out info2);
				for (int wasteNo = 0; wasteNo < wasteCount; wasteNo++) {
					// Waste pieces are read but not stored, so UnusedSpaces stays empty.
					_optimizer.GetWastePiece(sheetNo, wasteNo, out value2, out value1, out value4, out value3, out info1, out info2);
				}
			}
			// reset floating point precision due to C# side effect
			ResetFloatingPoint();
		}

		/// <summary>
		/// Reset floating point presicion mode to default settings
		/// </summary>
		public void ResetFloatingPoint() {
			// Mask 0x000FFFFF applies every bit of _CW_DEFAULT.
			ControlFp(_CW_DEFAULT, 0x000FFFFF);
		}


		private int GetTotalPieceCount() {
			// Get total number of pieces
			int total = 0;
			for(int index = 0; index < _piecesToOptimize.Count; index++) {
				// Zero-sized pieces are skipped here and in RunOptimizer; both must agree or the
				// demand count and numbering differ.
				if(_piecesToOptimize[index].Height != 0 && _piecesToOptimize[index].Width != 0) total += _piecesToOptimize[index].Quantity;
			}
			return total;
		}
		private int GetTotalSheetCount() {
			// Get total number of sheets
			int total = 0;
			for (int index = 0; index < _availableSheets.Count; index++) {
				total += _availableSheets[index].Quantity;
			}
			return total;
		}
		private int BoolToInt(bool value) {
			// Convert boolean to an integer
			if (value) return 1;
			return 0;
		}
		/// <summary>
		/// The output lists are kept by reference and filled later by ReadOptimizationResult.
		/// </summary>
		public void RunOptimizer(int BladeWidth, int OptimizationLevel, int RandomSeed,
			List<OptimizedSheet> OptimizedSheets, List<OptimizedPiece> PlacedPieces, 
			List<InputPiece> PiecesToOptimize, List<InputSheet> AvailableSheets, int OptimizationType, int OptimizationNoStages) {
			_optimizedSheets = OptimizedSheets;
			_availableSheets = AvailableSheets;
			_piecesToOptimize = PiecesToOptimize;
			_placedPieces = PlacedPieces;
			// New optimization; its results are read when the engine reports its end
			_optimizer = new optimal2dx.Optimization2DX();
			_optimizer.OnFinish += ReadOptimizationResult;
			_optimizer.Identification = 123454321;
			// Set blade width
			_optimizer.BladeWidth = BladeWidth;
			// Set optimization level
			_optimizer.OptimizationLevel = OptimizationLevel;
			// Set random seed
			_optimizer.RandomSeed = RandomSeed;
			// Prepare input sheets
			int repositoryNo = 0;
			// The count must be set before any SetRepositoryPiece call; it equals the sum of
			// quantities looped below.
			_optimizer.NumberOfRepositoryPieces = GetTotalSheetCount();
			for (int sheetIndex = 0; sheetIndex < _availableSheets.Count; sheetIndex++) {
				for (int copy = 0; copy < _availableSheets[sheetIndex].Quantity; copy++) {
					// Trims are subtracted so the solver only lays out the usable inner area; a
					// 2000 sheet with 10 and 15 trims becomes 1975.
					_optimizer.SetRepositoryPiece(repositoryNo, ConvertSpecial.ConvertDoubleToRoundedUpInt(_availableSheets[sheetIndex].Height - _availableSheets[sheetIndex].TrimTop - _availableSheets[sheetIndex].TrimBottom), // subtract the trim in the sheet actually, as we add it infront of the sheet to compensate
																		ConvertSpecial.ConvertDoubleToRoundedUpInt(_availableSheets[sheetIndex].Width - _availableSheets[sheetIndex].TrimLeft - _availableSheets[sheetIndex].TrimRight), 0, 0, 0, 0, // subtract the trim in the sheet actually, as we add it infront of the sheet to compensate
																		sheetIndex, _availableSheets[sheetIndex].Priority, _availableSheets[sheetIndex].NoHoles);
					repositoryNo++;
				}
			}
			// Prepare input pieces
			_optimizer.NumberOfDemandPieces = GetTotalPieceCount();
			int demandNo = 0;
			for (int pieceIndex = 0; pieceIndex < _piecesToOptimize.Count; pieceIndex++) {
				if(_piecesToOptimize[pieceIndex].Height != 0 && _piecesToOptimize[pieceIndex].Width != 0) {
					for (int copy = 0; copy < _piecesToOptimize[pieceIndex].Quantity; copy++) {
						double width = _piecesToOptimize[pieceIndex].Width;
						double height = _piecesToOptimize[pieceIndex].Height;
						// The solver takes height before width, and rotation permission as 1 or 0.
						_optimizer.SetDemandPiece(demandNo, ConvertSpecial.ConvertDoubleToRoundedUpInt(height), ConvertSpecial.ConvertDoubleToRoundedUpInt(width), BoolToInt(_piecesToOptimize[pieceIndex].CanRotate), pieceIndex, _piecesToOptimize[pieceIndex].Priority);
						demandNo++;
					}
				}

			}
			// Start optimizing.
			// Different optimization approaches
			switch (OptimizationType) {
				case 0:  
					_optimizer.StartGuillotine();
					break;
				case 1:  
					_optimizer.NumberOfStages = OptimizationNoStages;
					_optimizer.StartMultiStages();
					break;
				default:  
					_optimizer.StartGuillotine();
					break;
			}
		}
	}
}
