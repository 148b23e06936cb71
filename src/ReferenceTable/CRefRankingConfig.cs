/*
 * Same Name/Value string shape as CRefCommonConfig, but a separate type.
 */
namespace ReferenceTable
{
public class CRefRankingConfig : IReferenceTable
{
	public string Name			{ get; private set; }
	public string Value			{ get; private set; }
}
}
