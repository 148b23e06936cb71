namespace ReferenceTable
{
/// <summary>
/// Marker of a table row class (CRef*), whose rows CReferenceManager fills from the table text.
/// </summary>
public interface IReferenceTable
{
}
}
