// Stand-in for the engine (UnityEngine): legacy Animation, Animator and clips; they keep the values set on them and play nothing (never playing, clips 0.1 s long).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public class AnimationClip : Object
    {
        public float length => 0.1f;
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class AnimationState
    {
        internal AnimationClip clip;
        public WrapMode wrapMode { get; set; }
        public float speed { get; set; } = 1f;
        public float normalizedSpeed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        // Runtime state, kept beside the component so that a copy made by Instantiate starts afresh.
        static readonly ConditionalWeakTable<Animation, Dictionary<string, AnimationState>> states = new ConditionalWeakTable<Animation, Dictionary<string, AnimationState>>();
        AnimationClip m_clip;
        public AnimationClip clip { get => m_clip ??= new AnimationClip(); set => m_clip = value; }
        public bool isPlaying => false;
        // The clips come from the blank asset: each name answers one blank clip of that name.
        public AnimationState this[string name]
        {
            get
            {
                var d = states.GetOrCreateValue(this);
                if (!d.TryGetValue(name, out var s)) d[name] = s = new AnimationState { clip = new AnimationClip { name = name } };
                return s;
            }
        }
        public AnimationClip GetClip(string name) => this[name].clip;
        public bool Play() => false;
        public bool Play(string animation) => false;
        public AnimationState PlayQueued(string animation) => this[animation];
        public void Stop() { }
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; set; }
        public float speed { get; set; }
        public bool loop { get; set; }
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        // Parameter values, kept beside the component so that a copy made by Instantiate starts afresh.
        static readonly ConditionalWeakTable<Animator, Dictionary<int, object>> parameters = new ConditionalWeakTable<Animator, Dictionary<int, object>>();
        void Set(int id, object value) => parameters.GetOrCreateValue(this)[id] = value;
        T Get<T>(int id) => parameters.GetOrCreateValue(this).TryGetValue(id, out var v) && v is T t ? t : default;

        // FNV-1a over the name: a stable id per name, as the engine's hash is.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }
        public void SetTrigger(string name) => Set(StringToHash(name), true);
        public void SetBool(string name, bool value) => Set(StringToHash(name), value);
        public void SetBool(int id, bool value) => Set(id, value);
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public void SetFloat(string name, float value) => Set(StringToHash(name), value);
        public void SetFloat(int id, float value) => Set(id, value);
        public void Play(string stateName) { }
        // The controller is blank: it has no state machine behaviours and only the base layer.
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => new T[0];
        public int GetLayerIndex(string layerName) => -1;
        public void SetLayerWeight(int layerIndex, float weight) { }
    }
}
