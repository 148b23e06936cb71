/*
 * Each level's required experience and reward ID as ints.
 */
namespace ReferenceTable
{
public class CRefPlayerLevel : IReferenceTable
{
	public int Level		{ get; private set; }
	public int RequireExp	{ get; private set; }
	public int RewardID		{ get; private set; }
}
}
