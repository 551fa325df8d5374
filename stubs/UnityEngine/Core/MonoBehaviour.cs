// Stand-in for the Unity engine (UnityEngine): MonoBehaviour with coroutines and Invoke under the engine's
// semantics (first step runs at once; yields resume on later frames of the simulated clock). Not the vendor's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<(string method, float at, float repeat)> invokes = new List<(string, float, float)>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => ReferenceEquals(c.root, routine)).ToArray()) co.Stop();
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopAllCoroutines() { foreach (var co in coroutines.ToArray()) co.Stop(); }

        public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time, -1f));
        public void CancelInvoke() => invokes.Clear();

        internal void RunInvokes()
        {
            for (int i = 0; i < invokes.Count; i++)
            {
                var inv = invokes[i];
                if (inv.at > Time.time) continue;
                if (inv.repeat > 0f) invokes[i] = (inv.method, inv.at + inv.repeat, inv.repeat);
                else invokes.RemoveAt(i--);
                EngineHost.Invoke(this, inv.method);
                if (destroyed) return;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitingOn;
        int yieldFrame;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            methodName = routine.GetType().Name.Split('>')[0].TrimStart('<');
            stack.Push(routine);
        }

        internal void Stop() { done = true; stack.Clear(); owner.coroutines.Remove(this); }

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            switch (waitingOn)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= resumeAt;
                case WaitForSecondsRealtime _: return !endOfFrame && Time.realtimeSinceStartup >= resumeAt;
                case Coroutine c: return !endOfFrame && c.done;
                case CustomYieldInstruction y: return !endOfFrame && Time.frameCount > yieldFrame && !y.keepWaiting;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && Time.frameCount > yieldFrame;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { EngineHost.ReportException(e); Stop(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitingOn = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                else if (y is WaitForSecondsRealtime r) resumeAt = Time.realtimeSinceStartup + r.waitTime;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    /// <summary>
    /// This stub has no constructor taking the wait time, unlike Unity's
    /// WaitForSecondsRealtime(float), so waitTime must be set through the property or it stays 0.
    /// </summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float until = -1f;
        public override bool keepWaiting
        {
            get
            {
                // until is never reset, so an instance yielded a second time ends at once; Unity's
                // WaitForSecondsRealtime resets itself when it finishes and can be reused.
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                return Time.realtimeSinceStartup < until;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        internal bool done;
        public bool isDone => done;
        public float progress => progressValue;
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (done) value(this); else completedHandlers += value; }
            remove { completedHandlers -= value; }
        }
        Action<AsyncOperation> completedHandlers;
        internal void Complete()
        {
            progressValue = 1f;
            done = true;
            try { completedHandlers?.Invoke(this); } catch (Exception e) { EngineHost.ReportException(e); }
        }
    }
}
