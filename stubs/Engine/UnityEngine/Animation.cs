// Stand-in for the engine (UnityEngine): legacy Animation, Animator and clips; they keep the values set on them and move
// nothing (isPlaying stays false), but a played clip still sends its events at their time (blank clips last 0.1 s); an
// Animator plays the clip the start gave a bool's value when that bool is set to it.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public class AnimationEvent
    {
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float time { get; set; }
    }

    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        // Set only by a prefab setup, where the game's asset has a clip of another length.
        public float length { get; set; } = 0.1f;
        public void AddEvent(AnimationEvent evt) => events.Add(evt);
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
        // A clip being played: when it started and how many of its events were sent.
        sealed class Run { internal Behaviour anim; internal AnimationClip clip; internal float start; internal int sent; }
        static readonly List<Run> playing = new List<Run>();
        AnimationClip m_clip;
        // The clips added by a prefab setup; copies share them, as they share an asset.
        Dictionary<string, AnimationClip> m_clips = new Dictionary<string, AnimationClip>();
        public AnimationClip clip { get => m_clip ??= new AnimationClip(); set => m_clip = value; }
        public bool isPlaying => false;
        // The clips come from the blank asset: each other name answers one blank clip of that name.
        public AnimationState this[string name]
        {
            get
            {
                var d = states.GetOrCreateValue(this);
                if (!d.TryGetValue(name, out var s)) d[name] = s = new AnimationState { clip = m_clips.TryGetValue(name, out var c) ? c : new AnimationClip { name = name } };
                return s;
            }
        }
        public void AddClip(AnimationClip clip, string newName) => m_clips[newName] = clip;
        public AnimationClip GetClip(string name) => this[name].clip;
        public bool Play() => Start(clip);
        public bool Play(string animation) => Start(this[animation].clip);
        public AnimationState PlayQueued(string animation) => this[animation];
        public void Stop() => playing.RemoveAll(r => r.anim == this);

        bool Start(AnimationClip c) => Play(this, c);

        internal static bool Play(Behaviour anim, AnimationClip c)
        {
            playing.RemoveAll(r => r.anim == anim);
            playing.Add(new Run { anim = anim, clip = c, start = Time.time });
            return true;
        }

        // Once a frame: sends each due event of the playing clips (in time order) to the scripts on the animation's
        // object, as the engine does; a clip ends after its length, or when its object is inactive or gone.
        internal static void Advance()
        {
            foreach (var r in playing.ToArray())
            {
                if (r.anim.destroyed || !r.anim.isActiveAndEnabled) { playing.Remove(r); continue; }
                float t = Time.time - r.start;
                if (t >= r.clip.length) playing.Remove(r);
                while (r.sent < r.clip.events.Count && r.clip.events[r.sent].time <= t)
                {
                    var e = r.clip.events[r.sent++];
                    r.anim.gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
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
        // The clips of the controller's states, by the bool value that leads to each (added by a prefab setup; copies
        // share them, as they share an asset).
        Dictionary<(int, bool), AnimationClip> m_clips = new Dictionary<(int, bool), AnimationClip>();
        public void AddClip(AnimationClip clip, string parameter, bool value) => m_clips[(StringToHash(parameter), value)] = clip;
        T Get<T>(int id) => parameters.GetOrCreateValue(this).TryGetValue(id, out var v) && v is T t ? t : default;

        // FNV-1a over the name: a stable id per name, as the engine's hash is.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }
        public void SetTrigger(string name) => Set(StringToHash(name), true);
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value)
        {
            Set(id, value);
            if (m_clips.TryGetValue((id, value), out var c)) Animation.Play(this, c);
        }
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
