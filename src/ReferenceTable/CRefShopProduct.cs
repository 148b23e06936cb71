/*
 * A shop product row combining a section, a sales window, OS and tag codes, price and item data,
 * and a minimum and maximum bundle version for each store. Its properties are read-only outside
 * the class.
 */
using System;

namespace ReferenceTable
{
public class CRefShopProduct : IReferenceTable
{
	public int ID 						{ get; private set; }
	public int SectionID 				{ get; private set; }
	public byte SalesType				{ get; private set; }
	/// <summary>
	/// SalesStart and SalesEnd are separate DateTime values with no ordering check here.
	/// </summary>
	public DateTime SalesStart			{ get; private set; }
	public DateTime SalesEnd			{ get; private set; }
	public byte TagType 				{ get; private set; }
	public byte OSType					{ get; private set; }
	/// <summary>
	/// A byte rather than a bool, like SalesType, TagType and OSType.
	/// </summary>
	public byte Repurchaseable			{ get; private set; }
	public int ViewOrder				{ get; private set; }
	public int IAP 						{ get; private set; }
	public string ProductID				{ get; private set; }
	public int PriceCash				{ get; private set; }
	public byte ItemType				{ get; private set; }
	public string ItemName				{ get; private set; }
	public int ItemKey					{ get; private set; }
	public int ItemAmount				{ get; private set; }
	/// <summary>
	/// The discount rate is a string, so any arithmetic needs parsing first.
	/// </summary>
	public string DiscountRate			{ get; private set; }
	public string AssetID				{ get; private set; }
	/// <summary>
	/// The four bundle version bounds are strings, one minimum and one maximum per platform.
	/// </summary>
	public string BundleVersionMiniOS	{ get; private set; }
	public string BundleVersionMaxiOS	{ get; private set; }
	public string BundleVersionMinGoogle{ get; private set; }
	public string BundleVersionMaxGoogle{ get; private set; }
	public string ImageURL				{ get; private set; }
}
}
