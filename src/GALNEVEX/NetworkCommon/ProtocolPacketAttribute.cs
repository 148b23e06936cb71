/*
 * Tags a packet class with the RmiID that CPacket.ToMessage writes first and the encryption type
 * that SendMsg uses to choose the send context.
 */
using System;

namespace GALNEVEX.NetworkCommon
{
	//////////////////////////////////////////////////////////////////////////

	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class ProtocolPacketAttribute : Attribute
	{
		public ProtocolPacketAttribute(Nettention.Proud.RmiID eRmiID, EPacketEncryptType eEncryptType = EPacketEncryptType.None)
		{
			this.rmiID = eRmiID;
			EncryptType = eEncryptType;
		}
		public Nettention.Proud.RmiID rmiID { get; private set; }

		public EPacketEncryptType EncryptType
		{
			get;
			private set;
		}
	}

	//////////////////////////////////////////////////////////////////////////
}
