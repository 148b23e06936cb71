/*
 * Records an emoticon's type and an ID parsed from its GameObject name, adding 100 for text
 * emoticons; an unparsable name gives ID 0.
 */
using UnityEngine;

public class EmoticonClick : MonoBehaviour
{
	public UISprite m_Icon;
	public UILabel m_Label;
	public CommonDefine.EmoticonTypes m_EmoticonType;
	private byte m_ID;
	public byte ID
	{
		get{ return m_ID;}
	}

	public void SetEmoticonID(CommonDefine.EmoticonTypes type)
	{
		m_EmoticonType = type;
		if (byte.TryParse (name, out m_ID))
		{
			if (type == CommonDefine.EmoticonTypes.Text)
				m_ID += 100;
		}
	}
}
