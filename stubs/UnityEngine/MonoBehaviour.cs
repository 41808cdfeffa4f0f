// Stand-in for Unity's MonoBehaviour (coroutines, Invoke) and the yield instructions coroutines wait on.
using System;
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // life-cycle state kept by the engine
        internal bool m_Awoken, m_IsOn, m_Started;
        internal Action m_Update, m_FixedUpdate, m_LateUpdate;

        /// <summary>Runs the routine to its first yield at once; later steps run in the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        /// <summary>Starts the named IEnumerator method (any access) without arguments.</summary>
        public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, Engine.FindMethod(GetType(), methodName, 0)?.Invoke(this, null) as IEnumerator, methodName);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.m_Root == routine);
        /// <summary>As in Unity, stops only the coroutines started by that method name.</summary>
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.m_Method == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

        /// <summary>Calls the named method (any access) after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, 0f);
        public void CancelInvoke() => Engine.CancelInvokes(this, null);
    }

    public class YieldInstruction { }

    /// <summary>A running coroutine; yield it to wait until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_Method;
        internal readonly System.Collections.Generic.Stack<IEnumerator> m_Stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal Engine.WaitKind m_Wait;
        internal float m_Until;
        internal object m_WaitObject;
        internal int m_StepFrame;
        internal bool m_Done;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }
}
