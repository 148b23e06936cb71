// Stand-in for UnityEngine.MonoBehaviour (Unity engine, not available here): the base of game scripts,
// with coroutines and delayed calls (Invoke), run by the frame loop in Engine.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Keeps coroutines and delayed calls in Engine's shared lists, found again by owner, so the
    /// Stop and Cancel calls filter those lists by this behaviour.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = Engine.Call(this, methodName, value, true);
            return result is IEnumerator routine ? Engine.StartCoroutine(this, routine, methodName) : null;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutines(this, c => c.m_routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.StopCoroutines(this, c => c == routine);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, c => c.m_methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, c => true);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Engine.s_invokes.RemoveAll(i => i.m_owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.s_invokes.RemoveAll(i => i.m_owner == this && i.m_method == methodName);
        }

        public bool IsInvoking()
        {
            return Engine.s_invokes.Exists(i => i.m_owner == this);
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.s_invokes.Exists(i => i.m_owner == this && i.m_method == methodName);
        }
    }
}
