/*
 * Stage matching settings as min and max offset pairs, streak counts and an expert trophy.
 */
namespace ReferenceTable
{
public class CRefStageMatchingRule : IReferenceTable
{
	public int StageID					{ get; private set; }
	public int BaseOffset				{ get; private set; }
	/// <summary>
	/// Each min and max pair is two independent ints, with no check here that the min stays at or
	/// below the max.
	/// </summary>
	public int BaseMinOffset			{ get; private set; }
	public int BaseMaxOffset			{ get; private set; }
	public int WinningMinOffset			{ get; private set; }
	public int WinningMaxOffset			{ get; private set; }
	public int LosingMinOffset			{ get; private set; }
	public int LosingMaxOffset			{ get; private set; }
	public int LosingStreak				{ get; private set; }
	public int WinningStreak			{ get; private set; }
	public int ExpertTrophy				{ get; private set; }
	/// <summary>
	/// Byte flags, not bools.
	/// </summary>
	public byte IsDayFirstPlay			{ get; private set;	}
	public byte IsFirstPlay				{ get; private set; }
}
}
