/*
 * Sets up the loading popup. Outside the in-game tutorial it shows the popup with a random
 * localized tip; during the tutorial it shows the logo instead.
 */
using I2.Loc;
using UnityEngine;

public class PanelLoadingTip : UIPopupPanel 
{
    public UILabel m_LabelTipInfo;
    public GameObject m_objPopup;
    public GameObject m_objLogo;

    protected override void OnIn(bool isFirstCall)
    { 
        bool isTutorial = MiniGolfAccountManager.Instance.IsTutorialIngame;

        if(false == isTutorial && m_LabelTipInfo != null)
        {
            string text = string.Empty;
            int tipCount = DataManager.Instance.GetCommonConfig<int>("LoadingTipCount");
            // Tip numbers run from 1 to LoadingTipCount, and numbers below 10 get a leading zero,
            // so 7 reads LoadingTip_07 and 12 reads LoadingTip_12.
            int randTip = Random.Range(1,tipCount+1);
            if(randTip<10)
            {
                text = "LoadingTip_0";
            }
            else
            {
                text = "LoadingTip_";
            }
            m_LabelTipInfo.text = LocalizationManager.GetTermTranslation(string.Format("{0}{1}",text,randTip));
        }

        if(m_objPopup != null)
        {
            m_objPopup.SetActive(!isTutorial);
        }

        if(m_objLogo != null)
        {
            m_objLogo.SetActive(isTutorial);
        }
    }
}
