/*
 * Per-level stat values for a group, each held as an int, plus a byte guideline pair.
 */
namespace ReferenceTable
{
public class CRefEquipStatLevelGroup : IReferenceTable
{
	public int GroupID					{ get; private set; }
	public int Level 					{ get; private set; }
	public byte GuideLineType 			{ get; private set; }
	/// <summary>
	/// The guideline type and value are bytes, limited to 0 to 255.
	/// </summary>
	public byte GuideLineValue			{ get; private set; }
	public int Power 					{ get; private set; }
	public int Sensitivity				{ get; private set; }
	public int Jump 					{ get; private set; }
	public int TopSpin					{ get; private set; }		
	public int DownSpin					{ get; private set; }
	public int Attack					{ get; private set; }
	public int Defense					{ get; private set; }
}
}
