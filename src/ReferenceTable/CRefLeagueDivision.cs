/*
 * A division row with promotion and demotion ranges, a benefit value and an asset ID.
 */
namespace ReferenceTable
{
public class CRefLeagueDivision : IReferenceTable
{
	public int ID								{ get; private set; }
	public string Name							{ get; private set; }
	public int LeaguePromotionRange				{ get; private set; }
	public int LeagueDemotionRange				{ get; private set; }
	public int LeagueBenefitValue				{ get; private set; }
	public string AssetID						{ get; private set; }
}
}
