/*
 * Selects how sheet material is priced: PerSQM or per full sheet.
 */
namespace LorlaLia.Enums
{
	public enum SheetPricingMethod
	{
		PerSQM,
		PerFullSheet
	}
}
