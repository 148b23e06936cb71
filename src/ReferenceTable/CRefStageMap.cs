/*
 * A map row with stroke limits, a gem cap, asset and icon IDs, wind and camera settings, a scene,
 * preset info and per-platform version bounds.
 */
namespace ReferenceTable
{
public class CRefStageMap : IReferenceTable
{
	public int ID					{ get; private set; }
	public string Name				{ get; private set; }
	/// <summary>
	/// Par and maximum stroke counts are separate ints; nothing here orders them.
	/// </summary>
	public int ParStrokeCnt			{ get; private set; }
	public int MaxStrokeCnt			{ get; private set; }
	public int MaxGemScore			{ get; private set; }
	public string MapAssetID		{ get; private set; }
	public string IntroIconID		{ get; private set; }
	public string MatchingIconID	{ get; private set; }
	public int WindMaxPower			{ get; private set; }
	/// <summary>
	/// The camera and zoom values are all ints; nothing here bounds StartZoom between ZoomInMax and
	/// ZoomOutMax.
	/// </summary>
	public int CameraRotX			{ get; private set; }
	public int CameraDistance		{ get; private set; }
	public int ZoomOutMax			{ get; private set; }
	public int ZoomInMax			{ get; private set; }
	public int StartZoom			{ get; private set; }
	public int Scene				{ get; private set; }
	public string PresetInfo		{ get; private set; }
	public byte WindType			{ get; private set; }
	public byte SkyBoxAni			{ get; private set; }
	/// <summary>
	/// Version bounds are kept as strings, not as parsed versions.
	/// </summary>
	public string VersionMinimumiOS		{ get; private set; }
	public string VersionMaximumiOS		{ get; private set; }
	public string VersionMinimumAOS		{ get; private set; }
	public string VersionMaximumAOS		{ get; private set; }
}
}
