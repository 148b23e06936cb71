/*
 * Keeps a static reference to a subclass component, set in Awake and read through BaseInstance.
 */
using UnityEngine;

public abstract class GameSystemBase : MonoBehaviour
{
    #region member variables

    protected static GameSystemBase m_instance = null;

    #endregion // member variables



    #region properties

    public static GameSystemBase BaseInstance
    { 
        get
        {
            return m_instance;
        }
    }

    #endregion // properties



    #region Unity runtime

    void Awake()
    {
        // Each Awake overwrites the reference, so with several such components only the last one
        // to wake is kept.
        m_instance = this;
    }
    #endregion // Unity runtime
}
