/*
 * A read-only row that pairs an integer ID with an image string.
 */
namespace ReferenceTable
{
public class CRefAIProfileImageList : IReferenceTable
{
	public int ID						{ get; private set; }
	public string AiProfileImage		{ get; private set; }
}
}
