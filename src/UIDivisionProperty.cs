/*
 * Holds league icon, name, arrow and reward widgets; SetInit does nothing.
 */
using UnityEngine;

public class UIDivisionProperty : MonoBehaviourObject
{
	public UISprite m_LeagueIcon;
	public UILabel m_LeagueName;
	public GameObject m_ArrowObj;
	public UILabel m_Reward;

	public void SetInit()
	{
	}
}
