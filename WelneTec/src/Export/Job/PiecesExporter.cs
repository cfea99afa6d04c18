/*
 * Sends a job's pieces to the writer given at construction, as one list, in a single WritePieces
 * call.
 */
namespace WelneTec.Export.Job
{
    using System.Linq;
    using WelneTec.Interfaces;

    public class PiecesExporter
   {

        private IJob _job;
        private IPiecesWriter _inputPiecesWriter;

        public PiecesExporter(IJob job, IPiecesWriter inputPiecesDestination) 
        {
            _job = job;
            _inputPiecesWriter = inputPiecesDestination;
       }
        
        public void Export()
        {
           
             // ToList takes the pieces as they are at the moment Export runs.
             _inputPiecesWriter.WritePieces(_job.Pieces.ToList());
       }
       
    }
}
