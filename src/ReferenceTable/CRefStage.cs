/*
 * A stage row holding fees, prize, trophy and experience amounts, level and trophy requirements,
 * matching periods and per-platform version bounds. Setters are private, so other code only reads.
 */
namespace ReferenceTable
{
public class CRefStage : IReferenceTable
{
	public int ID				{ get; private set; }
	public int MapGroupID		{ get; private set; }
	public int ViewOrder		{ get; private set; }
	public byte OnOff			{ get; private set; }
	public string EmblemAssetID	{ get; private set; }
	/// <summary>
	/// Entry fee, prize and rental fee are ints, as are all the trophy amounts.
	/// </summary>
	public int EntryFee			{ get; private set; }
	public int Prize			{ get; private set; }
	public int RentalFee		{ get; private set; }
	public int OfferTrophy		{ get; private set; }
	public int ReqTrophy		{ get; private set; }
	public int WinTrophy		{ get; private set; }
	public int DrawTrophy		{ get; private set; }
	public int LoseTrophy		{ get; private set; }
	/// <summary>
	/// The required level is a short, while the required trophy count is an int.
	/// </summary>
	public short ReqLevel		{ get; private set; }
	public int WinExp			{ get; private set; }
	public int LoseExp			{ get; private set; }
	public int MaxObtainableGemAmount		{ get; private set; }
    /// <summary>
    /// A byte rather than a bool, like OnOff.
    /// </summary>
    public byte IsAllowFriendBattle			{ get; private set; }
	public int MatchingPeriod				{ get; private set; }
	public int GlobalMatchingPeriod			{ get; private set; }
	/// <summary>
	/// The version bounds are strings, one minimum and one maximum each for iOS and AOS.
	/// </summary>
	public string VersionMinimumiOS		{ get; private set; }
	public string VersionMaximumiOS		{ get; private set; }
	public string VersionMinimumAOS		{ get; private set; }
	public string VersionMaximumAOS		{ get; private set; }
}
}
