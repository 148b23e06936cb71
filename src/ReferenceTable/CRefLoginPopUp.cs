/*
 * A login popup row with text keys, image and link URLs, a date window, a minimum bundle version
 * and a byte OS code. The values are read-only outside the class.
 */
using System;

namespace ReferenceTable
{
public class CRefLoginPopUp : IReferenceTable
{
	public int OrderID					{ get; private set; }
	public int LoginPopUpType			{ get; private set; }
	public int ViewID					{ get; private set; }
	public string PopupNameKey			{ get; private set; }
	public string PopUpImageURL			{ get; private set; }
	public string PopupDescKey			{ get; private set; }
	public string PopupButtonKey		{ get; private set; }
	public string PopupLinkURL			{ get; private set; }
	/// <summary>
	/// The start and end dates are independent DateTime values; nothing here ensures the start
	/// comes before the end.
	/// </summary>
	public DateTime StartDate			{ get; private set; }
	public DateTime EndDate				{ get; private set; }	
	/// <summary>
	/// Kept as a string, not as a parsed version.
	/// </summary>
	public string LowestBundleVersion	{ get; private set; }
	public byte OSType					{ get; private set; }
}
}
