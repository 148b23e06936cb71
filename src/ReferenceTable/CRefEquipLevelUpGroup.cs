/*
 * Gives card and cost amounts for a GroupID and Level; CostType is a raw byte.
 */
namespace ReferenceTable
{
public class CRefEquipLevelUpGroup : IReferenceTable
{
	public int GroupID 				{ get; private set; }
	public int Level 				{ get; private set; }
	public int NeedCardAmount		{ get; private set; }
	public byte CostType 			{ get; private set; }
	public int CostAmount			{ get; private set; }
}
}
