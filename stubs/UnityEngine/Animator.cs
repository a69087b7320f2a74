// Stand-in for Unity's Animator and its controller: Play(state) enters a state on the next
// animator update (on an inactive object it does nothing, as in Unity); StateMachineBehaviours
// attached to the state get OnStateEnter, OnStateUpdate and OnStateExit; a state's clip has a
// length (zero unless the host sets one) and may carry an end-of-clip event, a method name sent
// with SendMessage when the clip ends. Bool and trigger parameters are kept. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string n) { return name == n; }
    }

    public class AnimatorState
    {
        public string name;
        public float length;
        public string endEvent;
        /// <summary>The state an animator enters whenever its object becomes active.</summary>
        public bool isDefault;
        public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    /// <summary>The states of an animator, shared by its copies as an asset is.</summary>
    public class RuntimeAnimatorController : Object
    {
        readonly Dictionary<string, AnimatorState> states = new Dictionary<string, AnimatorState>();

        /// <summary>Declares a state for the host's scene: clip length, end-of-clip event, behaviours.</summary>
        public AnimatorState AddState(string stateName, float length = 0f, string endEvent = null, params StateMachineBehaviour[] behaviours)
        {
            var s = new AnimatorState { name = stateName, length = length, endEvent = endEvent };
            s.behaviours.AddRange(behaviours);
            states[stateName] = s;
            return s;
        }

        internal AnimatorState Default()
        {
            foreach (AnimatorState s in states.Values) if (s.isDefault) return s;
            return null;
        }

        internal AnimatorState Get(string stateName)
        {
            return states.TryGetValue(stateName, out AnimatorState s) ? s : new AnimatorState { name = stateName };
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();
        public float speed = 1f;
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] AnimatorState current, next;
        [NonSerialized] float stateTime;

        public void Play(string stateName) { if (gameObject.activeInHierarchy) next = runtimeAnimatorController.Get(stateName); }
        public void Play(string stateName, int layer) { Play(stateName); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }

        /// <summary>The state being played, or the one Play has just asked for.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorState s = next ?? current;
            if (s == null) return new AnimatorStateInfo();
            return Info(s, s == next ? 0 : stateTime);
        }

        static AnimatorStateInfo Info(AnimatorState s, float t)
        {
            return new AnimatorStateInfo { name = s.name, length = s.length, normalizedTime = s.length > 0 ? t / s.length : 1f };
        }

        public bool GetBool(string n) { return bools.TryGetValue(n, out bool b) && b; }
        public void SetBool(string n, bool value) { bools[n] = value; }
        public void SetTrigger(string n) { triggers.Add(n); }
        public void ResetTrigger(string n) { triggers.Remove(n); }

        internal void Activated()
        {
            AnimatorState d = runtimeAnimatorController.Default();
            if (d != null) next = d;
        }

        internal void ResetState() { current = null; next = null; stateTime = 0; triggers.Clear(); }

        /// <summary>One animator update: enter the asked state, advance the clip, end it when its length is reached.</summary>
        internal void Tick(float dt)
        {
            if (!enabledFlag) return;
            if (next != null)
            {
                AnimatorState entering = next;
                next = null;
                if (current != null) Exit();
                current = entering;
                stateTime = 0;
                foreach (StateMachineBehaviour b in entering.behaviours) Callback(() => b.OnStateEnter(this, Info(entering, 0), 0));
                dt = 0;
            }
            if (current == null) return;
            stateTime += dt * speed;
            AnimatorState s = current;
            foreach (StateMachineBehaviour b in s.behaviours) Callback(() => b.OnStateUpdate(this, Info(s, stateTime), 0));
            if (current == s && stateTime >= s.length)
            {
                if (s.endEvent != null) gameObject.SendMessage(s.endEvent, SendMessageOptions.DontRequireReceiver);
                if (current == s) Exit();
            }
        }

        void Exit()
        {
            AnimatorState s = current;
            current = null;
            foreach (StateMachineBehaviour b in s.behaviours) Callback(() => b.OnStateExit(this, Info(s, stateTime), 0));
        }

        static void Callback(Action a)
        {
            try { a(); } catch (Exception e) { Engine.LogException(e); }
        }
    }
}
