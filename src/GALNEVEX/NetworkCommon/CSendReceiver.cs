/*
 * Adapts protocol classes to ProudNet's proxy and stub base classes. Both constructors take a
 * class that implements IProtocol and carries ProtocolDirectionAttribute, map each of its public
 * constant RmiID fields to the field's name, and take their P2P flag from that attribute.
 * CProtocolSender turns an IPacket into a message and sends it on a reliable context chosen by the
 * packet's encryption type. CProtocolReceiver accepts only its registered ids and hands the
 * message, positioned after the RmiID, to an IMessageReceiver.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Nettention.Proud;


namespace GALNEVEX.NetworkCommon
{
	public class CProtocolSender : RmiProxy
	{
		/// <summary>
		/// Maps each RmiID to its constant's name, which RmiSend receives as the function name.
		/// </summary>
		private Dictionary<RmiID, string> m_DicRmiID = new Dictionary<RmiID, string>();

		/// <summary>
		/// Shared by every sender, and applied to the send context only for P2P protocols.
		/// </summary>
		public static float RelayThresholdRatio = 0.5f;

		//////////////////////////////////////////////////////////////////////////

		public CProtocolSender(Type TypeProtocol)
		{
			enableNotifySendByProxy = false;

			if (null == TypeProtocol.GetInterface(typeof(IProtocol).Name))
				throw new System.Exception(string.Format("Invalid Protocol class Type : {0}", TypeProtocol.Name));

			object[] Attribute = TypeProtocol.GetCustomAttributes(typeof(ProtocolDirectionAttribute), false);
			if (Attribute.Length <= 0)
				throw new System.Exception(string.Format("Not Exist ProtocolDirectionAttribute : {0}", TypeProtocol.Name));

			IsP2P = (Attribute[0] as ProtocolDirectionAttribute).IsP2PProtocol;

			FieldInfo[] Fields = TypeProtocol.GetFields(BindingFlags.Public | BindingFlags.Static);

			foreach (FieldInfo field in Fields)
			{
				// IsLiteral without IsInitOnly keeps only const fields, so static readonly fields
				// are skipped; two constants with the same value make Add throw.
				if (true == field.IsLiteral && false == field.IsInitOnly)
				{
					if (typeof(RmiID) == field.FieldType)
					{
						string RmiFunction = field.Name;
						RmiID rmiID = (RmiID)field.GetRawConstantValue();
						m_DicRmiID.Add(rmiID, RmiFunction);
					}
				}
			}

			// A protocol class with no RmiID constants is rejected.
			if( m_DicRmiID.Count <= 0 )
				throw new System.Exception(string.Format("Not Exist Protocol Fields : {0}", TypeProtocol.Name));
		}

		//////////////////////////////////////////////////////////////////////////

		public bool IsP2P
		{
			get;
			private set;
		}

		public override RmiID[] GetRmiIDList()
		{
			// Copies the registered ids in dictionary order.
			RmiID[] lstRmiID = new RmiID[m_DicRmiID.Keys.Count];
			int Count = 0;
			foreach( RmiID rmiID in m_DicRmiID.Keys )
			{
				lstRmiID[Count++] = rmiID;
			}
			return lstRmiID;
		}

		public bool SendMsg(List<HostID> listHostID, RmiID rmiID, IPacket cPacket = null )
		{
			try
			{
				// A null or empty target list sends nothing.
				if (null == listHostID || listHostID.Count <= 0)
					return false;

				// With a packet, the id written comes from its ProtocolPacketAttribute, while the
				// rmiID argument is still used below for the name lookup and for RmiSend; with no
				// packet, the message carries only rmiID.
				Message MessageData = (null == cPacket) ? null : cPacket.ToMessage();
				if (null == MessageData)
				{
					MessageData = new Message();
					MessageData.Write(rmiID);
				}

				RmiContext Context = RmiContext.ReliableSend;
				if (null != cPacket)
				{
					// Fast maps to FastEncryptedReliableSend and Normal to SecureReliableSend;
					// None and any other value keep ReliableSend.
					switch (cPacket.GetEncryptType())
					{
						case EPacketEncryptType.Fast:
							Context = RmiContext.FastEncryptedReliableSend;
							break;
						case EPacketEncryptType.Normal:
							Context = RmiContext.SecureReliableSend;
							break;
					}
				}

				if (IsP2P)
					Context.forceRelayThresholdRatio = RelayThresholdRatio;

				string szRmiFunctionName = string.Empty;
				// Ids not declared on this sender's protocol class are not sent.
				if (false == m_DicRmiID.TryGetValue(rmiID, out szRmiFunctionName))
					return false;

				return RmiSend(listHostID.ToArray(), Context, MessageData, szRmiFunctionName, rmiID);
			}
			catch (System.Exception)
			{
			}
			// Any exception during serialization or sending is caught and reported only as false.
			return false;
		}

		public bool IsContain(RmiID rmiID)
		{
			return m_DicRmiID.ContainsKey(rmiID);
		}
	}

	//////////////////////////////////////////////////////////////////////////

	public class CProtocolReceiver : RmiStub
	{
		/// <summary>
		/// Receives every message whose id passes the check in ProcessReceivedMessage.
		/// </summary>
		private IMessageReceiver m_cMessageReceiver = null;
		private Dictionary<RmiID, string> m_DicRmiID = new Dictionary<RmiID, string>();

		//////////////////////////////////////////////////////////////////////////

		public CProtocolReceiver(Type TypeProtocol, IMessageReceiver cMessageReceiver)
		{
			enableNotifyCallFromStub = false;
			enableStubProfiling = false;

			if (null == cMessageReceiver)
				throw new System.ArgumentNullException("cMessageReceiver is null");

			m_cMessageReceiver = cMessageReceiver;

			if (null == TypeProtocol.GetInterface(typeof(IProtocol).Name))
				throw new System.Exception(string.Format("Invalid PRotocol class Type : {0}", TypeProtocol.Name));

			object[] Attribute = TypeProtocol.GetCustomAttributes(typeof(ProtocolDirectionAttribute), false);
			if (Attribute.Length <= 0)
				throw new System.Exception(string.Format("Not Exist ProtocolDirectionAttribute : {0}", TypeProtocol.Name));

			IsP2P = (Attribute[0] as ProtocolDirectionAttribute).IsP2PProtocol;

			FieldInfo[] Fields = TypeProtocol.GetFields(BindingFlags.Public | BindingFlags.Static);

			foreach (FieldInfo field in Fields)
			{
				if (true == field.IsLiteral && false == field.IsInitOnly)
				{
					if (typeof(RmiID) == field.FieldType)
					{
						m_DicRmiID.Add((RmiID)field.GetRawConstantValue(), field.Name);
					}
				}
			}

			if( m_DicRmiID.Count <= 0 )
				throw new System.Exception(string.Format("Not Exist Protocol Fields : {0}", TypeProtocol.Name));
		}

		//////////////////////////////////////////////////////////////////////////

		public bool IsP2P
		{
			get;
			private set;
		}

		public override RmiID[] GetRmiIDList
		{
			get
			{
				RmiID[] lstRmiID = new RmiID[m_DicRmiID.Keys.Count];
				int Count = 0;
				foreach (RmiID rmiID in m_DicRmiID.Keys)
				{
					lstRmiID[Count++] = rmiID;
				}
				return lstRmiID;
			}
		}

		//////////////////////////////////////////////////////////////////////////

		public override bool ProcessReceivedMessage(Nettention.Proud.ReceivedMessage pa, object hostTag)
		{
			HostID SourceHostID = pa.remoteHostID;
			// A message from HostID_None only triggers the base class's warning and is still
			// processed.
			if (SourceHostID == HostID.HostID_None)
				ShowUnknownHostIDWarning(SourceHostID);

			Nettention.Proud.Message Message = pa.ReadOnlyMessage;

			// The starting offset is kept so a rejected message can be rewound and left as it
			// arrived.
			int nOffset = Message.ReadOffset;

			// RMI ID 
			RmiID rmiID = RmiID.None;
			if (false == Message.Read(out rmiID))
			{
				// Defective message.
				Message.ReadOffset = nOffset;
				return false;
			}

			// Ids not registered for this protocol return false with the offset restored.
			if (false == m_DicRmiID.ContainsKey(rmiID))
			{
				Message.ReadOffset = nOffset;
				return false;
			}

			// The message goes on with its read offset just past the RmiID, where
			// CPacket.FromMessage expects to start.
			m_cMessageReceiver.ReceivedMessage(SourceHostID, rmiID, Message);

			return true;
		}

		//////////////////////////////////////////////////////////////////////////

		public bool IsContain(RmiID rmiID)
		{
			return m_DicRmiID.ContainsKey(rmiID);
		}
	}

	//////////////////////////////////////////////////////////////////////////
}
