/*
 * Selects how edging is priced: per roll or per unit measure.
 */
namespace LorlaLia.Enums
{
	public enum EdgingPricingMethod
	{
		PerRoll,
		PerUnitMeasure
	}
}
