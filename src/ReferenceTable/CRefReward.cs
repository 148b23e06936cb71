/*
 * A reward row with byte codes for reward, item, reset and OS types, plus int key, amount and
 * count values.
 */
namespace ReferenceTable
{
public class CRefReward : IReferenceTable
{
	public int ID 					{ get; private set; }
	public byte RewardType			{ get; private set; }
	public byte ItemType			{ get; private set; }
	public int ItemKey				{ get; private set; }
	public int ItemAmount			{ get; private set; }
	public int RewardCount			{ get; private set; }
	public byte ResetType			{ get; private set; }
	public byte OSType				{ get; private set; }
	public int PU					{ get; private set; }
}
}
