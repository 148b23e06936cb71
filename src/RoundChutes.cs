/*
 * Hides every chute on Awake, and SetRoundChutes later turns on one chosen at random, drawing the
 * index from Utility.RandomRange when isNetwork is true and from UnityEngine.Random otherwise;
 * chutes picked by earlier calls stay active.
 */
using UnityEngine;
using System.Collections.Generic;

// 라운드 뿌뿌 제어
public class RoundChutes : MonoBehaviourObject 
{
	public List<GameObject> m_Chutes = new List<GameObject>();

	private void Awake()
	{
		for(int i = 0 ; i < m_Chutes.Count ; i++)
		{
			if(m_Chutes[i] == null)
				continue;

			m_Chutes[i].SetActive(false);
		}
	}

	public void SetRoundChutes(bool isNetwork)
	{
		if(m_Chutes.Count > 0)
		{
			int tSelectIndex = 0;
			if(isNetwork == false)
				tSelectIndex = Random.Range(0, m_Chutes.Count);
			else
				tSelectIndex = Utility.RandomRange(0, m_Chutes.Count);

			if(m_Chutes[tSelectIndex] != null)
			{
				m_Chutes[tSelectIndex].SetActive(true);
			}
		}
	}
}
