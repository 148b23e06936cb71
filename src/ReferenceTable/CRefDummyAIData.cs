/*
 * A row holding an integer ID, a name and a country code string.
 */
namespace ReferenceTable
{
public class CRefDummyAIData : IReferenceTable
{
	public int		ID			{ get; private set; }	
	public string	Name		{ get; private set; }
	public string	CountryCode	{ get; private set; }
}
}
