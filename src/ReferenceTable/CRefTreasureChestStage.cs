/*
 * Pairs a stage ID with an equipment group ID.
 */
namespace ReferenceTable
{
public class CRefTreasureChestStage : IReferenceTable
{
	public int StageID					{ get; private set; }
	public int EquipGroupID				{ get; private set; }
}
}
