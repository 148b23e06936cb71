/*
 * Pairs a group ID with an equipment ID and an int probability.
 */
namespace ReferenceTable
{
public class CRefTreasureChestEquipGroup : IReferenceTable
{
	public int GroupID				{ get; private set; }
	public int EquipID				{ get; private set; }
	public int Probability			{ get; private set; }
}
}
