/*
 * One int cash price per grade, with each grade in its own column.
 */
namespace ReferenceTable
{
public class CRefShopCurationPrice : IReferenceTable
{
	public int ID			    		{ get; private set; }
	public int NormalCashPrice			{ get; private set; }
	public int RareCashPrice			{ get; private set; }
	public int EpicCashPrice			{ get; private set; }
}
}
