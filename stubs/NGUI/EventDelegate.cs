// Stand-in for NGUI's EventDelegate (NGUI widget library, not available here): a call to a method
// (a delegate, or a method name on a behaviour) that widgets run on change.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    Callback mCachedCallback;

    public EventDelegate(Callback call)
    {
        mCachedCallback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    /// <summary>Calls the delegate, or the named parameterless method of the target.</summary>
    public bool Execute()
    {
        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }
        if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
        {
            MethodInfo method = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(mTarget, null);
                return true;
            }
        }
        return false;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null) del.Execute();
        }
    }
}
