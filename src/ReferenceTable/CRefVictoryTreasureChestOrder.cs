/*
 * Maps an order ID to a variation group ID.
 */
namespace ReferenceTable
{
public class CRefVictoryTreasureChestOrder : IReferenceTable
{
	public int OrderID					{ get; private set; }
	public int VariationGroupID			{ get; private set; }
}
}
