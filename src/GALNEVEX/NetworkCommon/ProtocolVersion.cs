/*
 * Holds one fixed GUID that identifies the protocol version.
 */
using System;

namespace GALNEVEX.NetworkCommon
{
    public static class ProtocolVersion
    {
        public static readonly Guid Version = new Guid("{8109cdfc-510a-4057-ba72-c50e5237702e}");
    }
}
