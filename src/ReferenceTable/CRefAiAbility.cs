/*
 * A row of AI settings: search and power ranges, a stage string, and six ID-and-level pairs. Other
 * code can read the values but cannot assign them.
 */
namespace ReferenceTable
{
public class CRefAiAbility : IReferenceTable
{
	public int		AbilityID		{ get; private set; }
    public int 		AIType			{ get; private set; }
    public int		SearchRange		{ get; private set; }
	/// <summary>
	/// The minimum and maximum are independent ints; nothing here ensures the minimum does not
	/// exceed the maximum.
	/// </summary>
	public int		MinPowerRange	{ get; private set; }
	public int		MaxPowerRange	{ get; private set; }
	public string	UsingStageInfo	{ get; private set; }
	
	public int		BallID			{ get; private set; }
	/// <summary>
	/// Levels are bytes, so each is limited to 0 to 255, while IDs are ints.
	/// </summary>
	public byte		BallLevel		{ get; private set; }
	public int		DriverID		{ get; private set; }
	public byte		DriverLevel		{ get; private set; }
	public int		IronID			{ get; private set; }
	public byte		IronLevel		{ get; private set; }
	public int		WedgeID			{ get; private set; }
	public byte		WedgeLevel		{ get; private set; }
	public int		PutterID		{ get; private set; }
	public byte		PutterLevel		{ get; private set; }
	
	public int		GloveID			{get;private set;}
	public byte		GloveLevel		{get;private set;}
	public int		WinPercentage	{get;private set;}
}
}
