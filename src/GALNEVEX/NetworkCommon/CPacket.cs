/*
 * Converts packet objects to and from ProudNet messages by reflecting over their public instance
 * fields. ToMessage writes the RmiID from the class's ProtocolPacketAttribute and then walks the
 * fields recursively through _WriteToMessage, with _GetDataType choosing how each value is
 * encoded. FromMessage walks the same fields in the same order through _ReadFromMessage, which
 * rebuilds values from the declared field types. No type tags or field names go on the wire, so
 * both ends must have identical field lists in identical order, and collections carry only an int
 * count before their elements.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Nettention.Proud;
using System.Collections;

namespace GALNEVEX.NetworkCommon
{
	//////////////////////////////////////////////////////////////////////////

	public abstract class CPacket : IPacket
	{
		/// <summary>
		/// Encoding categories returned by _GetDataType; None marks a type that is neither written
		/// nor read, and _GetDataType never returns Max.
		/// </summary>
		public enum EDataType
		{
			None = 0,
			Value,
			Enum,
			Class,
			String,
			List,
			Dictionary,
			Max
		}

		//////////////////////////////////////////////////////////////////////////

		protected CPacket()
		{
		}

		//////////////////////////////////////////////////////////////////////////

		public Nettention.Proud.RmiID GetRmiID()
		{
			// Inherit is false, so a subclass without its own ProtocolPacketAttribute reports
			// RmiID 0 even if a base class is tagged.
			object[] Attributes = GetType().GetCustomAttributes(typeof(ProtocolPacketAttribute), false);
			return (Attributes.Length > 0) ? ((ProtocolPacketAttribute)Attributes[0]).rmiID : 0;
		}

		public EPacketEncryptType GetEncryptType()
		{
			// Same lookup as GetRmiID; an untagged packet reports None, which SendMsg leaves on
			// the plain ReliableSend context.
			object[] Attributes = GetType().GetCustomAttributes(typeof(ProtocolPacketAttribute), false);
			return (Attributes.Length > 0) ? ((ProtocolPacketAttribute)Attributes[0]).EncryptType : EPacketEncryptType.None;
		}

		//////////////////////////////////////////////////////////////////////////

		public Nettention.Proud.Message ToMessage()
		{
			Nettention.Proud.Message MsgData = new Nettention.Proud.Message();
			// The RmiID goes first so the receiving stub can read it and dispatch before any field
			// data is touched.
			MsgData.Write(GetRmiID());
			// Starting from this object hits the Class case, so every public instance field of the
			// subclass is written in turn.
			_WriteToMessage(this, ref MsgData);
			return MsgData;
		}

		//////////////////////////////////////////////////////////////////////////

		private void _WriteToMessage(Object objData, ref Nettention.Proud.Message cMsg)
		{
			// GetType is called on every value, so a null field throws NullReferenceException
			// here; values classed as None, such as other generic classes, are skipped with
			// nothing written.
			EDataType NewDataType = _GetDataType(objData.GetType());
			if (EDataType.None == NewDataType)
				return;

			switch (NewDataType)
			{
				case EDataType.Enum:
					// Enums always go out as a 32-bit int whatever their underlying type: the
					// value is widened to long and then truncated, so a long-backed value of
					// 0x1_0000_0001 is sent as 1.
					int EnumValue = unchecked((int)Convert.ToInt64(objData));
					cMsg.Write(EnumValue);
					break;
				case EDataType.Value:
					// Primitive structs go to _Write; any other struct, such as DateTime or
					// decimal, reaches its default branch and throws.
					_Write(cMsg, objData);
					break;
				case EDataType.String:
					cMsg.Write(objData as string);
					break;
				case EDataType.Class:
					// A nested class is written inline with no length or presence marker, field by
					// field in reflection order, recursing for each value.
					FieldInfo[] PropertyInfos = objData.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
					foreach (FieldInfo propertyInfo in PropertyInfos)
					{
						if (true == propertyInfo.IsStatic)
							continue;

						object v = propertyInfo.GetValue(objData);
						_WriteToMessage(v, ref cMsg);
					}
					break;
				case EDataType.Dictionary:
					{
						IDictionary Data = objData as IDictionary;
						// The count is boxed as an int, so it is written as Int32 through _Write
						// and matches the int read back by _ReadFromMessage.
						_WriteToMessage(Data.Count, ref cMsg);

						foreach (object key in Data)
						{
							// Enumerating an IDictionary yields DictionaryEntry values, whose Key
							// and Value properties are fetched by reflection; each key is written
							// immediately followed by its value.
							object Key = key.GetType().GetProperty("Key").GetValue(key, null);
							object Value = key.GetType().GetProperty("Value").GetValue(key, null);
							_WriteToMessage(Key, ref cMsg);
							_WriteToMessage(Value, ref cMsg);
						}
						break;
					}
				case EDataType.List:
					{
						IList Data = objData as IList;
						// Each element is encoded by its own runtime type after the count.
						_WriteToMessage(Data.Count, ref cMsg);

						foreach (object value in Data)
						{
							_WriteToMessage(value, ref cMsg);
						}
					}
					break;
			}
		}

		//////////////////////////////////////////////////////////////////////////

		private void _Write(Nettention.Proud.Message cMsg, Object ObjData)
		{
			if (null == cMsg)
				throw new System.Exception("[_Write] cMsg is null");

			if (null == ObjData)
				throw new System.Exception("[_Write] ObjData is null");

			// Dispatches on the short type name over eleven primitive types, so each cast unboxes
			// to the exact boxed type; char, decimal and other structs fall to the default and
			// throw.
			switch (ObjData.GetType().Name)
			{
				case "Int64":
					{
						long iValue = (long)ObjData;
						cMsg.Write(iValue);
						break;
					}
				case "UInt64":
					{
						ulong uiValue = (ulong)ObjData;
						cMsg.Write(uiValue);
						break;
					}
				case "Int32":
					{
						int iValue = (int)ObjData;
						cMsg.Write(iValue);
						break;
					}
				case "UInt32":
					{
						uint uiValue = (uint)ObjData;
						cMsg.Write(uiValue);
						break;
					}
				case "Int16":
					{
						short iValue = (short)ObjData;
						cMsg.Write(iValue);
						break;
					}
				case "UInt16":
					{
						ushort uiValue = (ushort)ObjData;
						cMsg.Write(uiValue);
						break;
					}
				case "Byte":
					{
						byte uiValue = (byte)ObjData;
						cMsg.Write(uiValue);
						break;
					}
				case "SByte":
					{
						sbyte uiValue = (sbyte)ObjData;
						cMsg.Write(uiValue);
						break;
					}
				case "Single":
					{
						float uiValue = (float)ObjData;
						cMsg.Write(uiValue);
						break;
					}
				case "Double":
					{
						double uiValue = (double)ObjData;
						cMsg.Write(uiValue);
						break;
					}
				case "Boolean":
					{
						bool uiValue = (bool)ObjData;
						cMsg.Write(uiValue);
						break;
					}
				default:
					throw new System.Exception(string.Format("Invalid ValueType : {0}", ObjData.GetType().Name));
			}
		}

		//////////////////////////////////////////////////////////////////////////

		public void FromMessage(Nettention.Proud.Message cMsg)
		{
			// A null message leaves the packet unchanged.
			if (null == cMsg)
				return;

			// No RmiID is read here, so the read offset must already sit past it, which is where
			// ProcessReceivedMessage leaves it after its own read.
			FieldInfo[] PropertyInfos = GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
			foreach (FieldInfo propertyInfo in PropertyInfos)
			{
				if (true == propertyInfo.IsStatic)
					continue;

				// Each field is replaced by a newly built value, so objects and collections
				// created by the field initializers are discarded.
				Object objRead = _ReadFromMessage(cMsg, propertyInfo.FieldType);
				propertyInfo.SetValue(this, objRead);
				// Checked only between top-level fields: if the message ends after field B of
				// fields A, B, C, then C keeps its initializer value.
				if (cMsg.ReadOffset == cMsg.Length)
					break;
			}
		}

		//////////////////////////////////////////////////////////////////////////

		private object _ReadFromMessage(Nettention.Proud.Message cMsg, System.Type type)
		{
			// Classification here uses the declared field type, while the writer used each value's
			// runtime type.
			EDataType DataType = _GetDataType(type);
			if (EDataType.None == DataType)
				return null;

			switch (DataType)
			{
				case EDataType.Enum:
					int EnumValue = 0;
					cMsg.Read(out EnumValue);
					// Enum.ToObject accepts any int, so values that match no defined member still
					// decode.
					return System.Enum.ToObject(type, EnumValue);
				case EDataType.Value:
					return _Read(cMsg, type);
				case EDataType.String:
					string szBuffer = string.Empty;
					cMsg.Read(out szBuffer);
					return szBuffer;
				case EDataType.Class:
					{
						// Needs a public parameterless constructor; nested fields are all read
						// without the end-of-message check FromMessage makes.
						object objReadData = (object)System.Activator.CreateInstance(type);

						FieldInfo[] PropertyInfos = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
						foreach (FieldInfo propertyInfo in PropertyInfos)
						{
							if (true == propertyInfo.IsStatic)
								continue;

							object objRead = _ReadFromMessage(cMsg, propertyInfo.FieldType);
							propertyInfo.SetValue(objReadData, objRead);
						}
						return objReadData;
					}
				case EDataType.Dictionary:
					{
						IDictionary objReadData = System.Activator.CreateInstance(type) as IDictionary;

						int Count = 0;
						cMsg.Read(out Count);
						// A negative count or one above the unread byte count throws before any
						// element is built.
						_CheckElementCount(cMsg, Count);

						// GenericTypes[0] is the key type and [1] the value type, since this case
						// is chosen only for Dictionary<,>.
						Type[] GenericTypes = type.GetGenericArguments();

						for (int i = 0; i < Count; ++i)
						{
							object Key = _ReadFromMessage(cMsg, GenericTypes[0]);
							object Value = _ReadFromMessage(cMsg, GenericTypes[1]);
							// Add throws on a repeated key, so incoming data with duplicate keys
							// fails to decode.
							objReadData.Add(Key, Value);
						}
						return objReadData;
					}
				case EDataType.List:
					{
						IList objReadData = System.Activator.CreateInstance(type) as IList;

						int Count = 0;
						cMsg.Read(out Count);
						_CheckElementCount(cMsg, Count);

						Type[] GenericTypes = type.GetGenericArguments();

						for( int i=0; i<Count; ++i )
						{
							object v = _ReadFromMessage(cMsg, GenericTypes[0]);
							objReadData.Add(v);
						}
						return objReadData;
					}
			}
			return null;
		}

		//////////////////////////////////////////////////////////////////////////

		private void _CheckElementCount(Nettention.Proud.Message cMsg, int Count)
		{
			// With Length 100 and ReadOffset 90, a count of 10 passes and 11 throws; the bound is
			// in bytes, not in element sizes.
			if (Count < 0 || Count > cMsg.Length - cMsg.ReadOffset)
				throw new System.Exception(string.Format("Invalid ElementCount : {0}", Count));
		}

		//////////////////////////////////////////////////////////////////////////

		private EDataType _GetDataType(Type type)
		{
			// Structs are tested first, so every enum is Enum and every other struct is Value;
			// among classes, string is tested before the generic checks.
			if (type.IsValueType)
			{
				if (type.IsEnum)
					return EDataType.Enum;

				return EDataType.Value;
			}

			if (type.IsClass)
			{
				if (typeof(string) == type)
					return EDataType.String;

				// Only constructed List<> and Dictionary<,> count as collections; any other
				// generic class is None.
				if (type.IsGenericType)
				{
					if (typeof(System.Collections.Generic.List<>) == type.GetGenericTypeDefinition())
						return EDataType.List;

					if (typeof(System.Collections.Generic.Dictionary<,>) == type.GetGenericTypeDefinition())
						return EDataType.Dictionary;

					return EDataType.None;
				}

				return EDataType.Class;
			}

			// Interfaces and any other type that is neither class nor struct end here as None.
			return EDataType.None;
		}

		//////////////////////////////////////////////////////////////////////////

		private object _Read(Nettention.Proud.Message cMsg, Type type)
		{
			// Unlike _Write, a null message returns null instead of throwing.
			if (null == cMsg)
				return null;

			// Mirrors _Write case for case, so each type is read back at the width it was written
			// with.
			switch (type.Name)
			{
				case "Int64":
					{
						long iValue = 0;
						cMsg.Read(out iValue);
						return iValue;
					}
				case "UInt64":
					{
						ulong uiValue = 0;
						cMsg.Read(out uiValue);
						return uiValue;
					}
				case "Int32":
					{
						int iValue = 0;
						cMsg.Read(out iValue);
						return iValue;
					}
				case "UInt32":
					{
						uint uiValue = 0;
						cMsg.Read(out uiValue);
						return uiValue;
					}
				case "Int16":
					{
						short iValue = 0;
						cMsg.Read(out iValue);
						return iValue;
					}
				case "UInt16":
					{
						ushort uiValue = 0;
						cMsg.Read(out uiValue);
						return uiValue;
					}
				case "Byte":
					{
						byte uiValue = 0;
						cMsg.Read(out uiValue);
						return uiValue;
					}
				case "SByte":
					{
						sbyte uiValue = 0;
						cMsg.Read(out uiValue);
						return uiValue;
					}
				case "Single":
					{
						float uiValue = 0;
						cMsg.Read(out uiValue);
						return uiValue;
					}
				case "Double":
					{
						double uiValue = 0;
						cMsg.Read(out uiValue);
						return uiValue;
					}
				case "Boolean":
					{
						bool uiValue = false;
						cMsg.Read(out uiValue);
						return uiValue;
					}
				default:
					throw new System.Exception(string.Format("Invalid ValueType : {0}", type.Name));
			}
		}

		//////////////////////////////////////////////////////////////////////////

	}
}
