/*
 * A push entry with a message key, refresh settings, a push limit and a condition type and value.
 */
namespace ReferenceTable
{
public class CRefPushInfo : IReferenceTable
{
	public int			PushID					{ get; private set; }
	public string		PushName				{ get; private set; }
	public string		PushMsgKey				{ get; private set; }
	public byte			RefreshType				{ get; private set; }
	public int			RefreshInterval			{ get; private set; }
    public int 			LimitPushCnt			{ get; private set; }
    /// <summary>
    /// A byte flag, not a bool, like RefreshType.
    /// </summary>
    public byte			IsLocalPush				{ get; private set; }
	public int			PushConditionType		{ get; private set; }
	public int			PushConditionValue		{ get; private set; }
}
}
