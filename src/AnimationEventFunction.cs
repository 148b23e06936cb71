/*
 * Forwards an indexed call to the target object by sending it the method name stored at that index
 * in m_Functions.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationEventFunction : MonoBehaviour
{
    public GameObject m_Target;
    public List<string> m_Functions = new List<string>();

    public void DoEvent(int index)
    {
        // An index outside m_Functions throws from the List indexer. An empty name or a missing
        // target is ignored, and SendMessage tolerates a target without that method.
        if (string.IsNullOrEmpty(m_Functions[index]))
            return;

        if (m_Target != null)
        {
            m_Target.SendMessage(m_Functions[index], SendMessageOptions.DontRequireReceiver);
        }
    }
}
