/*
 * Language picker built from I2 Localization. Each time it opens, it lists the languages as
 * UIObjectLanguage items and marks the current one; OnOut destroys the items, so the list is
 * rebuilt on the next opening. Clicking an item moves the highlight and sets
 * LocalizationManager.CurrentLanguage.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelPopupLanguage : UIPopupPanel
{
    [SerializeField] private GameObject btnClose;
    [SerializeField] private UIGrid grid;
    [SerializeField] private UIScrollView scrollview;
    [SerializeField] private Transform transItemRoot;
    [SerializeField] private GameObject objListItem;
    /// <summary>
    /// The item currently highlighted; OnCallbackClicked swaps it and OnOut clears it.
    /// </summary>
    private UIObjectLanguage m_activatedLanguage = null;

    void Awake()
    {
        UIEventListener.Get(btnClose).onClick = OnClickBtn;
    }
    /// <summary>
    /// RemoveAll predicate, where true drops the entry. Empty names are dropped, as is any name
    /// containing a letter of Unicode category OtherLetter, such as CJK ideographs or Hangul.
    /// </summary>
    private bool IsDescription(string data)
    {
        if(string.IsNullOrEmpty(data))
        {
            return true;
        }

        char[] unisign = data.ToCharArray();
        for(int i = 0, count = unisign.Length; i < count; ++i)
        {
            if(System.Char.GetUnicodeCategory(unisign[i]) == System.Globalization.UnicodeCategory.OtherLetter)
            {
                return true;
            }
        }

        return false;
    }

    override protected void OnIn(bool isFirstCall)
    {
        base.OnIn(isFirstCall);//무조건 호출한다.
        List<string> gameData = I2.Loc.LocalizationManager.GetAllLanguages(true);
        gameData.RemoveAll(IsDescription);

        // When the root holds more children than there are languages, that many children are
        // destroyed, starting from the last. Destroy is deferred to the end of the frame, so
        // childCount doesn't change inside this loop.
        if(transItemRoot.childCount > gameData.Count)
        {
            for(int i = 0, count = gameData.Count; i < count; ++i)
            {
                Transform child = transItemRoot.GetChild(transItemRoot.childCount - 1 - i);
                Destroy(child.gameObject);
            }
        }

        string currentLanguage = I2.Loc.LocalizationManager.CurrentLanguage;
        for(int i = 0, count = gameData.Count; i < count; ++i)
        {
            UIObjectLanguage OnLoadLanguage = null;
            // When this holds, a new item is instantiated from objListItem under the root;
            // otherwise the existing child at i is reused. If instantiation fails, that language
            // is skipped.
            if(transItemRoot.childCount >= i)
            {
                GameObject listItem = Utility.InstantiateGameObject(objListItem, transItemRoot, Vector3.zero);
                if(listItem == null)
                {
                    continue;
                }
                OnLoadLanguage = listItem.GetComponent<UIObjectLanguage>();
            }
            else
            {
                OnLoadLanguage = transItemRoot.GetChild(i).GetComponent<UIObjectLanguage>();
            }
            

            bool Activated = currentLanguage == gameData[i];
            // The label shows the translation of the term named after the language, and the raw
            // name is kept as the item's language key.
            OnLoadLanguage.Initialize(I2.Loc.LocalizationManager.GetTermTranslation(gameData[i]), gameData[i], Activated, OnCallbackClicked);
            if (Activated)
            {
                m_activatedLanguage = OnLoadLanguage;
            }
        }

        // Reposition lays out the new children, and ResetPosition scrolls the list back to its
        // start.
        grid.Reposition();
        scrollview.ResetPosition();
    }

    override protected void OnOut()
    {
        base.OnOut();//무조건 호출한다.

        m_activatedLanguage = null;
        for(int i = 0, count = transItemRoot.childCount; i < count; ++i)
        {
            Transform child = transItemRoot.GetChild(i);
            Destroy(child.gameObject);
        }
    }

    void OnClickBtn(GameObject obj)
    {
        if(obj == btnClose)
        {
            Out();
        }
    }

    /// <summary>
    /// Clicking the item that is already active does nothing. Otherwise the old item is deactivated
    /// before the new one is activated, and the language switch comes last.
    /// </summary>
    void OnCallbackClicked(UIObjectLanguage data)
    {
        if(m_activatedLanguage != data)
        {
            if(m_activatedLanguage != null)
            {
                m_activatedLanguage.Activate(false);
            }
            m_activatedLanguage = data;
            m_activatedLanguage.Activate(true);

            I2.Loc.LocalizationManager.CurrentLanguage = data.Language;
        }
    }
}
