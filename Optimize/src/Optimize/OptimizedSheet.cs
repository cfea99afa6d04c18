using System;
using System.Collections.Generic;
namespace Optimize {
	// Optimization Sheet class
	public class OptimizedSheet {
		/// <summary>
		/// Stored directly by the public field; the property below only assigns when the value
		/// differs.
		/// </summary>
		public long _occurances;
		public optPosition Position = new optPosition();
		public List<OptimizedPiece> Pieces = new List<OptimizedPiece>();
		public List<UniqueDimensionPiece> UniqueDimensionPieces = new List<UniqueDimensionPiece>();
		public List<OptimizedPiece> UnusedSpaces = new List<OptimizedPiece>();
		public List<Cut> Cuts = new List<Cut>();
		public OptimizedSheet() {
			// A new layout counts once until identical layouts are merged by incrementing this
			// count.
			Occurances = 1L;
		}
		// Input sheet used to generate this optimizedsheet
		InputSheet _linkedInputSheet;
 public InputSheet LinkedInputSheet {
			get {
				return _linkedInputSheet;
			}
			set {
				_linkedInputSheet = value;
			}
		}
		// String representing this particular layout
		// Used to determine whether a layout already exist
		// in the optimize sheet lists.
		string _layoutDescription;
 public string LayoutDescription {
			get {
				return _layoutDescription;
			}
			set {
				_layoutDescription = value;
			}
		}
		// Has the sheet grains in the direction
		// of the height
		bool _hasGrain;
 public bool HasGrain {
			get {
				return _hasGrain;
			}
			set {
				_hasGrain = value;
			}
		}
		public long Occurances {
			get {
				return _occurances;
			}
			set {
				if (_occurances != value) {
					_occurances = value;
				}
			}
		}
		/// <summary>
		/// Sum of every cut's Length, including the border trim cuts added when the result is read.
		/// </summary>
		public double CutLength {
			get {
				double length = 0;
				foreach (Cut cut in Cuts) {
					length += cut.Length;
				}
				return length;
			}
		}
		int _trimTop;
 public int TrimTop {
			get {
				return _trimTop;
			}
			set {
				_trimTop = value;
			}
		}
		int _trimBottom;
 public int TrimBottom {
			get {
				return _trimBottom;
			}
			set {
				_trimBottom = value;
			}
		}
		int _trimLeft;
 public int TrimLeft {
			get {
				return _trimLeft;
			}
			set {
				_trimLeft = value;
			}
		}
		int _trimRight;
 public int TrimRight {
			get {
				return _trimRight;
			}
			set {
				_trimRight = value;
			}
		}
		public double UtilizationUsed {
			get {
				double areaUsed = AreaUsed;
				double utilization = 0;
				if (areaUsed != 0) {
					// AreaUsed is in the same units as AreaTotal only if piece areas are also
					// scaled to square metres; a 1000x500 mm sheet gives 0.5 here.
					utilization = AreaUsed / AreaTotal;
				} else {
					// No pieces placed gives 0 rather than dividing, so an empty sheet reports 0
					// used and 1.0 unused.
					utilization = 0;
				}
				return utilization;
			}
		}
		public double UtilizationUnused {
			get {
				return 1.0 - UtilizationUsed;
			}
		}
		public double AreaTotal {
			get {
				// Converts mm-squared to m-squared: 2000 x 1000 gives 2.0.
				return (double)Position.Width * Position.Height * 0.000001;
			}
		}
		public double AreaUsed {
			get {
				double area = 0;
				foreach (OptimizedPiece piece in Pieces)
					area += piece.Area;
				return area;
			}
		}
		public override string ToString() {
			string text = "";
			text = Position.Width.ToString() + "x" + Position.Height.ToString();
			return text;
		}
		/// <summary>
		/// Concatenates piece positions in list order, so the same pieces added in a different
		/// order give a different description.
		/// </summary>
		public void RefreshLayoutDescriptionString() {
			string description = "";
			for (int index = 0; index < Pieces.Count; index++) {
				string position = Pieces[index].Position.ToString();
				description += position;
			}
			LayoutDescription = description;
		}
	}
}
