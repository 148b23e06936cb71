/*
 * Base for game phases: PhaseManager calls Init at startup, then Enter and Leave around each
 * visit; Enter counts visits, IsEnter stays true during OnLeave, and IsBackButton defaults to
 * true.
 */
using UnityEngine;

public abstract class PhaseBase : MonoBehaviourObject
{
    bool     m_isEnter = false;
    int      m_phaseCount = 0;

    public void Init()
    {
        OnInit();
    }

    public void Enter()
    {
        m_isEnter = true;
        ++m_phaseCount;
        OnEnter();
    }

    public void Leave()
    {
        OnLeave();
        m_isEnter = false;
    }

    public virtual bool IsBackButton() { return true; }
    
    public bool IsEnter{
        get { return m_isEnter; }
    }

    public int PhaseCount {
        get { return m_phaseCount; }
    }

    protected abstract void OnInit();
    protected abstract void OnEnter();
    protected abstract void OnLeave();
}
