/*
 * Stores each setting as an untyped Name/Value string pair.
 */
namespace ReferenceTable
{
public class CRefCommonConfig : IReferenceTable
{
	public string Name			{ get; private set; }
	public string Value			{ get; private set; }
}
}
