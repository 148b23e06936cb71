/*
 * A chest row with name and icon, a byte method type, an equipment group string, open time and
 * cost, coin and cash group IDs, and card amount bounds.
 */
namespace ReferenceTable
{
public class CRefTreasureChest : IReferenceTable
{
	public int ChestID				{ get; private set; }
	public string ChestName			{ get; private set; }
	public string ChestIconID		{ get; private set; }
	public byte ChestMethodType		{ get; private set; }
	public string EquipGroupInfo	{ get; private set; }
	public int TotalOpenTime		{ get; private set; }
	public int TotalOpenCost		{ get; private set; }
	/// <summary>
	/// The coin and cash group IDs are plain ints; no link to other rows is checked here.
	/// </summary>
	public int CoinGroupID			{ get; private set; }
	public int CashGroupID			{ get; private set; }
	public int TotalBundleCount		{ get; private set; }
	public int TotalCardAmount		{ get; private set; }
	/// <summary>
	/// The rare and epic bounds are min and max int pairs with no ordering check.
	/// </summary>
	public int MinRareCardAmount	{ get; private set; }
	public int MaxRareCardAmount	{ get; private set; }
	public int MinEpicCardAmount	{ get; private set; }
	public int MaxEpicCardAmount	{ get; private set; }
}
}
