using System;
using System.ComponentModel;
using System.Linq;

using LorlaLia.Enums;

namespace WelneTec.Interfaces
{
    /// <summary>
    /// A piece to cut, with its sheet material, edging on each side, rotation rule and optimiser
    /// priority.
    /// </summary>
    public interface IPiece : INotifyPropertyChanged
    {
        String UID { get; set; }
        String Name { get; set; }        
        Double Width { get; set; }
        Double Height { get; set; }
        String Dimensions { get;  }
        Int32 Quantity { get; set; }
        
        ///Notes is used to display on opmization results
        String Notes { get; set; }

        /// <summary>
        /// Tags are used to note specific pieces in reports,  so different reports can get different colours
        /// </summary>
        String ReportTags { get; set; }

        Int32 Holes { get; set; }
        Int32 Groove { get; set; }
        CanRotateOptions CanRotate { get; set; }
        
        /// <summary>
        /// Each side stores an edging UID; the matching read-only material properties are derived
        /// from these values.
        /// </summary>
        String EdgeWidth1MaterialUID { get; set; }
        String EdgeWidth2MaterialUID { get; set; }
        String EdgeLength1MaterialUID { get; set; }
        String EdgeLength2MaterialUID { get; set; }
		/// <summary>
		/// Display string for both edging material on the peice
		/// </summary>
        String EdgingDisplay { get; }

        /// <summary>
        /// These can be unresolved when the UID matches no loaded edging material; the fallback
        /// names are then used to find it by name.
        /// </summary>
        IEdgingMaterial EdgeWidth1Material { get;  }
        IEdgingMaterial EdgeWidth2Material { get;  }
        IEdgingMaterial EdgeLength1Material { get;  }
        IEdgingMaterial EdgeLength2Material { get;  }

        /// <summary>
        /// Refreshed by UpdateMaterialNameFallBack so edging can still be matched by name after an
        /// import.
        /// </summary>
        String EdgeLength1MaterialNameFallBack { get; set; }
        String EdgeLength2MaterialNameFallBack { get; set; }
        String EdgeWidth1MaterialNameFallBack { get; set; }
        String EdgeWidth2MaterialNameFallBack { get; set; }


		/// <summary>
		/// UID for sheet material, this is the one to be used to placed this piece on the sheet of the said material
		/// </summary>
        String MaterialUID { get; set; }

		/// <summary>
		/// Fall back name for this peice's sheet material, in case in the source data there is no matching uids from input data, we then use material name to find the sheet material, this is less safe, incase the name was changed before optimizing again
		/// </summary>
        String MaterialNameFallBack { get; set; }

		/// <summary>
		/// Priority for this peice, when optimizing and there is not enough room in peice for other pieces from the same material, the one whit highest priority will be placed first
		/// </summary>
        Int32 Priority { get; set; }

        /// <summary>
        /// Resolved from MaterialUID; may have no match, in which case MaterialNameFallBack is used
        /// to look it up.
        /// </summary>
        ISheetMaterial Material { get; }

        /// <summary>
        /// When set, the edging thickness is taken into account in the piece size.
        /// </summary>
        Boolean IncludeEdgingThickness { get; set; }
        /// <summary>
        /// Reflects the result of Validate, so call Validate after changing sizes or quantity.
        /// </summary>
        Boolean IsValid { get; }

        Boolean IsSelected { get; set; }

        String Note1 { get; set; }
        String Note2 { get; set; }
        String Note3 { get; set; }
        String Note4 { get; set; }
        String Group { get; set; }
		Double GetSQM();
        /// <summary>
        /// The overload with a UID totals only the edging of that material, which lets job totals
        /// be split per material.
        /// </summary>
        Double GetTotalEdging();
        Double GetTotalEdging(String MaterialUID);
        void UpdateMaterialNameFallBack();           
        void Validate();
        /// <summary>
        /// Each check returns false and supplies a message to show the user, instead of throwing.
        /// </summary>
        Boolean ValidateWidth(out String ErrorMessage);
        Boolean ValidateHeight(out String ErrorMessage);
        Boolean ValidateQuantity(out String ErrorMessage);
    }
}
