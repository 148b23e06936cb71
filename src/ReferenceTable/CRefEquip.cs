/*
 * An equipment row with raw byte grade and type codes and ints that refer to groups and skills.
 * Properties are read-only outside the class.
 */
namespace ReferenceTable
{
public class CRefEquip : IReferenceTable
{
	public int ID 					{ get; private set; }
	public string Name				{ get; private set; }
	public byte Grade			    { get; private set; }
	public byte EquipType			{ get; private set; }
	public int MaxLevel				{ get; private set; }
	public string DropLocation		{ get; private set; }
	public int LevelUpGroupID		{ get; private set; }
	public int StatLevelGroupID		{ get; private set; }
	/// <summary>
	/// Three fixed skill slots, so one row can name at most three skill IDs.
	/// </summary>
	public int Skill01ID			{ get; private set; }
	public int Skill02ID			{ get; private set; }
	public int Skill03ID			{ get; private set; }
	public string AssetID			{ get; private set; }
}
}
