/*
 * Pairs a group ID with a coin amount and an int probability.
 */
namespace ReferenceTable
{
public class CRefTreasureChestCoinGroup : IReferenceTable
{
	public int GroupID 				{ get; private set; }
	public int CoinAmount			{ get; private set; }
	public int Probability			{ get; private set; }
}
}
