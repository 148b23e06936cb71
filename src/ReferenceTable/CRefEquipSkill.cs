/*
 * A skill row with three unlock-level and value pairs in fixed slots.
 */
namespace ReferenceTable
{
public class CRefEquipSkill : IReferenceTable
{
	public int ID					{ get; private set; }
	public string Name				{ get; private set; }
	public string Description		{ get; private set; }
	public byte SkillEffectType		{ get; private set; }
	public int SkillUnlockLevel1	{ get; private set; }
	public int SkillValue1			{ get; private set; }
	public int SkillUnlockLevel2	{ get; private set; }
	public int SkillValue2			{ get; private set; }
	public int SkillUnlockLevel3	{ get; private set; }
	public int SkillValue3			{ get; private set; }
	public string AssetID			{ get; private set; }
	/// <summary>
	/// A byte, not a bool, so readers compare it against a number.
	/// </summary>
	public byte IsPercent			{ get; private set; }
}
}
