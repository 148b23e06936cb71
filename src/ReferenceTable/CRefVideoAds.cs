namespace ReferenceTable
{
/// <summary>
/// A rewarded video row with byte type, cost, OS and PU codes and int amount, item and count
/// values.
/// </summary>
public class CRefVideoAds : IReferenceTable
{
    public byte RewardVideoType { get; private set; }
    public byte RewardCostType { get; private set; }
    public int RewardAmount { get; private set; }
    public int RewardItemID { get; private set; }
    public int RewardCnt { get; private set; }
    public byte OSType { get; private set; }
	public byte PUType { get; private set; }
}
}
