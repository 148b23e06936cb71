/*
 * Links a group ID with a stage ID and a chest ID.
 */
namespace ReferenceTable
{
public class CRefTreasureChestVariationGroup : IReferenceTable
{
	public int GroupID				{ get; private set; }
	public int StageID				{ get; private set; }
	public int ChestID				{ get; private set; }
}
}
