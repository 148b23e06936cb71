/*
 * Scans an assembly to build two lookup tables for dispatch: protocol classes keyed by a packed
 * session-and-direction key, and handler methods keyed by handler class name and RmiID. Initialize
 * must run before either Find method can return anything, and both Find methods return null on a
 * miss.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GALNEVEX.NetworkCommon
{
	public class CProtocolMethodManager
	{
		private static CProtocolMethodManager m_cInstance = null;
		/// <summary>
		/// The outer key is the handler class's short Name, so same-named classes in different
		/// namespaces share one inner table.
		/// </summary>
		private Dictionary<string, Dictionary<Nettention.Proud.RmiID, MethodInfo>> m_DicProtocolMethodInfo = new Dictionary<string, Dictionary<Nettention.Proud.RmiID, MethodInfo>>();
		/// <summary>
		/// Keys come from _GenerateProtocolDirectionKey.
		/// </summary>
		private Dictionary<int, Type> m_DicProtocolClassType = new Dictionary<int, Type>();

		private CProtocolMethodManager()
		{

		}

		public static CProtocolMethodManager Instance
		{
			get
			{
				// Creates the single instance on first access and keeps it in m_cInstance.
				CProtocolMethodManager cInstance = m_cInstance;
				if (null == cInstance)
					cInstance = new CProtocolMethodManager();

				m_cInstance = cInstance;
				return cInstance;
			}
		}

		//////////////////////////////////////////////////////////////////////////

		public bool Initialize(Assembly cAssembly)
		{
			if (null == cAssembly)
				return false;

			List<Type> listProtocolClass = new List<Type>();
			List<Type> listProtocolMethodClass = new List<Type>();
			foreach (Type type in cAssembly.GetTypes())
			{
				if (false == type.IsClass)
					continue;

				// Interfaces are matched by simple name; a class implementing IProtocol is filed
				// as a protocol and not also checked for IProtocolMethod.
				if (null != type.GetInterface(typeof(IProtocol).Name))
				{
					listProtocolClass.Add(type);
					continue;
				}

				if (null != type.GetInterface(typeof(IProtocolMethod).Name))
				{
					listProtocolMethodClass.Add(type);
					continue;
				}
			}

			// Fails unless the assembly has at least one class of each kind.
			if (listProtocolClass.Count <= 0 || listProtocolMethodClass.Count <= 0)
				return false;

			foreach (Type type in listProtocolClass)
			{
				object[] Attribute = type.GetCustomAttributes(typeof(ProtocolDirectionAttribute), false);
				// Protocol classes without a ProtocolDirectionAttribute are left out of the table.
				if (Attribute.Length <= 0)
				{
					continue;
				}

				ProtocolDirectionAttribute DirectionAttribute = Attribute[0] as ProtocolDirectionAttribute;
				int Key = _GenerateProtocolDirectionKey(DirectionAttribute.SessionType, DirectionAttribute.OriginServerType, DirectionAttribute.DestinationServerType);
				// Add throws if two protocol classes produce the same key, and a second Initialize
				// call repeats every Add, so it must run only once.
				m_DicProtocolClassType.Add(Key, type);
			}

			foreach (Type cProtocolMethodClass in listProtocolMethodClass)
			{
				string ClassName = cProtocolMethodClass.Name;

				// Only non-public instance methods are scanned, so a public method carrying
				// ProtocolMethodAttribute is never registered.
				MethodInfo[] Methods = cProtocolMethodClass.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic);

				foreach (MethodInfo method in Methods)
				{
					object[] Attributes = method.GetCustomAttributes(typeof(ProtocolMethodAttribute), false);
					if (Attributes.Length <= 0)
						continue;

					ProtocolMethodAttribute pmAttribute = Attributes[0] as ProtocolMethodAttribute;

					Dictionary<Nettention.Proud.RmiID, MethodInfo> DicMethodInfo = null;
					if (false == m_DicProtocolMethodInfo.TryGetValue(ClassName, out DicMethodInfo))
						m_DicProtocolMethodInfo.Add(ClassName, DicMethodInfo = new Dictionary<Nettention.Proud.RmiID, MethodInfo>());

					// A repeated RmiID within one handler class throws here.
					DicMethodInfo.Add(pmAttribute.rmiID, method);
				}
			}

			// Succeeds only if some method was registered.
			if (m_DicProtocolMethodInfo.Count <= 0)
				return false;

			return true;
		}

		//////////////////////////////////////////////////////////////////////////

		public int _GenerateProtocolDirectionKey(ESessionType eSessionType, EServerType eOriginServerType, EServerType eDestinationServerType)
		{
			// Packs each value into its own byte: session 1, origin 2, destination 3 gives
			// 0x010203 = 66051. Each value is cast to byte first, so an enum value above 255 is
			// truncated and can collide with another key.
			return (((byte)eSessionType) << 16) + (((byte)eOriginServerType) << 8) + (byte)eDestinationServerType;
		}

		//////////////////////////////////////////////////////////////////////////

		public MethodInfo FindProtocolMethodInfo(string strProtocolMethodClassName, Nettention.Proud.RmiID rmiID)
		{
			MethodInfo Method = null;
			Dictionary<Nettention.Proud.RmiID, MethodInfo> DicProtocolMethodInfo = null;
			if (false == m_DicProtocolMethodInfo.TryGetValue(strProtocolMethodClassName, out DicProtocolMethodInfo))
				return null;

			DicProtocolMethodInfo.TryGetValue(rmiID, out Method);
			return Method;
		}


		public Type FindProtocolClassType(ESessionType eSessionType, EServerType eOriginServerType, EServerType eDestinationServerType)
		{
			Type ProtocolType = null;
			int Key = _GenerateProtocolDirectionKey(eSessionType, eOriginServerType, eDestinationServerType);
			m_DicProtocolClassType.TryGetValue(Key, out ProtocolType);
			return ProtocolType;
		}

	}
}
