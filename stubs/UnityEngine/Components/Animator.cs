// Stands in for Unity's Animator: keeps its parameters and speed; no controller graph is run, so it stays in its entry state,
// except for the clips a prefab description declares: each plays when its bool parameter is set to its value, and sends
// its animation events (SendMessage to the Animator's object) at their times.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        // Run-time state: an Instantiate'd copy starts fresh, as in Unity.
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] AnimationClip clip = new AnimationClip { name = "entry" };
        [NonSerialized] float stateStart = Time.time;

        // Stand-in only: the declared clips ("clips": [{"name", "when", "value", "length", "events": [{"functionName", "time"}]}]).
        public List<Clip> clips = new List<Clip>();
        [Serializable]
        public class Clip
        {
            public string name, when;
            public bool value;
            public float length = 1f;
            public List<AnimationEvent> events = new List<AnimationEvent>();
        }

        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            if (was == value) return;
            foreach (var c in clips)
                if (c.when == name && c.value == value) Play(c);
        }
        void Play(Clip c)
        {
            clip = new AnimationClip { name = c.name, length = c.length };
            stateStart = Time.time;
            foreach (var e in c.events)
                foreach (var b in gameObject.GetComponents<MonoBehaviour>()) Engine.AddInvoke(b, e.functionName, e.time / speed);
        }
        // As in Unity, a trigger reads as a bool that stays set (no transition consumes it here).
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }

        // Only the base layer exists: no controller is loaded.
        public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }
        public bool IsInTransition(int layerIndex) { return false; }

        // The entry state plays one clip (1 s unless its length is set), counted from the Animator's creation.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (layerIndex != 0) return new AnimatorStateInfo();
            return new AnimatorStateInfo(clip.name, (Time.time - stateStart) * speed / clip.length);
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return layerIndex == 0 ? new[] { new AnimatorClipInfo(clip) } : new AnimatorClipInfo[0];
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string stateName;
        public float normalizedTime { get; private set; }

        internal AnimatorStateInfo(string stateName, float normalizedTime) : this()
        {
            this.stateName = stateName; this.normalizedTime = normalizedTime;
        }

        public bool IsName(string name) { return stateName != null && (name == stateName || name == "Base Layer." + stateName); }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; private set; }
        internal AnimatorClipInfo(AnimationClip clip) : this() { this.clip = clip; }
    }

    [Serializable]
    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    // Behaviours of a controller's states; no controller runs here, so nothing calls them but tests.
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
