// Stand-in for UnityEngine.MonoBehaviour: script base with coroutines, Invoke and CancelInvoke.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.IsLive)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
                routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Engine.coroutines)
                if (co.owner == this)
                    co.done = true;
        }

        /// <summary>Calls the (private or public) method named methodName after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time)
        {
            var method = Lifecycle.Find(GetType(), methodName, 0);
            if (method == null)
            {
                Debug.LogWarning("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Engine.invokes.Add(new Engine.Invocation { at = Time.timeAsDouble + time, owner = this, methodName = methodName, action = () => Lifecycle.Call(this, method) });
        }

        /// <summary>Cancels the pending Invoke calls of methodName on this script.</summary>
        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(inv => inv.owner == this && inv.methodName == methodName);
        }
    }
}
