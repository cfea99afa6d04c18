/*
 * Turns an optimizer run and its job into a priced list of charge lines and a total before tax.
 * GenerateSummarizedResults passes over the optimizer results several times in a fixed order:
 * delivery charge, sheet material, sheet cutting charges, edging material, then edging machining
 * charges. Each pass appends OptimizeResultsSummaryItem lines to one shared collection. Materials
 * are looked up by ID in the SheetMaterials.Current and EdgingMaterials.Current catalogs, and
 * quantities follow the global RalviNia.Settings.UnitType. Edging quantities come from
 * GetEdgingTotalLengths, which uses AddorUpdateDictionary to sum the edged sides of each placed
 * piece per edging material.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Catalog;
using LorlaLia.Enums;
using LorlaLiaCommon.Measurements;
using WelneTec.Interfaces;
using WelneTec.Properties;
using RalviNia;
using Optimize;

namespace WelneTec
    {
    /// <summary>
    /// Holds only static methods and no fields, so nothing carries over between calls and each call
    /// re-reads the catalogs and the current unit setting.
    /// </summary>
    public class OptimizeResultsSummary
        {
        #region static methods

        /// <summary>
        /// Returns lines in section order and reports the sum of their LinePrice through
        /// TotalExclTax. A missing sheet material makes First throw, and a missing edging material
        /// or placed piece throws from this method or GetEdgingTotalLengths, so no partial result
        /// is returned.
        /// </summary>
        public static ObservableCollection<OptimizeResultsSummaryItem> GenerateSummarizedResults(
          IOptimizeController currentOptimizer, IJob currentJob, out decimal TotalExclTax)
            {
            // Running total that, after each section, equals the sum of LinePrice over every line
            // added so far.
            var TotalCost = 0.0m;
            var SummaryItems = new ObservableCollection<OptimizeResultsSummaryItem>();

            #region generate Item summaries for Sheets, Edgings, Machine Charges, etc.

            #region delivery charges

            // A zero or negative delivery charge adds no line.
            if (currentJob.DeliveryCharge > 0.0m)
                {
                // Delivery is shown as one unit priced at the whole charge.
                var summaryItem = new OptimizeResultsSummaryItem("")
                                      {Name = StringTable.GetString(2086), ItemType = OptimizeResultsSummaryItem.ResultSummaryItemType.ExtraCharge, NumberUnits = 1.0m, UnitDescriptions = StringTable.GetString(114), PricePerUnit = currentJob.DeliveryCharge};

                SummaryItems.Add(summaryItem);
                }
            // Re-summed over the whole collection, so at this point it is either zero or the
            // delivery line's price.
            TotalCost = SummaryItems.Sum(x => x.LinePrice);

            #endregion delivery charges

            #region sheets

            // One material line per optimizer result that used at least one sheet; results with no
            // optimized sheets are skipped.
            foreach (var item in currentOptimizer.OptimizerResults)
                {
                if (item.Value.OptimizedSheets.Count > 0)
                    {
                    // The material comes from the first optimized sheet's input sheet, so every
                    // sheet in this result is priced as that material; First throws if no catalog
                    // key matches the ID.
                    ISheetMaterial currentSheetMaterial =
                      SheetMaterials.Current.Where(x => x.Key == item.Value.OptimizedSheets[0].LinkedInputSheet.ExternalSheetID).First().Value;

                    var summaryItem = new OptimizeResultsSummaryItem("") {Name = currentSheetMaterial.Name};

                    switch (currentSheetMaterial.PriceMethod)
                        {
                        // Area pricing charges only the area used and adds the wastage percentage
                        // to the unit price: 10.00 per unit at 15 percent wastage gives 10.00 +
                        // 0.15 × 10.00 = 11.50.
                        case SheetPricingMethod.PerSQM:
                            // If UnitType matches none of the three cases, price, quantity and
                            // unit text keep their defaults, but the line is still added.
                            switch (RalviNia.Settings.UnitType)
                                {
                                case UnitTypes.FeetInch:
                                    summaryItem.PricePerUnit = currentSheetMaterial.PricePerSquareYard +
                                                               ((decimal) currentSheetMaterial.WasteagePercent/100.0m) *
                                                               currentSheetMaterial.PricePerSquareYard;
                                    // AreaUsed is converted from square meters to square yards and
                                    // rounded to four places, while the base measure keeps the
                                    // square-meter area.
                                    summaryItem.NumberUnits =
                                      Convert.ToDecimal(Math.Round(MeasurementConverter.Instance.SquareMeterToSquareYard(item.Value.AreaUsed), 4));

                                    summaryItem.BaseMeasureNumberUnits = Math.Round((decimal) item.Value.AreaUsed, 4);
                                    summaryItem.UnitDescriptions = Resources.PerSquareYard;
                                    break;
                                case UnitTypes.FeetDecimal:
                                    summaryItem.PricePerUnit = currentSheetMaterial.PricePerSquareFoot +
                                                               ((decimal) currentSheetMaterial.WasteagePercent/100.0m) *
                                                               currentSheetMaterial.PricePerSquareFoot;
                                    summaryItem.NumberUnits =
                                      Convert.ToDecimal(Math.Round(MeasurementConverter.Instance.SquareMeterToSquareFoot(item.Value.AreaUsed), 4));

                                    summaryItem.BaseMeasureNumberUnits = Math.Round((decimal) item.Value.AreaUsed, 4);
                                    summaryItem.UnitDescriptions = Resources.PerSquareFoot;
                                    break;
                                case UnitTypes.Millimeter:
                                    summaryItem.PricePerUnit = currentSheetMaterial.PricePerSquareMeter +
                                                               ((decimal) currentSheetMaterial.WasteagePercent/100.0m) *
                                                               currentSheetMaterial.PricePerSquareMeter;
                                    // In metric mode the shown quantity and the base measure are
                                    // the same rounded square-meter area.
                                    summaryItem.NumberUnits = Math.Round((decimal) item.Value.AreaUsed, 4);

                                    summaryItem.BaseMeasureNumberUnits = Math.Round((decimal) item.Value.AreaUsed, 4);
                                    summaryItem.UnitDescriptions = Resources.PerSquareMeter;
                                    break;
                                }
                            break;
                        // Full-sheet pricing is also used for any unrecognized method; it counts
                        // whole sheets and adds no wastage.
                        case SheetPricingMethod.PerFullSheet:
                        default:
                            summaryItem.PricePerUnit = currentSheetMaterial.PricePerFullSheet;
                            summaryItem.NumberUnits = Math.Round((decimal) item.Value.OptimizedSheets.Count(), 4);

                            // The base measure multiplies the first sheet's AreaTotal by the sheet
                            // count, e.g. 2.88 × 3 = 8.64. It equals the true total only when
                            // every sheet in the result has that area.
                            summaryItem.BaseMeasureNumberUnits = Math.Round((decimal) item.Value.OptimizedSheets[0].AreaTotal*item.Value.OptimizedSheets.Count, 4);
                            summaryItem.UnitDescriptions = Resources.PerSheet;
                            break;
                        }
                    summaryItem.ItemType = OptimizeResultsSummaryItem.ResultSummaryItemType.Sheet;
                    SummaryItems.Add(summaryItem);
                    }
                }
            // Re-summed so the total now includes every sheet line.
            TotalCost = SummaryItems.Sum(x => x.LinePrice);

            #endregion sheets

            #region machining charges

            // A second pass over the same results, so all sheet lines come before all
            // cutting-charge lines.
            foreach (var item in currentOptimizer.OptimizerResults)
                {
                if (item.Value.OptimizedSheets.Count > 0)
                    {
                    ISheetMaterial currentSheetMaterial =
                      SheetMaterials.Current.Where(x => x.Key == item.Value.OptimizedSheets[0].LinkedInputSheet.ExternalSheetID).First().Value;

                    // The per-sheet and per-length flags are independent. When both are set, the
                    // material gets two lines with the same name.
                    if (currentSheetMaterial.CuttingChargePerSheetApply)
                        {
                        var summaryItem = new OptimizeResultsSummaryItem("") {Name = Resources.CuttingChargeFor + currentSheetMaterial.Name};

                        summaryItem.PricePerUnit = currentSheetMaterial.CuttingChargePerSheetAmount;
                        // The quantity is the number of sheets, so three sheets at 5.00 each make
                        // three units at 5.00.
                        summaryItem.NumberUnits = Math.Round(Convert.ToDecimal(item.Value.OptimizedSheets.Count()), 4);
                        summaryItem.ItemType = OptimizeResultsSummaryItem.ResultSummaryItemType.MachineCuttingCharge;
                        summaryItem.UnitDescriptions = Resources.PerSheet;
                        SummaryItems.Add(summaryItem);
                        }

                    if (currentSheetMaterial.CuttingChargePerUnitLengthApply)
                        {
                        var summaryItem = new OptimizeResultsSummaryItem("") {Name = Resources.CuttingChargeFor + currentSheetMaterial.Name};

                        // CutLength is read as meters. It is converted to millimeters and then to
                        // the display unit, and the base measure keeps the millimeter figure: 12.5
                        // m of cuts gives a 12,500 mm base and 12.5 units in metric mode.
                        switch (RalviNia.Settings.UnitType)
                            {
                            case UnitTypes.FeetInch:
                                summaryItem.PricePerUnit = currentSheetMaterial.CuttingChargePerYardAmount;
                                summaryItem.NumberUnits =
                                  Convert.ToDecimal(Math.Round(MeasurementConverter.Instance.MillimeterToYard(MeasurementConverter.Instance.MeterToMillimeter(item.Value.CutLength)), 4));
                                summaryItem.BaseMeasureNumberUnits = Math.Round((decimal) MeasurementConverter.Instance.MeterToMillimeter(item.Value.CutLength), 4);

                                summaryItem.ItemType = OptimizeResultsSummaryItem.ResultSummaryItemType.MachineCuttingCharge;
                                summaryItem.UnitDescriptions = Resources.PerYard;
                                break;
                            case UnitTypes.FeetDecimal:
                                summaryItem.PricePerUnit = currentSheetMaterial.CuttingChargePerFootAmount;
                                summaryItem.NumberUnits =
                                  Convert.ToDecimal(Math.Round(MeasurementConverter.Instance.MillimeterToFoot(MeasurementConverter.Instance.MeterToMillimeter(item.Value.CutLength)), 4));
                                summaryItem.BaseMeasureNumberUnits = Math.Round((decimal) MeasurementConverter.Instance.MeterToMillimeter(item.Value.CutLength), 4);

                                summaryItem.ItemType = OptimizeResultsSummaryItem.ResultSummaryItemType.MachineCuttingCharge;
                                summaryItem.UnitDescriptions = Resources.PerFoot;
                                break;
                            case UnitTypes.Millimeter:
                                summaryItem.PricePerUnit = currentSheetMaterial.CuttingChargePerMeterAmount;
                                // The meter-to-millimeter-to-meter round trip gives back the cut
                                // length in meters, rounded to four places.
                                summaryItem.NumberUnits =
                                  Convert.ToDecimal(Math.Round(MeasurementConverter.Instance.MillimeterToMeter(MeasurementConverter.Instance.MeterToMillimeter(item.Value.CutLength)), 4));
                                summaryItem.BaseMeasureNumberUnits = Math.Round((decimal) MeasurementConverter.Instance.MeterToMillimeter(item.Value.CutLength), 4);

                                summaryItem.ItemType = OptimizeResultsSummaryItem.ResultSummaryItemType.MachineCuttingCharge;
                                summaryItem.UnitDescriptions = Resources.PerMeter;
                                break;
                            }
                        SummaryItems.Add(summaryItem);
                        }
                    }
                }
            // Re-summed, so the total covers delivery, sheets and cutting charges before the
            // incremental updates below.
            TotalCost = SummaryItems.Sum(x => x.LinePrice);

            #endregion machining charges

            #region edgings

            // Maps edging material UIDs to total edged length. The conversions below treat these
            // lengths as millimeters.
            Dictionary<string, decimal> edgingTotalLengths =
              GetEdgingTotalLengths(currentJob, currentOptimizer);

            foreach (var materialUID in edgingTotalLengths.Keys)
                {
                // A UID absent from EdgingMaterials.Current aborts the whole summary with
                // EdgingNotFound.
                var matchingMaterials = EdgingMaterials.Current.Where(x => x.Key == materialUID);

                if (matchingMaterials.Count() > 0)
                    {
                    var currentEdgingMaterial = matchingMaterials.First().Value;
                    var summaryItem =
                      new OptimizeResultsSummaryItem("") {Name = currentEdgingMaterial.Name, ItemType = OptimizeResultsSummaryItem.ResultSummaryItemType.Edging};

                    switch (currentEdgingMaterial.PriceMethod)
                        {
                        case EdgingPricingMethod.PerUnitMeasure:
                            switch (RalviNia.Settings.UnitType)
                                {
                                case UnitTypes.FeetInch:
                                    // The wastage percentage is added to the length price the same
                                    // way as for area-priced sheets.
                                    summaryItem.PricePerUnit = currentEdgingMaterial.PricePerYard +
                                                               ((decimal) currentEdgingMaterial.WasteagePercent/100.0m) *
                                                               currentEdgingMaterial.PricePerYard;
                                    summaryItem.NumberUnits = Math.Round(MeasurementConverter.Instance.MillimeterToYard(edgingTotalLengths[materialUID]), 4);
                                    summaryItem.UnitDescriptions = Resources.PerYard;
                                    break;
                                case UnitTypes.FeetDecimal:
                                    summaryItem.PricePerUnit = currentEdgingMaterial.PricePerFoot +
                                                               ((decimal) currentEdgingMaterial.WasteagePercent/100.0m) *
                                                               currentEdgingMaterial.PricePerFoot;
                                    summaryItem.NumberUnits = Math.Round(MeasurementConverter.Instance.MillimeterToFoot(edgingTotalLengths[materialUID]), 4);
                                    summaryItem.UnitDescriptions = Resources.PerFoot;
                                    break;
                                case UnitTypes.Millimeter:
                                    summaryItem.PricePerUnit = currentEdgingMaterial.PricePerMeter +
                                                               ((decimal) currentEdgingMaterial.WasteagePercent/100.0m) *
                                                               currentEdgingMaterial.PricePerMeter;
                                    // Millimeters become meters by multiplying by 0.001, so 2,500
                                    // mm becomes 2.5 units.
                                    summaryItem.NumberUnits = Math.Round(edgingTotalLengths[materialUID]*0.001m, 4);
                                    summaryItem.UnitDescriptions = Resources.PerMeter;
                                    break;
                                }
                            break;
                        case EdgingPricingMethod.PerRoll:
                            summaryItem.PricePerUnit = currentEdgingMaterial.PricePerFullRoll;
                            // Whole rolls are charged: 2,500 against a roll length of 1,000 is
                            // 2.5, which rounds up to 3 rolls. A roll length of zero or less gives
                            // zero rolls instead of dividing by zero.
                            summaryItem.NumberUnits = Math.Ceiling(currentEdgingMaterial.RollLength > 0.0 ? edgingTotalLengths[materialUID]/(decimal) currentEdgingMaterial.RollLength : 0);
                            summaryItem.UnitDescriptions = Resources.PerRoll;
                            break;

                        // Any other pricing method leaves price and quantity unset, and the line
                        // is still added.
                        default:
                            break;
                        }
                    SummaryItems.Add(summaryItem);
                    // Incremented instead of re-summed. Because TotalCost already equals the sum
                    // so far, both ways give the same total.
                    TotalCost += summaryItem.LinePrice;
                    }
                else
                    {
                    throw new Exception(Resources.EdgingNotFound);
                    }
                }

            #endregion edgings

            #region edging machining charges

            // A third pass over the same keys, so all edging material lines come before all edging
            // machining lines. The lookup and its failure repeat those of the previous loop.
            foreach (var materialUID in edgingTotalLengths.Keys)
                {
                var matchingMaterials = EdgingMaterials.Current.Where(x => x.Key == materialUID);

                if (matchingMaterials.Count() > 0)
                    {
                    var currentEdgingMaterial = matchingMaterials.First().Value;
                    // Machining lines all carry the same EdgingCharge name whatever the material,
                    // and their rate gets no wastage.
                    if (currentEdgingMaterial.MachiningChargeApply)
                        {
                        var summaryItem = new OptimizeResultsSummaryItem("")
                                              {Name = Resources.EdgingCharge, ItemType = OptimizeResultsSummaryItem.ResultSummaryItemType.MachineEdgingCharge};

                        switch (RalviNia.Settings.UnitType)
                            {
                            case UnitTypes.FeetInch:
                                summaryItem.PricePerUnit = currentEdgingMaterial.MachiningChargePerYard;
                                summaryItem.NumberUnits = Math.Round(MeasurementConverter.Instance.MillimeterToYard(edgingTotalLengths[materialUID]), 4);
                                summaryItem.UnitDescriptions = Resources.PerYard;
                                break;
                            case UnitTypes.FeetDecimal:
                                summaryItem.PricePerUnit = currentEdgingMaterial.MachiningChargePerFoot;
                                summaryItem.NumberUnits = Math.Round(MeasurementConverter.Instance.MillimeterToFoot(edgingTotalLengths[materialUID]), 4);
                                summaryItem.UnitDescriptions = Resources.PerFoot;
                                break;
                            case UnitTypes.Millimeter:
                                summaryItem.PricePerUnit = currentEdgingMaterial.MachiningChargePerMeter;
                                summaryItem.NumberUnits = Math.Round(edgingTotalLengths[materialUID]*0.001m, 4);
                                summaryItem.UnitDescriptions = Resources.PerMeter;
                                break;
                            }
                        SummaryItems.Add(summaryItem);
                        TotalCost += summaryItem.LinePrice;
                        }
                    }
                else
                    {
                    throw new Exception(Resources.EdgingNotFound);
                    }
                }

            #endregion edging machining charges

            #endregion generate Item summaries for Sheets, Edgings, Machine Charges, etc.

            // The out value is assigned only here, after every section has finished.
            TotalExclTax = TotalCost;
            return SummaryItems;
            }

        /// <summary>
        /// Adds valueToAdd to the entry under materialUID and creates the entry on first use:
        /// adding 600 and then 400 for the same UID leaves 1,000.
        /// </summary>
        private static void AddorUpdateDictionary(Dictionary<string, decimal> Dictionary, string materialUID, decimal valueToAdd)
            {
            if (Dictionary.TryGetValue(materialUID, out var Value))
                {
                Value += valueToAdd;

                // The decimal from TryGetValue is a copy, so the sum must be stored back into the
                // dictionary.
                Dictionary[materialUID] = Value;
                return;
                }

            Dictionary.Add(materialUID, valueToAdd);
            }

        /// <summary>
        /// Sums edged length per material over every placement in every optimizer result. Because
        /// the loop runs over placements, not over job.Pieces, two placements linked to the same
        /// piece both add its edges.
        /// </summary>
        public static Dictionary<string, decimal> GetEdgingTotalLengths(IJob job, IOptimizeController optimizeController)
            {
            var edgingTotalLengths = new Dictionary<string, decimal>();
            foreach (var currentSheet in optimizeController.OptimizerResults)
                {
                foreach (var pieceitem in currentSheet.Value.PlacedPieces)
                    {
                    // Placements are matched back to job pieces by UID. No match throws
                    // PieceNotFound, which also ends GenerateSummarizedResults.
                    var currentPiece = job.Pieces.FirstOrDefault(x => x.UID == pieceitem.LinkedInputPiece.ExternalPieceID);

                    if (currentPiece != null)
                        {
                        #region Calculate Piece Edges

                        // Each length edge adds Height and each width edge adds Width. An edge set
                        // to the None material adds nothing. For a piece 600 high and 400 wide
                        // with both length edges and one width edge in material A, A gains 600 +
                        // 600 + 400 = 1,600.
                        if (currentPiece.EdgeLength1MaterialUID != EdgingMaterial.NoneMaterial.UID)
                            AddorUpdateDictionary(edgingTotalLengths, currentPiece.EdgeLength1MaterialUID, (decimal) currentPiece.Height);

                        if (currentPiece.EdgeLength2MaterialUID != EdgingMaterial.NoneMaterial.UID)
                            {
                            AddorUpdateDictionary(edgingTotalLengths, currentPiece.EdgeLength2MaterialUID, (decimal) currentPiece.Height);
                            }

                        if (currentPiece.EdgeWidth1MaterialUID != EdgingMaterial.NoneMaterial.UID)
                            AddorUpdateDictionary(edgingTotalLengths, currentPiece.EdgeWidth1MaterialUID, (decimal) currentPiece.Width);

                        if (currentPiece.EdgeWidth2MaterialUID != EdgingMaterial.NoneMaterial.UID)
                            {
                            AddorUpdateDictionary(edgingTotalLengths, currentPiece.EdgeWidth2MaterialUID, (decimal) currentPiece.Width);
                            }

                        #endregion Calculate Piece Edges
                        }
                    else
                        {
                        throw new Exception(Resources.PieceNotFound);
                        }
                    }
                }
            return edgingTotalLengths;
            }

        #endregion static methods
        }
    }
