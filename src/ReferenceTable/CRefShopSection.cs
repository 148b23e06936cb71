/*
 * A shop section row with a view order, byte type and on/off codes, a sales window and an active
 * stage ID.
 */
using System;

namespace ReferenceTable
{
public class CRefShopSection : IReferenceTable
{
	public int SectionID 				{ get; private set; }
	public int ViewOrder				{ get; private set; }
	public string SectionName			{ get; private set; }
	public byte SectionType				{ get; private set; }
	public string SectionTitleAssetID	{ get; private set; }
	/// <summary>
	/// A byte flag rather than a bool.
	/// </summary>
	public byte OnOff					{ get; private set; }
	public byte SalesType				{ get; private set; }
	/// <summary>
	/// The sales window is two DateTime values with no ordering check.
	/// </summary>
	public DateTime SalesStart			{ get; private set; }
	public DateTime SalesEnd			{ get; private set; }
	public int ActiveStageID			{ get; private set; }
}
}
