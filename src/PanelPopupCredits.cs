/*
 * Credits popup that closes through Out when its one close button is clicked.
 */
using UnityEngine;

public class PanelPopupCredits : UIPopupPanel
{
    [SerializeField] private GameObject btnClose;

	void Awake ()
    {
        UIEventListener.Get(btnClose).onClick = OnClickBtn;
	}

    void OnClickBtn(GameObject obj)
    {
        if(obj == btnClose)
        {
            Out();
        }
    }
}
