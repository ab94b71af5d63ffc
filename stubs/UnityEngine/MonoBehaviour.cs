// Stand-in for Unity's Behaviour and MonoBehaviour: enabled state, coroutines and Invoke, run by the Engine's frame loop.
using System.Collections;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            // Neither accessor checks whether the behaviour was destroyed, so in this stub the
            // getter still answers afterwards, while Unity throws MissingReferenceException there.
            get { return _enabled; }
            set { if (_enabled == value) return; _enabled = value; Engine.EnabledChanged(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableSent;

        public static void print(object message) { Debug.Log(message); }
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
    }
}
