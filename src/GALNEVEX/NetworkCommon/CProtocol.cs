/*
 * Declares the attributes that tag handler methods with the RmiID they serve and protocol classes
 * with the server types at each end.
 */
using System;
using Nettention.Proud;

namespace GALNEVEX.NetworkCommon
{
	//////////////////////////////////////////////////////////////////////////

	[System.AttributeUsage(System.AttributeTargets.Method)]
	public class ProtocolMethodAttribute : Attribute, IProtocolMethodAttribute
	{
		public ProtocolMethodAttribute(Nettention.Proud.RmiID eRmiID)
		{
			this.rmiID = eRmiID;
		}
		public Nettention.Proud.RmiID rmiID { get; private set; }
	}

	//////////////////////////////////////////////////////////////////////////

	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class ProtocolDirectionAttribute : Attribute
	{
		public ProtocolDirectionAttribute(EServerType eOriginServerType, EServerType eDestinationServerType)
		{
			OriginServerType = eOriginServerType;
			DestinationServerType = eDestinationServerType;

			// Either end set to EServerType.None makes a Client session; otherwise the session is
			// P2P.
			SessionType = (EServerType.None == OriginServerType || EServerType.None == DestinationServerType) ? ESessionType.Client : ESessionType.P2P;
		}

		public ESessionType SessionType { get; private set; }
		public EServerType OriginServerType { get; private set; }
		public EServerType DestinationServerType { get; private set; }

		public bool IsP2PProtocol
		{
			// Compares only the two server types, apart from SessionType: with both ends None,
			// SessionType is Client and this still returns true.
			get { return OriginServerType == DestinationServerType; }
		}
	}

	//////////////////////////////////////////////////////////////////////////

}
