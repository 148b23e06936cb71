/*
 * One selectable row in a language list. Initialize sets its label, language keyword and click
 * callback, and Activate switches the background color and check mark. A click passes the row
 * itself to the callback, so the owner can read Language and update the rows.
 */
using UnityEngine;

public class UIObjectLanguage : MonoBehaviour {

	[SerializeField] UILabel labelName;
	[SerializeField] GameObject objCheck;
	[SerializeField] UISprite sprBack;

	Color ACTIVATED_COLOR = new Color(5f / 255f, 58f / 255f, 161f / 255f);
	Color NORMAL_COLOR = new Color(50f / 255f, 50f / 255f, 50f / 255f);

	System.Action<UIObjectLanguage> m_callback;
	
	string m_keyword;

	public string Language
	{
		get { return m_keyword; }
	}

	void Awake ()
	{
		UIEventListener.Get (gameObject).onClick = OnClickButton;
	}
	
	public void Initialize (string name, string keyword, bool is_activated, System.Action<UIObjectLanguage> callback)
	{
		labelName.text = name;
		m_keyword = keyword;
		m_callback = callback;
		
		Activate (is_activated);
	}
	
	public void Activate (bool is_activated)
	{
		if (is_activated)
		{
			sprBack.color = ACTIVATED_COLOR;
			objCheck.SetActive (true);
		}
		else
		{
			sprBack.color = NORMAL_COLOR;
			objCheck.SetActive (false);
		}
	}

	void OnClickButton (GameObject obj)
	{
		// Only clicks on this row's own object are forwarded.
		if (obj == gameObject)
		{
			Utility.SafeInvoke (m_callback, this);
		}
	}
}
