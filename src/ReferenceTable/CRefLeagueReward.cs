/*
 * Maps a span of ranks from RankStart to RankEnd onto an item type and key.
 */
namespace ReferenceTable
{
public class CRefLeagueReward : IReferenceTable
{
	public int ID			{ get; private set; }
	public int RankStart	{ get; private set; }
	public int RankEnd		{ get; private set; }
	public int ItemType		{ get; private set; }
	public int ItemKey		{ get; private set; }
}
}
