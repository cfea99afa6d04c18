/*
 * Holds one cutting job: client and delivery details, the pieces to cut, cached totals and the
 * sheet materials those pieces use. The constructor hooks the piece collection, and from then on
 * every collection change and every piece property change flows into m_pieces_CollectionChanged or
 * piece_PropertyChanged. Those handlers set the IsDirty and IsOptimizationDirty flags and keep
 * UsedSheetMaterials in step with the material UIDs the pieces reference. Totals are not live:
 * they change only when UpdateTotals is called. MakeBlankData resets the job from startup settings
 * and leaves it marked clean.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WelneTec.Interfaces;
using Optimize;
using RalviNia;
using System.Collections.Specialized;
using System.Windows;


namespace WelneTec
{
    /// <summary>
    /// Raises PropertyChanged for each field change so bound views refresh, and tracks two separate
    /// dirty flags: IsDirty for any edit and IsOptimizationDirty for edits that affect pieces.
    /// </summary>
    public class Job : INotifyPropertyChanged, IJob
    {
        public Job()
        {
            // Replaces the collection made by the field initializer, so a new job starts with no
            // used sheet materials.
            this.UsedSheetMaterials = new System.Collections.ObjectModel.ObservableCollection<ISheetMaterial>();
            // Hooks the piece collection once; nothing else in the class attaches that handler.
            this.SubscribeToEvents();
        }

        #region The new INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event 
        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local first, so a subscriber removing itself between the
            // null check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region Job Properties

        #region New Properties

        /// <summary>
        /// The properties in this region raise PropertyChanged but do not set IsDirty, so changing
        /// delivery, quote or invoice fields alone leaves the job counted as unsaved-clean.
        /// </summary>
        private decimal m_deliverycharge = 0.0m;
        public decimal DeliveryCharge
        {
            get { return m_deliverycharge; }
            set
            {
                if (m_deliverycharge != value)
                {
                    m_deliverycharge = value;
                    OnPropertyChanged("DeliveryCharge");
                }
            }
        }

        private string m_deliverygpscoord;
        public string DeliveryGPSCoord
        {
            get { return m_deliverygpscoord; }
            set
            {
                if (m_deliverygpscoord != value)
                {
                    m_deliverygpscoord = value;
                    OnPropertyChanged("DeliveryGPSCoord");
                }
            }
        }

        private string m_deliverycountry;
        public string DeliveryCountry
        {
            get { return m_deliverycountry; }
            set
            {
                if (m_deliverycountry != value)
                {
                    m_deliverycountry = value;
                    OnPropertyChanged("DeliveryCountry");
                }
            }
        }

        private string m_deliveryprovince;
        public string DeliveryProvince
        {
            get { return m_deliveryprovince; }
            set
            {
                if (m_deliveryprovince != value)
                {
                    m_deliveryprovince = value;
                    OnPropertyChanged("DeliveryProvince");
                }
            }
        }

        private string m_deliveryareacode;
        public string DeliveryAreaCode
        {
            get { return m_deliveryareacode; }
            set
            {
                if (m_deliveryareacode != value)
                {
                    m_deliveryareacode = value;
                    OnPropertyChanged("DeliveryAreaCode");
                }
            }
        }

        private string m_deliveryareaname;
        public string DeliveryAreaName
        {
            get { return m_deliveryareaname; }
            set
            {
                if (m_deliveryareaname != value)
                {
                    m_deliveryareaname = value;
                    OnPropertyChanged("DeliveryAreaName");
                }
            }
        }

        private string m_deliveryaddress2;
        public string DeliveryAddress2
        {
            get { return m_deliveryaddress2; }
            set
            {
                if (m_deliveryaddress2 != value)
                {
                    m_deliveryaddress2 = value;
                    OnPropertyChanged("DeliveryAddress2");
                }
            }
        }

        private string m_quotenumber;
        public string QuoteNumber
        {
            get { return m_quotenumber; }
            set
            {
                if (m_quotenumber != value)
                {
                    m_quotenumber = value;
                    OnPropertyChanged("QuoteNumber");
                }
            }
        }

        private string m_invoicenumber;
        public string InvoiceNumber
        {
            get { return m_invoicenumber; }
            set
            {
                if (m_invoicenumber != value)
                {
                    m_invoicenumber = value;
                    OnPropertyChanged("InvoiceNumber");
                }
            }
        }

        private string m_deliveryaddress1;
        public string DeliveryAddress1
        {
            get { return m_deliveryaddress1; }
            set
            {
                if (m_deliveryaddress1 != value)
                {
                    m_deliveryaddress1 = value;
                    OnPropertyChanged("DeliveryAddress1");
                }
            }
        }

        #endregion

        /// <summary>
        /// From here the client and job properties also set IsDirty before notifying, so a bound
        /// view sees IsDirty flip before it sees the property itself change.
        /// </summary>
        private string m_client_name;
        public string ClientName
        {
            get { return m_client_name; }
            set
            {
                if (m_client_name != value)
                {
                    m_client_name = value;
                    this.IsDirty = true;
                    OnPropertyChanged("ClientName");
                }
            }
        }

        private string m_client_address;
        public string ClientAddress
        {
            get { return m_client_address; }
            set
            {
                if (m_client_address != value)
                {
                    m_client_address = value;
                    this.IsDirty = true;
                    OnPropertyChanged("ClientAddress");
                }
            }
        }

        private string m_client_phone;
        public string ClientPhone
        {
            get { return this.m_client_phone; }
            set
            {
                if (m_client_phone != value)
                {
                    m_client_phone = value;
                    this.IsDirty = true;
                    OnPropertyChanged("ClientPhone");
                }
            }
        }

        private string m_client_fax;

        public string ClientFax
        {
            get { return this.m_client_fax; }
            set
            {
                if (this.m_client_fax != value)
                {
                    this.m_client_fax = value;
                    this.IsDirty = true;
                    OnPropertyChanged("ClientFax");
                }
            }
        }

        private string m_client_cell;
        public string ClientCell
        {
            get { return this.m_client_cell; }
            set 
            {
                if (this.m_client_cell != value)
                {
                    this.m_client_cell = value;
                    this.IsDirty = true;
                    OnPropertyChanged("ClientCell"); 
                }
            }
        }

        private string m_client_email;

        public string ClientEmail
        {
            get { return this.m_client_email; }
            set 
            {
                if (this.m_client_email != value)
                {
                    this.m_client_email = value;
                    this.IsDirty = true;
                    OnPropertyChanged("ClientEmail");
                }
            }
        }

        private string m_job_notes;
        public string JobNotes
        {
            get { return this.m_job_notes; }
            set
            {
                if (this.m_job_notes != value)
                {
                    this.m_job_notes = value;
                    this.IsDirty = true;
                    OnPropertyChanged("JobNotes");
                }
            }
        }

        private string m_job_code;

        public string JobCode
        {
            get { return this.m_job_code; }
            set 
            {
                if (this.m_job_code != value)
                {
                    this.m_job_code = value;
                    this.IsDirty = true;
                    OnPropertyChanged("JobCode");
                }
            }
        }

        private DateTime m_job_date_required;
        public DateTime JobDateRequired
        {
            get { return this.m_job_date_required; }
            set
            {
                // DateTime equality compares ticks, so assigning DateTime.Now again a moment later
                // still counts as a change and marks the job dirty.
                if (this.m_job_date_required != value)
                {
                    this.m_job_date_required = value;
                    this.IsDirty = true;
                    OnPropertyChanged("JobDateRequired");
                }
            }
        }
        private string m_job_reference;
        public string JobReference
        {
            get { return this.m_job_reference; }
            set 
            {
                if (value != this.m_job_reference)
                {
                    this.m_job_reference = value;
                    this.IsDirty = true;
                    OnPropertyChanged("JobReference");
                }
            }
        }

        /// <summary>
        /// The five totals below are cached values written only by UpdateTotals; adding, removing
        /// or editing pieces leaves them stale until that method runs again.
        /// </summary>
        private int m_total_no_holes;

        public int GetTotalNoHoles
        {
            get { return this.m_total_no_holes; }
        }

        private int m_total_no_pieces;

        public int GetTotalNoPieces
        {
            get { return this.m_total_no_pieces; }
        }


        private double m_total_sqm;

        public double GetTotalSqm
        {
            get { return this.m_total_sqm; }
        }

        private int m_total_no_grooves;

        public int GetTotalNoGrooves
        {
            get { return this.m_total_no_grooves; }
        }

        private double m_total_edging;

        public double GetTotalEdging
        {
            get { return this.m_total_edging; }
        }
        #endregion

        #region Job collections

        private Optimize.OptimizedSheet m_currentlayout;
        public Optimize.OptimizedSheet CurrentLayout
        {
            get { return this.m_currentlayout; }
            set 
            { 
                // Compared by reference, so assigning a different layout object with equal
                // contents still notifies; changing the layout never marks the job dirty.
                if (!Object.ReferenceEquals(this.m_currentlayout, value))
                {
                    this.m_currentlayout = value;
                    OnPropertyChanged("CurrentLayout");
                }
            }
        }

        /// <summary>
        /// Derived from Pieces by LoadUsedSheetMaterials; it is edited in place rather than
        /// replaced, so views bound to it see individual adds and removes.
        /// </summary>
        private ObservableCollection<ISheetMaterial> m_used_sheet_materials = new ObservableCollection<ISheetMaterial>();
        public ObservableCollection<ISheetMaterial> UsedSheetMaterials
        {
            get { return this.m_used_sheet_materials; }
            private set { this.m_used_sheet_materials = value; }
        }

        /// <summary>
        /// Readonly and never reassigned, so the single CollectionChanged subscription made in the
        /// constructor stays attached to the collection in use.
        /// </summary>
        private readonly PieceCollection m_pieces = new PieceCollection();
        public PieceCollection Pieces
        {
            get
            {
                return this.m_pieces;
            }
        }

        /// <summary>
        /// Set by edits and collection changes; in this class only MakeBlankData clears it.
        /// </summary>
        private bool m_is_dirty;
        public bool IsDirty
        {
            get { return this.m_is_dirty; }
            set 
            { 
                if (this.m_is_dirty != value)
                {
                    this.m_is_dirty = value;
                    OnPropertyChanged("IsDirty");
                }
            }
        }

        /// <summary>
        /// Set alongside IsDirty when pieces change; nothing in this class ever clears it, so
        /// MakeBlankData leaves it as the Clear call set it.
        /// </summary>
        private bool m_is_optimization_dirty;
        public bool IsOptimizationDirty
        {
            get { return this.m_is_optimization_dirty; }
            set
            {
                if (this.m_is_optimization_dirty != value)
                {
                    this.m_is_optimization_dirty = value;
                    OnPropertyChanged("IsOptimizationDirty");
                }
            }
        }

        /// <summary>
        /// Goes through every piece and looks up its sheet material and all four edge materials,
        /// writing the UID of the material returned back onto the piece when it differs from the
        /// stored one.
        /// </summary>
        public bool CheckForMissingMaterials(out Dictionary<string, string> MissingSheetMaterials, out Dictionary<string, string> MissingEdgingMaterials)
        {
            // Both outputs are always new dictionaries, so the caller gets empty ones, and false,
            // when there are no pieces.
            MissingSheetMaterials = new Dictionary<string, string>();
            MissingEdgingMaterials = new Dictionary<string, string>();

            ISheetMaterial sheetMaterial;
            IEdgingMaterial edgingMaterial;

            foreach (IPiece p in this.Pieces)
            {
                // The lookup receives the missing-material dictionary by reference, so it can
                // record misses in it; the piece's fallback name is passed alongside its UID.
                sheetMaterial = SheetMaterials.Current.GetMaterialByUID(p.MaterialUID, p.MaterialNameFallBack, ref MissingSheetMaterials);

                // A blank result leaves the piece's UID untouched. If a piece raises
                // PropertyChanged for MaterialUID when this assignment happens,
                // piece_PropertyChanged marks the job dirty and reloads UsedSheetMaterials during
                // this loop.
                if (sheetMaterial != SheetMaterial.BlankMaterial)
                {
                    if (p.MaterialUID != sheetMaterial.UID)
                    {
                        p.MaterialUID = sheetMaterial.UID;
                    }
                }

                // The four edges are handled identically, one lookup each, all sharing the same
                // MissingEdgingMaterials dictionary.
                edgingMaterial = EdgingMaterials.Current.GetMaterialByUID(p.EdgeLength1MaterialUID, p.EdgeLength1MaterialNameFallBack, ref MissingEdgingMaterials);

                if (edgingMaterial != EdgingMaterial.BlankMaterial)
                {
                    if (p.EdgeLength1MaterialUID != edgingMaterial.UID)
                    {
                        p.EdgeLength1MaterialUID = edgingMaterial.UID;
                    }
                }


                edgingMaterial = EdgingMaterials.Current.GetMaterialByUID(p.EdgeLength2MaterialUID, p.EdgeLength2MaterialNameFallBack, ref MissingEdgingMaterials);

                if (edgingMaterial != EdgingMaterial.BlankMaterial)
                {
                    if (p.EdgeLength2MaterialUID != edgingMaterial.UID)
                    {
                        p.EdgeLength2MaterialUID = edgingMaterial.UID;
                    }
                }
                
                edgingMaterial = EdgingMaterials.Current.GetMaterialByUID(p.EdgeWidth1MaterialUID, p.EdgeWidth1MaterialNameFallBack, ref MissingEdgingMaterials);

                if (edgingMaterial != EdgingMaterial.BlankMaterial)
                {
                    if (p.EdgeWidth1MaterialUID != edgingMaterial.UID)
                    {
                        p.EdgeWidth1MaterialUID = edgingMaterial.UID;
                    }
                }

                edgingMaterial = EdgingMaterials.Current.GetMaterialByUID(p.EdgeWidth2MaterialUID, p.EdgeWidth2MaterialNameFallBack, ref MissingEdgingMaterials);

                if (edgingMaterial != EdgingMaterial.BlankMaterial)
                {
                    if (p.EdgeWidth2MaterialUID != edgingMaterial.UID)
                    {
                        p.EdgeWidth2MaterialUID = edgingMaterial.UID;
                    }
                }
            }

            // True when either dictionary holds at least one entry; for example one missing edge
            // material and no missing sheets gives 0 + 1 > 0, so true.
            return (MissingSheetMaterials.Count + MissingEdgingMaterials.Count) > 0; //Return true if materials are missing
        }

        /// <summary>
        /// Each piece refreshes its own fallback names; the job just visits every piece in
        /// collection order.
        /// </summary>
        public void UpdatePieceMaterialFallBackNames()
        {
            foreach (IPiece piece in this.Pieces)
            {
                piece.UpdateMaterialNameFallBack();
            }
        }

        /// <summary>
        /// Brings UsedSheetMaterials in line with the set of MaterialUIDs the pieces currently
        /// hold. For example, if pieces use A, A and B while the list holds A and C, C is removed,
        /// A is kept, and B is added if SheetMaterials.Current.Values contains it.
        /// </summary>
        private void LoadUsedSheetMaterials()
        {
            // Collects each distinct UID once, in the order pieces first use it.
            List<string> uniqueMaterialUIDs = new List<string>();

            if (this.Pieces != null)
            {
                foreach (IPiece piece in this.Pieces)
                {
                    if (!uniqueMaterialUIDs.Contains(piece.MaterialUID))
                    {
                        uniqueMaterialUIDs.Add(piece.MaterialUID);
                    }
                }
            }

            // The query is deferred, so each Count and ElementAt below re-runs it against the list
            // as it is after the previous Remove.
            var RemoveMaterials = this.UsedSheetMaterials.Where(mat => !uniqueMaterialUIDs.Contains(mat.UID));

            if (RemoveMaterials != null)
            {
                if (RemoveMaterials.Count() > 0)
                {
                    // Removing inside a foreach over this live query would modify the collection
                    // being enumerated and throw, so the loop re-queries and takes the last match
                    // each time until none are left.
                    while (RemoveMaterials.Count() > 0)
                    {
                        ISheetMaterial materialToRemove = RemoveMaterials.ElementAt((RemoveMaterials.Count() - 1));
                        this.UsedSheetMaterials.Remove(materialToRemove);
                    }
                }
            }

            // Only materials known to SheetMaterials.Current can be added; a UID used by a piece
            // but absent there is silently left out of UsedSheetMaterials.
            var AddMaterials = SheetMaterials.Current.Values.Where(mat => uniqueMaterialUIDs.Contains(mat.UID) && (!(this.UsedSheetMaterials.Contains(mat))));

            if (AddMaterials != null)
            {
                foreach (ISheetMaterial material in AddMaterials)
                {
                    this.UsedSheetMaterials.Add(material);
                }
            }
        }


        #endregion

        #region Job Methods

        /// <summary>
        /// Each call adds another handler, so calling this again after the constructor makes every
        /// collection change run m_pieces_CollectionChanged more than once.
        /// </summary>
        public void SubscribeToEvents()
        {
            this.m_pieces.CollectionChanged += new NotifyCollectionChangedEventHandler(m_pieces_CollectionChanged);
        }

        /// <summary>
        /// Resets the job to the startup defaults from settings and ends with IsDirty false, so a
        /// blank job is not treated as unsaved.
        /// </summary>
        public void MakeBlankData()
        {
            // Clear raises a Reset without the old pieces, so they are unhooked here first.
            foreach (IPiece piece in this.m_pieces)
                piece.PropertyChanged -= new PropertyChangedEventHandler(piece_PropertyChanged);
            // Clear raises a Reset, so the collection handler marks both flags dirty and empties
            // UsedSheetMaterials before any field is reset.
            this.m_pieces.Clear();

            this.ClientPhone = RalviNia.Settings.StartupClientPhone;
            this.ClientCell = RalviNia.Settings.StartupClientCell;
            this.ClientFax = RalviNia.Settings.StartupClientFax;
            this.ClientAddress = RalviNia.Settings.StartupClientAddress;
            this.ClientEmail = RalviNia.Settings.StartupClientEmail;
            this.ClientName = RalviNia.Settings.StartupClientName;

            // A new job code is fetched from settings on every call, rather than a fixed startup
            // value.
            this.JobCode = RalviNia.Settings.GetJobCodeAndIncreaseCounter();

            this.JobReference = RalviNia.Settings.StartupJobReference;

            // The required date becomes the current moment, not a setting.
            this.JobDateRequired = DateTime.Now;
            this.JobNotes = "";
            this.QuoteNumber = "";
            this.InvoiceNumber = "";
            this.DeliveryAddress1 = RalviNia.Settings.StartupDeliveryAddress1;
            this.DeliveryAddress2 = RalviNia.Settings.StartupDeliveryAddress2;
            this.DeliveryAreaCode = RalviNia.Settings.StartupDeliveryAreaCode;
            this.DeliveryAreaName = RalviNia.Settings.StartupDeliveryAreaName;
            this.DeliveryCountry = RalviNia.Settings.StartupDeliveryCountry;
            this.DeliveryGPSCoord = RalviNia.Settings.StartupDeliveryGPSCoord;
            this.DeliveryProvince = RalviNia.Settings.StartupDeliveryProvince;

            this.DeliveryCharge = RalviNia.Settings.StartupDeliveryCharge;

            // Must stay last: the client setters above each set IsDirty to true, so clearing it
            // any earlier would be undone.
            this.IsDirty = false;
        }

        /// <summary>
        /// An empty property name tells WPF binding that all properties of this object changed, so
        /// every binding re-reads its value.
        /// </summary>
        public void UpdateAllProperties()
        {
            OnPropertyChanged("");
        }

        /// <summary>
        /// Recomputes all five totals in one pass over the pieces, then notifies each so bound
        /// views refresh.
        /// </summary>
        public void UpdateTotals()
        {
            int totalpieces = 0;
            int totalholes = 0;
            int totalgrooves = 0;
            double totalsqm = 0.0;
            double totaledging = 0.0;

            foreach (IPiece p in this.Pieces)
            {
                // Counts, holes and grooves are multiplied by Quantity here; for example a piece
                // with Quantity 3 and Holes 4 plus one with Quantity 1 and Holes 2 gives 4 pieces
                // and 14 holes.
                totalpieces += p.Quantity;
                totalholes += (p.Holes * p.Quantity);
                totalgrooves += (p.Groove * p.Quantity);
                // Area and edging are taken as each piece reports them, with no Quantity factor
                // applied in this method.
                totalsqm += p.GetSQM();
                totaledging += p.GetTotalEdging();
            }

            // The fields are written directly because the totals have no setters; the
            // notifications below stand in for them.
            this.m_total_no_pieces = totalpieces;
            this.m_total_no_holes = totalholes;
            this.m_total_no_grooves = totalgrooves;
            this.m_total_sqm = totalsqm;
            this.m_total_edging = totaledging;

            OnPropertyChanged("GetTotalNoPieces");
            OnPropertyChanged("GetTotalNoHoles");
            OnPropertyChanged("GetTotalNoGrooves");
            OnPropertyChanged("GetTotalSqm");
            OnPropertyChanged("GetTotalEdging");
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Runs for every change to Pieces: marks both flags dirty, rebuilds the used materials
        /// list, then adjusts per-piece subscriptions by action type.
        /// </summary>
        void m_pieces_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.IsDirty = true;
            this.IsOptimizationDirty = true;
            // The rebuild runs before new pieces are hooked, but it reads the collection as it now
            // is, so added pieces' materials are already included.
            LoadUsedSheetMaterials();

            //We need to hook into all pieces propertychanged event, so we know when one changes
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Each added piece is hooked so later edits to it reach piece_PropertyChanged.
                    foreach (IPiece newRow in e.NewItems)
                    {
                        newRow.PropertyChanged += new PropertyChangedEventHandler(piece_PropertyChanged);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Unhooking removed pieces stops an edit to a piece that has left the job from
                    // marking this job dirty.
                    foreach (IPiece oldRow in e.OldItems)
                    {
                        oldRow.PropertyChanged -= new PropertyChangedEventHandler(piece_PropertyChanged);
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    // Replace can report new and old items; each list is checked for null before
                    // it is walked.
                    if (e.NewItems != null)
                    {
                        foreach (IPiece newRow in e.NewItems)
                        {
                            newRow.PropertyChanged += new PropertyChangedEventHandler(piece_PropertyChanged);
                        }
                    }

                    if (e.OldItems != null)
                    {
                        foreach (IPiece oldRow in e.OldItems)
                        {
                            oldRow.PropertyChanged -= new PropertyChangedEventHandler(piece_PropertyChanged);
                        }
                    }
                    break;

                // A Reset such as Clear gives no OldItems, so the pieces that were cleared can't
                // be unhooked here (MakeBlankData unhooks them before its Clear). Only the pieces
                // still in the list get re-hooked, and removing first stops one piece from getting
                // two handlers.
                case NotifyCollectionChangedAction.Reset:
                    foreach (IPiece piece in this.Pieces)
                    {
                        piece.PropertyChanged -= new PropertyChangedEventHandler(piece_PropertyChanged);
                        piece.PropertyChanged += new PropertyChangedEventHandler(piece_PropertyChanged);
                    }

                    break;

            }
        }

        /// <summary>
        /// Marks the job dirty for any piece property except the two selection edge flags, and
        /// reloads used materials when a piece changes material.
        /// </summary>
        void piece_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to IsSelectionEdgeUpDirty or IsSelectionEdgeDownDirty are treated as view
            // state, so they set neither flag.
            if (e.PropertyName != "IsSelectionEdgeUpDirty")
            {
                if (e.PropertyName != "IsSelectionEdgeDownDirty")
                {
                    //One of the pieces has changed
                    this.IsDirty = true;
                    this.IsOptimizationDirty = true;
                }
            }

            // Checked separately from the filter above, so a MaterialUID change both marks the job
            // dirty and rebuilds UsedSheetMaterials.
            if (e.PropertyName == "MaterialUID")
            {
                LoadUsedSheetMaterials();
            }
        }

        #endregion
    }
}
