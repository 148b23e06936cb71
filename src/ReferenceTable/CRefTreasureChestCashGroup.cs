/*
 * Pairs a group ID with a cash amount and an int probability.
 */
namespace ReferenceTable
{
public class CRefTreasureChestCashGroup : IReferenceTable
{
	public int GroupID 				{ get; private set; }
	public int CashAmount			{ get; private set; }
	public int Probability			{ get; private set; }
}
}
