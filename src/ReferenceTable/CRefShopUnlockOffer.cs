namespace ReferenceTable
{
/// <summary>
/// A per-stage unlock offer with a product ID, image ID, X value, active period in hours and
/// show-again settings.
/// </summary>
public class CRefShopUnlockOffer : IReferenceTable
{
	public int			StageID						{ get; private set; }
	public int			ProductID					{ get; private set; }
	public string		UnlockRewardImageID			{ get; private set; }
	public int			XValue						{ get; private set; }
	public int			ActivePeriodHour			{ get; private set; }
	public int			ShowAgainRate				{ get; private set; }
    public int			ShowAgainCheckCNT			{ get; private set; }
}
}
