/*
 * Byte-backed server state, closed or running; Count follows them.
 */
namespace BraveRix
{
    public enum eServerState : byte
    {
        Closed,
        Running,
        Count
    }
}
