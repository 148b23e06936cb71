using System;
using UnityEngine;

#if Hive_GA
using Hive.CrashReport;
#endif

public class PanelPopupBallCompare : UIPopupPanel 
{
	public PanelPopupCommon panelPopupCommon { get { return PrefabManager.Instance.panelPopupCommon; } }

	[Serializable]
	public class UISkillInfo
	{
		public GameObject m_Object;
		public UITexture m_Icon;
		public UILabel m_Name;
	}
	public UITexture		m_BallTexure;
	public UILabel			m_BallName;

	public UISprite			m_CountGauge;
	public UILabel			m_CountLabel;
	public GameObject		m_SelectBtnObject;
	public GameObject		m_SelectedObject;
	public UISprite			m_AtkGauge;
	public UILabel			m_AtkLabel;
	public UISprite			m_DefGauge;
	public UILabel			m_Defabel;

	public UISkillInfo      m_UISkill01;
	public UISkillInfo		m_UISkill02;
	public UISkillInfo		m_UISkill03;

	public GameObject		m_CloseBtnObject;

	public UILabel			m_AddPackLabel;

	public GameObject[]		m_BuyBtn;

}
