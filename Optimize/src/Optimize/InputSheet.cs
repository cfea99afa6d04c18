namespace Optimize {
	/// <summary>
	/// One stock sheet type; Quantity copies are each passed to the solver as separate repository
	/// pieces.
	/// </summary>
	public class InputSheet {
		public InputSheet(string externalSheetID, double width, double height, int quantity) {
			Width = width;
			Height = height;
			Quantity = quantity;
			ExternalSheetID = externalSheetID;
		}
		string _externalSheetID;
 public string ExternalSheetID {
			get {
				return _externalSheetID;
			}
			set {
				_externalSheetID = value;
			}
		}
		double _width;
 public double Width {
			get {
				return _width;
			}
			set {
				_width = value;
			}
		}
		double _height;
 public double Height {
			get {
				return _height;
			}
			set {
				_height = value;
			}
		}
		int _quantity;
 public int Quantity {
			get {
				return _quantity;
			}
			set {
				_quantity = value;
			}
		}
		int _priority;
 public int Priority {
			get {
				return _priority;
			}
			set {
				_priority = value;
			}
		}
		/// <summary>
		/// Passed to the solver unchanged with each repository piece.
		/// </summary>
		int _noHoles;
 public int NoHoles {
			get {
				return _noHoles;
			}
			set {
				_noHoles = value;
			}
		}
		/// <summary>
		/// Trims are removed from the sheet size sent to the solver and added back to the piece
		/// positions read from it.
		/// </summary>
		int _trimRight;
 public int TrimRight {
			get {
				return _trimRight;
			}
			set {
				_trimRight = value;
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
	}
}
