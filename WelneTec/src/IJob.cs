/*
 * Describes a job: client and delivery details, its pieces, the sheet materials those pieces use,
 * the current optimized layout, and job-wide totals. It extends INotifyPropertyChanged, so a view
 * can bind to its properties and be told when they change. The totals are read-only, and
 * UpdateTotals and UpdateAllProperties are declared beside them. The job also offers a check that
 * reports which referenced materials could not be found.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using WelneTec.Interfaces;
using Optimize;

namespace WelneTec
{
    public interface IJob : INotifyPropertyChanged
    {
        OptimizedSheet CurrentLayout { get; set; }

        
        string ClientAddress { get; set; }
        string ClientCell { get; set; }        
        string ClientEmail { get; set; }
        string ClientFax { get; set; }
        string ClientName { get; set; }
        string ClientPhone { get; set; }
       
       
        double GetTotalEdging { get;  }
        int GetTotalNoGrooves { get;  }
        int GetTotalNoHoles { get;  }
        int GetTotalNoPieces { get;  }
        double GetTotalSqm { get;  }
        DateTime JobDateRequired { get; set; }
        string JobNotes { get; set; }
        string JobCode { get; set; }
        string JobReference { get; set; }
     
        PieceCollection Pieces { get; }
        void UpdateTotals();       
		void UpdateAllProperties();
        void MakeBlankData();
        /// <summary>
        /// IsDirty and IsOptimizationDirty are independent settable flags, so a caller can track
        /// each kind of change separately.
        /// </summary>
        bool IsDirty { get; set; }
        bool IsOptimizationDirty { get; set; }
        
        ObservableCollection<ISheetMaterial> UsedSheetMaterials { get; }
        void UpdatePieceMaterialFallBackNames();

        /// <summary>
        /// Returns a bool and fills two string-to-string maps, one for missing sheet materials and
        /// one for missing edging materials; C# requires both out parameters to be assigned on
        /// every return.
        /// </summary>
        bool CheckForMissingMaterials(out Dictionary<string, string> MissingSheetMaterials, out Dictionary<string, string> MissingEdgingMaterials);


        string QuoteNumber { get; set; }
        string InvoiceNumber { get; set; }
        string DeliveryAddress1 { get; set; }
        string DeliveryAddress2 { get; set; }
        string DeliveryAreaName { get; set; }
        string DeliveryAreaCode { get; set; }
        string DeliveryProvince { get; set; }
        string DeliveryCountry { get; set; }
        string DeliveryGPSCoord { get; set; }
        Decimal DeliveryCharge { get; set; }
    }
}
