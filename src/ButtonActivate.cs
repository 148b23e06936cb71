/*
 * Switches this object's own active state through the base class's SetActive and reports it
 * through activeSelf.
 */
using UnityEngine;

public class ButtonActivate : MonoBehaviourObject
{
    public void Activate()
    {
        SetActive(false);
    }

    public void Deactivate()
    {
        SetActive(true);
    }

    public bool IsActivate
    {
        get { return _gameObject.activeSelf; }
    }
}
