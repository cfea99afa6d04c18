using WelneTec.Interfaces;
using System.Linq;

namespace WelneTec.Export.Materials
{
    /// <summary>
    /// Exports edging materials to a writer.
    /// </summary>
    public class EdgingMaterialsExporter
    {
        
        private IEdgingMaterialsWriter writer;

        /// <summary>
        /// Constructs a new instance of the <see cref="EdgingMaterialsExporter"/> class.
        /// </summary>
        /// <param name="edgingMaterialsWriter">The object to write materials to.</param>
        public EdgingMaterialsExporter(IEdgingMaterialsWriter edgingMaterialsWriter)
        {
            this.writer = edgingMaterialsWriter;
        }

        /// <summary>
        /// Performs the material export.
        /// </summary>
        public void Export()
        {
            // Every edging material currently loaded is passed in one call, as a list built from
            // the values.
            this.writer.WriteMaterials(EdgingMaterials.Current.Values.ToList<IEdgingMaterial>());
        }
        
        
    }
}
