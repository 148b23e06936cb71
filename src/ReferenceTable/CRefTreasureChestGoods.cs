/*
 * Pairs a stage ID with a reward equipment ID and an int probability.
 */
namespace ReferenceTable
{
public class CRefTreasureChestGoods : IReferenceTable
{
	public int StageID					{ get; private set; }
	public int RewardEquipID			{ get; private set; }
	public int Probability				{ get; private set; }
}
}
