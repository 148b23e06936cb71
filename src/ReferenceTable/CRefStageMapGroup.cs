/*
 * Links a map group ID to a map ID with an int probability.
 */
namespace ReferenceTable
{
public class CRefStageMapGroup : IReferenceTable
{
	public int GroupID 				{ get; private set; }
	public int MapID 				{ get; private set; }
	public int Probability 			{ get; private set; }
}
}
