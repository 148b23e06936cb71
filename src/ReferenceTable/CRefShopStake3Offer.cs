/*
 * A per-stage offer linking a coin rate, a product ID, an image ID and a pre-sale price.
 */
namespace ReferenceTable
{
public class CRefShopStake3Offer : IReferenceTable
{
	public int			StageID						{ get; private set; }
	public int			MyCoinRateByEntryFee		{ get; private set; }
	public int			ProductID					{ get; private set; }
	public string		Stake3ImageID				{ get; private set; }
	public int			PriceBeforeSale				{ get; private set; }
}
}
