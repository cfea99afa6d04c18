/*
 * Reads a job and its pieces from an XML file into an IJob, and writes them back out, with one
 * file path fixed per instance. Load fails before touching the job if the file is missing, blanks
 * the job, then copies job fields and one new Piece per Piece element, filling a default for each
 * missing element. Save builds a JobData root holding a JobData child plus one Piece element per
 * piece, then overwrites the file. Both look elements up by name, so the order of child elements
 * in the file does not matter.
 */
using System;
using System.IO;
using System.Linq;
using WelneTec.Interfaces;
using System.Xml.Linq;
using LorlaLiaCommon;


namespace WelneTec.Repositories.Job
{
    /// <summary>
    /// Repository source for XML based files. 
    /// 
    /// The repository path should be the location of the file.
    /// </summary>
    public class XmlFileJobRepositorySource : IJobRepositorySource
    {
        /// <summary>
        /// File location, set once in the constructor and shared by Load and Save, so every load
        /// and save of one instance uses the same file.
        /// </summary>
        string _Path;

        /// <summary>
        /// Constructs an XML based repository source. There should only be one source per file.
        /// </summary>
        /// <param name="path">Path for the file.</param>
        public XmlFileJobRepositorySource(string path)
        {
            _Path = path;
        }

        /// <summary>
        /// Loads the information from the file into the provided job.
        /// </summary>
        /// <param name="job">Job to store job data into.</param>
        public void Load(IJob job)
        {
            // The existence check comes before MakeBlankData, so a missing file throws while the
            // passed job still holds its previous data.
            FileInfo fi = new FileInfo(_Path);
            if (!fi.Exists)
            {
                // Thrown as a plain Exception carrying a resource message, so callers cannot tell
                // a missing file from other failures by exception type.
                throw new Exception(Properties.Resources.FileNotFound);
            }

            // Clear data in job.
            job.MakeBlankData();

            // Parsing happens after the job is blanked, so malformed XML throws with the job
            // already cleared.
            XDocument doc = XDocument.Load(_Path);

            // Read in job data.
            var jobdata = from job_xml in doc.Descendants("JobData")

                          select new
                          {
                              // Each explicit cast yields null when the element is absent, and ??
                              // swaps in a default; for example, a file with no DeliveryCharge
                              // gives 0M, no JobDateRequired gives DateTime.MinValue, and no
                              // IsOptimizationDirty gives true. Content that is present but
                              // unparsable for its type throws instead.
                              ClientName = (string)job_xml.Element("ClientName") ?? "",
                              ClientPhone = (string)job_xml.Element("ClientPhone") ?? "",
                              ClientFax = (string)job_xml.Element("ClientFax") ?? "",
                              ClientCell = (string)job_xml.Element("ClientCell") ?? "",
                              ClientEmail = (string)job_xml.Element("ClientEmail") ?? "",
                              ClientAddress = (string)job_xml.Element("ClientAddress") ?? "",
                              JobDateRequired = (DateTime?)job_xml.Element("JobDateRequired") ?? DateTime.MinValue,
                              JobNotes = (string)job_xml.Element("JobNotes") ?? "",
                              JobReference = (string)job_xml.Element("JobReference") ?? "",
                              JobCode = (string)job_xml.Element("JobCode") ?? "",
                              QuoteNumber = (string)job_xml.Element("QuoteNumber") ?? "",
                              InvoiceNumber = (string)job_xml.Element("InvoiceNumber") ?? "",
                              DeliveryAddress1 = (string)job_xml.Element("DeliveryAddress1") ?? "",
                              DeliveryAddress2 = (string)job_xml.Element("DeliveryAddress2") ?? "",
                              DeliveryAreaName = (string)job_xml.Element("DeliveryAreaName") ?? "",
                              DeliveryAreaCode = (string)job_xml.Element("DeliveryAreaCode") ?? "",
                              DeliveryProvince = (string)job_xml.Element("DeliveryProvince") ?? "",
                              DeliveryCountry = (string)job_xml.Element("DeliveryCountry") ?? "",
                              DeliveryGPSCoord = (string)job_xml.Element("DeliveryGPSCoord") ?? "",
                              DeliveryCharge = (decimal?)job_xml.Element("DeliveryCharge") ?? 0M,
                              IsOptimizationDirty = (bool?)job_xml.Element("IsOptimizationDirty") ?? true
                          };

            // The query is lazy and runs here, outside the try, so a parse error in a cast escapes
            // Load. Descendants also matches the outer JobData root that Save writes; it comes
            // first in document order, has no field children and so applies all defaults, after
            // which the inner JobData overwrites every field.
            foreach (var jdata in jobdata)
            {
                // Any setter that throws ends the assignments for that JobData element silently,
                // so fields later in the list keep whatever they held before.
                try
                {
                    job.ClientName = jdata.ClientName;
                    job.ClientPhone = jdata.ClientPhone;
                    job.ClientFax = jdata.ClientFax;
                    job.ClientCell = jdata.ClientCell;
                    job.ClientEmail = jdata.ClientEmail;
                    job.ClientAddress = jdata.ClientAddress;
                    job.JobDateRequired = jdata.JobDateRequired;
                    job.JobNotes = jdata.JobNotes;
                    job.JobReference = jdata.JobReference;
                    job.JobCode = jdata.JobCode;
                    job.QuoteNumber = jdata.QuoteNumber ?? "";
                    job.InvoiceNumber = jdata.InvoiceNumber ?? "";
                    job.DeliveryAddress1 = jdata.DeliveryAddress1;
                    job.DeliveryAddress2 = jdata.DeliveryAddress2;
                    job.DeliveryAreaName = jdata.DeliveryAreaName;
                    job.DeliveryAreaCode = jdata.DeliveryAreaCode;
                    job.DeliveryProvince = jdata.DeliveryProvince;
                    job.DeliveryCountry = jdata.DeliveryCountry;
                    job.DeliveryGPSCoord = jdata.DeliveryGPSCoord;
                    job.DeliveryCharge = jdata.DeliveryCharge;
                    job.IsOptimizationDirty = jdata.IsOptimizationDirty;
                }
                catch { } // Ignore job info load error.
            }

            // Snapshot taken before pieces are added and before IsDirty is reset, so that the flag
            // read from the file can be restored at the end whatever those later steps do to it.
            bool isOptimizationDirty = job.IsOptimizationDirty;

            // Read in pieces.
            var pieces = from piece_xml in doc.Descendants("Piece")
                         select new
                         {
                             // Piece elements are found at any depth, so placement under the root
                             // is not required. Missing numbers default to 0 except CanRotate,
                             // which defaults to 2.
                             UID = (string)piece_xml.Element("UID") ?? "",
                             Name = (string)piece_xml.Element("Name") ?? "",
                             Width = (double?)piece_xml.Element("Width") ?? 0.0,
                             Height = (double?)piece_xml.Element("Height") ?? 0.0,
                             CanRotate = (int?)piece_xml.Element("CanRotate") ?? 2,
                             Quantity = (int?)piece_xml.Element("Quantity") ?? 0,
                             EdgeLength1MaterialUID = (string)piece_xml.Element("EdgeLength1MaterialUID") ?? "",
                             EdgeLength2MaterialUID = (string)piece_xml.Element("EdgeLength2MaterialUID") ?? "",
                             EdgeWidth1MaterialUID = (string)piece_xml.Element("EdgeWidth1MaterialUID") ?? "",
                             EdgeWidth2MaterialUID = (string)piece_xml.Element("EdgeWidth2MaterialUID") ?? "",
                             EdgeLength1MaterialNameFallBack = (string)piece_xml.Element("EdgeLength1MaterialNameFallBack") ?? "",
                             EdgeLength2MaterialNameFallBack = (string)piece_xml.Element("EdgeLength2MaterialNameFallBack") ?? "",
                             EdgeWidth1MaterialNameFallBack = (string)piece_xml.Element("EdgeWidth1MaterialNameFallBack") ?? "",
                             EdgeWidth2MaterialNameFallBack = (string)piece_xml.Element("EdgeWidth2MaterialNameFallBack") ?? "",
                             Holes = (int?)piece_xml.Element("Holes") ?? 0,
                             Groove = (int?)piece_xml.Element("Groove") ?? 0,
                             Notes = (string)piece_xml.Element("Notes") ?? "",
                             ReportTags = (string)piece_xml.Element("ReportTags") ?? "",
                             MaterialUID = (string)piece_xml.Element("MaterialUID") ?? "",
                             MaterialNameFallBack = (string)piece_xml.Element("MaterialNameFallBack") ?? "",
                             Note1 = (string)piece_xml.Element("Note1") ?? "",
                             Note2 = (string)piece_xml.Element("Note2") ?? "",
                             Note3 = (string)piece_xml.Element("Note3") ?? "",
                             Note4 = (string)piece_xml.Element("Note4") ?? "",
                             Group = (string)piece_xml.Element("Group") ?? "",
                             IncludeEdgingThickness = (bool?)piece_xml.Element("IncludeEdgingThickness") ?? false
                         };

            foreach (var piece in pieces)
            {
                // A fresh Piece per element; properties not listed here keep whatever Piece itself
                // starts them at.
                IPiece p = new Piece();
                p.UID = piece.UID;
                p.Name = piece.Name;
                p.Width = piece.Width;
                p.Height = piece.Height;
                p.Quantity = piece.Quantity;
                // The stored int is cast straight to the enum, so the number in the file must
                // match the enum's underlying values.
                p.CanRotate = (CanRotateOptions)piece.CanRotate;
                p.EdgeLength1MaterialUID = piece.EdgeLength1MaterialUID;
                p.EdgeLength2MaterialUID = piece.EdgeLength2MaterialUID;
                p.EdgeWidth1MaterialUID = piece.EdgeWidth1MaterialUID;
                p.EdgeWidth2MaterialUID = piece.EdgeWidth2MaterialUID;
                p.Holes = piece.Holes;
                p.Groove = piece.Groove;
                p.Notes = piece.Notes;
                p.ReportTags = piece.ReportTags;
                p.MaterialUID = piece.MaterialUID;
                p.MaterialNameFallBack = piece.MaterialNameFallBack;
                p.EdgeLength1MaterialNameFallBack = piece.EdgeLength1MaterialNameFallBack;
                p.EdgeLength2MaterialNameFallBack = piece.EdgeLength2MaterialNameFallBack;
                p.EdgeWidth1MaterialNameFallBack = piece.EdgeWidth1MaterialNameFallBack;
                p.EdgeWidth2MaterialNameFallBack = piece.EdgeWidth2MaterialNameFallBack;
                p.Note1 = piece.Note1;
                p.Note2 = piece.Note2;
                p.Note3 = piece.Note3;
                p.Note4 = piece.Note4;
                p.Group = piece.Group;
                p.IncludeEdgingThickness = piece.IncludeEdgingThickness;

                // Pieces are appended in document order, which is the order Save wrote them.
                job.Pieces.Add(p);
            }

            // Set job as non-dirty after those careless additions to Pieces.
            job.IsDirty = false;
            // Puts back the IsOptimizationDirty value captured after the job fields were read,
            // undoing any change made while pieces were added or IsDirty was cleared.
            job.IsOptimizationDirty = isOptimizationDirty;
        }

        /// <summary>
        /// Saves the provided job's data to the file description.
        /// </summary>
        /// <param name="job">Job to save to file.</param>
        public void Save(IJob job)
        {
            // The root shares the name JobData with its first child, which is why Load's
            // Descendants query sees two JobData elements.
            XElement root = new XElement("JobData");

            // Null strings become empty elements, so Load never needs a null path for a field
            // written here. Non-string values are written in an invariant XML form that Load's
            // casts read back. Only the date part of JobDateRequired is kept, so a time of day is
            // lost across a save and load.
            XElement jobData = new XElement("JobData",
                new XElement("ClientName", job.ClientName ?? ""),
                new XElement("ClientFax", job.ClientFax ?? ""),
                new XElement("ClientCell", job.ClientCell ?? ""),
                new XElement("ClientEmail", job.ClientEmail ?? ""),
                new XElement("ClientAddress", job.ClientAddress ?? ""),
                new XElement("JobDateRequired", job.JobDateRequired.Date),
                new XElement("JobNotes", job.JobNotes ?? ""),
                new XElement("JobReference", job.JobReference ?? ""),
                new XElement("JobCode", job.JobCode ?? ""),
                new XElement("QuoteNumber", job.QuoteNumber ?? ""),
                new XElement("InvoiceNumber", job.InvoiceNumber ?? ""),
                new XElement("DeliveryAddress1", job.DeliveryAddress1 ?? ""),
                new XElement("DeliveryAddress2", job.DeliveryAddress2 ?? ""),
                new XElement("DeliveryAreaName", job.DeliveryAreaName ?? ""),
                new XElement("DeliveryAreaCode", job.DeliveryAreaCode ?? ""),
                new XElement("DeliveryProvince", job.DeliveryProvince ?? ""),
                new XElement("DeliveryCountry", job.DeliveryCountry ?? ""),
                new XElement("DeliveryGPSCoord", job.DeliveryGPSCoord ?? ""),
                new XElement("DeliveryCharge", job.DeliveryCharge),
                new XElement("ClientPhone", job.ClientPhone ?? ""),
                new XElement("IsOptimizationDirty", job.IsOptimizationDirty));
            // The job fields sit in a child element rather than on the root, with the pieces as
            // its siblings.
            root.Add(jobData);

            // Every piece is written in collection order, including pieces with a quantity of
            // zero.
            foreach (var piece in job.Pieces)
            {
                XElement p = new XElement("Piece",
                    new XElement("UID", piece.UID ?? ""),
                    new XElement("Name", piece.Name ?? ""),
                    new XElement("Width", piece.Width),
                    new XElement("Height", piece.Height),
                    new XElement("CanRotate", (int)piece.CanRotate),
                    new XElement("Quantity", piece.Quantity),
                    new XElement("EdgeLength1MaterialUID", piece.EdgeLength1MaterialUID ?? ""),
                    new XElement("EdgeLength2MaterialUID", piece.EdgeLength2MaterialUID ?? ""),
                    new XElement("EdgeWidth1MaterialUID", piece.EdgeWidth1MaterialUID ?? ""),
                    new XElement("EdgeWidth2MaterialUID", piece.EdgeWidth2MaterialUID ?? ""),
                    new XElement("EdgeLength1MaterialNameFallBack", piece.EdgeLength1MaterialNameFallBack ?? ""),
                    new XElement("EdgeLength2MaterialNameFallBack", piece.EdgeLength2MaterialNameFallBack ?? ""),
                    new XElement("EdgeWidth1MaterialNameFallBack", piece.EdgeWidth1MaterialNameFallBack ?? ""),
                    new XElement("EdgeWidth2MaterialNameFallBack", piece.EdgeWidth2MaterialNameFallBack ?? ""),
                    new XElement("Holes", piece.Holes),
                    new XElement("Groove", piece.Groove),
                    new XElement("Notes", piece.Notes ?? ""),
                    new XElement("ReportTags", piece.ReportTags ?? ""),
                    new XElement("MaterialUID", piece.MaterialUID ?? ""),
                    new XElement("MaterialNameFallBack", piece.MaterialNameFallBack ?? ""),
                    new XElement("Note1", piece.Note1 ?? ""),
                    new XElement("Note2", piece.Note2 ?? ""),
                    new XElement("Note3", piece.Note3 ?? ""),
                    new XElement("Note4", piece.Note4 ?? ""),
                    new XElement("Group", piece.Group ?? ""),
                    new XElement("IncludeEdgingThickness", piece.IncludeEdgingThickness));
                // Each Piece is a direct child of the root, after the JobData child.
                root.Add(p);
            }

            // The whole file is replaced with the new tree; no backup or merge with the previous
            // contents takes place.
            root.Save(_Path);
        }
    }
}
