/*
 * Reads sheet materials from a comma-separated file whose path is checked when the source is
 * built, and turns each data row into a SheetMaterial. GetMaterials rejects the file unless the
 * parser reports 14 or 15 fields. It skips the first record as a header, then maps columns by
 * fixed position. Any conversion error in a row is wrapped in a message that names that row's
 * record number.
 */
using System;
using System.Collections.Generic;
using LorlaLiaCommon.Parsers.CSV;
using WelneTec.Interfaces;
using System.IO;
using LorlaLiaCommon.Measurements;
using RalviNia;

namespace WelneTec.Import.Materials
{
    public class CsvSheetMaterialsSource : ISheetMaterialsSource
    {
        private string _FilePath;

        /// <summary>
        /// Throws a resource message at once when no file exists at the path; the file is only read
        /// later, by GetMaterials.
        /// </summary>
        public CsvSheetMaterialsSource(string path)
        {
            FileInfo info = new FileInfo(path);
            if (!info.Exists)
                throw new Exception(Properties.Resources.FileNotFound);

            _FilePath = path;
        }

        public List<ISheetMaterial> GetMaterials()
        {
            List<ISheetMaterial> results = new List<ISheetMaterial>();
            MaxCsvParser csv = new MaxCsvParser(_FilePath);
            csv.Delimiter = ',';
            csv.Quote = '"';
            csv.Quoted = true;
            long fieldCount = csv.GetFieldCount();
            // Both 14 and 15 columns pass this check, but only columns 0 to 13 are read below, so
            // a 15th column is ignored.
            if ((fieldCount != 14) && (fieldCount != 15))
            {
                throw new Exception(Properties.Resources.IncorrectNumberOfColumns + fieldCount + Properties.Resources.Found + ", " + Properties.Resources.Expected);
            }
            else
            {
                int i = 0;

                while (csv.ReadNextRecord())
                {
                    try
                    {
                        // The first record is treated as the header and only bumps the counter, so
                        // from then on i counts the header plus every row already added.
                        if (i == 0)
                        {
                            i = i + 1;
                            continue;
                        }

                        WelneTec.Interfaces.ISheetMaterial material = new WelneTec.SheetMaterial();
                        material.Name = csv[0];
                        material.ShortName = csv[1];
                        material.SupplierWebsite = csv[2];
                        material.ImportCode = csv[3];
                        material.Thickness = UnitMeasure.AutoParse(csv[4]);
                        material.Length = UnitMeasure.AutoParse(csv[5]);
                        material.Width = UnitMeasure.AutoParse (csv[6]);                        
                        material.HasGrain = System.Convert.ToBoolean(csv[7]);
                        material.PricePerSquareMillimeter = System.Convert.ToDecimal(csv[8]);

                        // The value in csv[8] is also stored under the per-unit price that matches
                        // the current unit setting; any other unit type sets none of these three
                        // properties.
                        switch (RalviNia.Settings.UnitType)
                        {
                            case  UnitTypes.eMeters:
                                material.PricePerSquareMeter = System.Convert.ToDecimal(csv[8]);
                                break;
                            case UnitTypes.eFeet:
                                material.PricePerSquareFoot = System.Convert.ToDecimal(csv[8]);
                                break;
                            case UnitTypes.eYards:
                                material.PricePerSquareYard = System.Convert.ToDecimal(csv[8]);
                                break;
                        }

                        
                        material.Tax1Apply = System.Convert.ToBoolean(csv[9]);
                        material.Tax2Apply = System.Convert.ToBoolean(csv[10]);
                        material.SupplierWebsite = csv[11];
                        material.PriceMethod = (LorlaLia.Enums.SheetPricingMethod)System.Convert.ToInt32(csv[12]);

                        material.ReportTags = csv[13];

                        results.Add(material);

                        // Because i counts the header and all earlier rows, i+1 in the catch is
                        // the 1-based record number; a failure in the first data row reports 2.
                        i = i + 1;
                    }
                    catch (Exception ex)
                    {
                        // error reading csv
                        throw new Exception(Properties.Resources.TheFollowingErrorOccuredonLine + (i+1) + " - " + ex.Message);
                    }
                }
            }
            
            return results;
        }
    }
}
