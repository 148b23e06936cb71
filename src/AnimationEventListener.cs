/*
 * Sends method names to a target object each time DoEvent runs. Either all non-empty names go at
 * once or, with m_isUseIndex, one name per call in list order, restarting from the first whenever
 * the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationEventListener : MonoBehaviour
{
	public bool m_isUseIndex = false;

	public GameObject m_Target;
	public List<string> m_Functions = new List<string>();
	
	private int index = 0;
	
	void OnEnable()
	{
		index = 0;
	}
	
	void DoEvent()
	{
		if (m_Target == null)
			return;
		
		if (!m_isUseIndex) 
		{
			for(int i=0; i<m_Functions.Count; ++i)
			{
				if(string.IsNullOrEmpty(m_Functions[i]))
					continue;
			
				m_Target.SendMessage(m_Functions[i], SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			if(index >= m_Functions.Count)
				return;
			
			// An empty entry ends the sequence: index is not advanced, so later calls keep
			// stopping here until OnEnable resets it.
			if(string.IsNullOrEmpty(m_Functions[index]))
				return;
			
			m_Target.SendMessage(m_Functions[index], SendMessageOptions.DontRequireReceiver);
			index++;
		}
		
	}
}
