/*
 * Loads a job from an XML file and does not save one. It first checks that the file exists, then
 * blanks the job and copies the client and job fields from each LorlaLiaData element. Next it
 * turns every P element into a new Piece and gives each one the sheet material read in the first
 * step. At the end the job is marked not dirty, and the optimization flag is restored to the value
 * captured before any pieces were added.
 */
namespace WelneTec.Repositories.Job
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using WelneTec.Interfaces;

    public class XmlLorlaLia1RepositorySource : IJobRepositorySource
    {
        private string _path;

        public XmlLorlaLia1RepositorySource(string path)
        {
            this._path = path;
        }

        #region IJobRepositorySource Members

        public void Load(IJob job)
        {
            FileInfo file = new FileInfo(this._path);

            // Set while the LorlaLiaData records are read and captured by the piece query, so
            // every piece gets the SheetMat2 value of the last record, or "" if there is none.
            string SheetMaterial = "";

            // The check runs before MakeBlankData, so a missing file leaves the job as it was.
            if (!file.Exists)
                throw new Exception(Properties.Resources.FileNotFound);

            // The job is blanked before parsing starts, so if XDocument.Load throws on malformed
            // XML the job has already been emptied.
            job.MakeBlankData();

            XDocument xdoc = XDocument.Load(this._path);          

            var jobRecords = from c in xdoc.Descendants("LorlaLiaData")
                             select new
                             {
                                 // An explicit XElement cast gives null when the element is
                                 // missing, and ?? then supplies the default. The query is lazy
                                 // and only builds these objects when the foreach below enumerates
                                 // it.
                                 ClientName = (string)c.Element("client_Name") ?? "",
                                 ClientPhone = (string)c.Element("client_Phone") ?? "",
                                 ClientFax = (string)c.Element("client_Fax") ?? "",
                                 ClientCell = (string)c.Element("client_Cell") ?? "",
                                 ClientEmail = (string)c.Element("client_Email") ?? "",
                                 ClientAddress = (string)c.Element("client_Address") ?? "",
                                 JobDateRequired = (DateTime?)c.Element("job_DateRequired") ?? DateTime.MinValue,
                                 JobNotes = (string)c.Element("job_Notes") ?? "",
                                 JobReference = (string)c.Element("job_Reference") ?? "",
                                 SheetMat = (string)c.Element("SheetMat2") ?? ""
                             };

            // If several LorlaLiaData elements exist, each one overwrites the job fields, so the
            // last one wins.
            foreach (var jobRecord in jobRecords)
                try
                {

                    job.ClientName = jobRecord.ClientName ?? "";

                    job.ClientPhone = jobRecord.ClientPhone ?? "";

                    job.ClientFax = jobRecord.ClientFax ?? "";

                    job.ClientCell = jobRecord.ClientCell ?? "";

                    job.ClientEmail = jobRecord.ClientEmail ?? "";

                    job.ClientAddress = jobRecord.ClientAddress ?? "";

                    job.JobDateRequired = jobRecord.JobDateRequired;

                    job.JobNotes = jobRecord.JobNotes ?? "";

                    job.JobReference = jobRecord.JobReference ?? "";

                    SheetMaterial = jobRecord.SheetMat ?? "";
                }
                catch
                {
                    //do nothing!
                }

            // Captured after the header fields are set and before pieces are added; it is written
            // back at the end, so adding pieces does not change the flag the caller sees.
            bool isOptimizationDirty = job.IsOptimizationDirty;

            var pieceRecords = from c in xdoc.Descendants("P") 
                                select new
                                 {
                                     // The piece's Height comes from the "length" element. A
                                     // missing qty gives 0, and a missing cRotate gives true, so
                                     // the piece can rotate.
                                     Name = (string)c.Element("name") ?? "",
                                     Height = (double?)c.Element("length") ?? 0,
                                     Width = (double?)c.Element("width") ?? 0,
                                     CanRotate = (bool?)c.Element("cRotate") ?? true,
                                     Quantity = (int?)c.Element("qty") ?? 0,
                                     Holes = (int?)c.Element("holes") ?? 0,
                                     Groove = (int?)c.Element("groove") ?? 0,
                                     Notes = (string)c.Element("notes") ?? "",
                                     EdgeLength1MaterialUID = (string)c.Element("price_ed_length") ?? "",
                                     EdgeLength2MaterialUID = (string)c.Element("price_ed_length") ?? "",
                                     EdgeWidth1MaterialUID = (string)c.Element("price_ed_width_1") ?? "",
                                     EdgeWidth2MaterialUID = (string)c.Element("price_ed_width_1") ?? "",
                                     EdgingLength = (string)c.Element("edging_length") ?? "",
                                     EdgingWidth = (string)c.Element("edging_width") ?? "",
                                     MaterialUID = SheetMaterial ?? "",
                                     EdgeLength1MaterialNameFallBack = (string)c.Element("price_ed_length") ?? "",
                                     EdgeLength2MaterialNameFallBack = (string)c.Element("price_ed_length") ?? "",
                                     EdgeWidth1MaterialNameFallBack = (string)c.Element("price_ed_width_1") ?? "",
                                     EdgeWidth2MaterialNameFallBack = (string)c.Element("price_ed_width_1") ?? "",
                                     MaterialNameFallBack = SheetMaterial ?? ""
                                 };
                              
            foreach (var pieceRecord in pieceRecords)          
            {
                IPiece newPiece = new Piece();
                // Each loaded piece gets a fresh UID, so loading the same file twice gives pieces
                // with different identities.
                newPiece.UID = Piece.NewUID();

                newPiece.Name = pieceRecord.Name ?? "";
                
                newPiece.Height = pieceRecord.Height;

                newPiece.Width = pieceRecord.Width;

                newPiece.Quantity = pieceRecord.Quantity;

                newPiece.MaterialUID = pieceRecord.MaterialUID ?? "";

                // Only true maps to Yes; an explicit false maps to No, and a missing element was
                // already defaulted to true.
                if (pieceRecord.CanRotate == true)
                    newPiece.CanRotate = CanRotateOptions.Yes;
                else
                    newPiece.CanRotate = CanRotateOptions.No;

                newPiece.Holes = pieceRecord.Holes;

                newPiece.Groove = pieceRecord.Groove;

                newPiece.Notes = pieceRecord.Notes ?? "";

                // edging_length "1" sets only edge 1, and "2" sets edges 1 and 2 to the same UID.
                // Any other value, such as "" or "0", leaves both edge UIDs at the Piece defaults.
                if (pieceRecord.EdgingLength == "1")
                    newPiece.EdgeLength1MaterialUID = pieceRecord.EdgeLength1MaterialUID ?? "";
                else if (pieceRecord.EdgingLength == "2")
                {
                    newPiece.EdgeLength1MaterialUID = pieceRecord.EdgeLength1MaterialUID ?? "";
                    newPiece.EdgeLength2MaterialUID = pieceRecord.EdgeLength2MaterialUID ?? "";
                }

                if (pieceRecord.EdgingWidth == "1")
                    newPiece.EdgeWidth1MaterialUID = pieceRecord.EdgeWidth1MaterialUID ?? "";
                else if (pieceRecord.EdgingWidth == "2")
                {
                    newPiece.EdgeWidth1MaterialUID = pieceRecord.EdgeWidth1MaterialUID ?? "";
                    newPiece.EdgeWidth2MaterialUID = pieceRecord.EdgeWidth2MaterialUID ?? "";
                }

                // The fallback names are set whatever the edging counts are, so with edging_length
                // "0" a piece still carries the price_ed_length name while its edge UIDs stay
                // unset.
                newPiece.EdgeLength1MaterialNameFallBack = pieceRecord.EdgeLength1MaterialNameFallBack ?? "";
                newPiece.EdgeLength2MaterialNameFallBack = pieceRecord.EdgeLength2MaterialNameFallBack ?? "";
                newPiece.EdgeWidth1MaterialNameFallBack = pieceRecord.EdgeWidth1MaterialNameFallBack ?? "";
                newPiece.EdgeWidth2MaterialNameFallBack = pieceRecord.EdgeWidth2MaterialNameFallBack ?? "";
                newPiece.MaterialNameFallBack = pieceRecord.MaterialNameFallBack ?? "";

                job.Pieces.Add(newPiece);

            }
            // Marks the freshly loaded job as unmodified; this runs only after every piece has
            // been added.
            job.IsDirty = false;
            job.IsOptimizationDirty = isOptimizationDirty;
        }
        /// <summary>
        /// This source is load-only; any attempt to save through it throws NotSupportedException.
        /// </summary>
        public void Save(IJob job)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
