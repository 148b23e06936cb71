/*
 * An item box row with two effect values, a turn count, a stage string and a probability.
 */
namespace ReferenceTable
{
public class CRefItemBox : IReferenceTable
{
	public int				ID				{ get; private set; }
	public byte				ItemBoxType		{ get; private set; }
	public int 				EffectValue1	{ get; private set; }
	public int				EffectValue2	{ get; private set; }
	public int				EffectTurn		{ get; private set; }
	public string			StageInfo		{ get; private set; }
	/// <summary>
	/// A plain int; nothing here bounds it.
	/// </summary>
	public int				Probability		{ get; private set; }
}
}
