// Stand-in for Unity's renderers, animation, audio and navigation components. Nothing is drawn or
// heard: each keeps the state the scripts set and read. A NavMeshAgent moves its object straight
// toward its destination at its speed, once a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        List<AnimationClip> clips = new List<AnimationClip>();

        public bool isPlaying { get; private set; }

        public AnimationClip GetClip(string name) => clips.Find(c => c.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            clip.name = newName;
            clips.Add(clip);
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools;

        public void SetBool(string name, bool value)
        {
            bools = bools ?? new Dictionary<string, bool>();
            bools[name] = value;
        }

        public bool GetBool(string name) => bools != null && bools.TryGetValue(name, out bool value) && value;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    // A clip plays for its length in real time.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        double end;

        public bool isPlaying => Host.realTime < end;

        public void Play()
        {
            end = Host.realTime + (clip is null ? 0 : clip.length);
        }
    }

    // The destination reads as the object's own position until one is set.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        bool hasDestination;
        Vector3 target;

        public Vector3 destination
        {
            get { return hasDestination ? target : transform.position; }
            set { target = value; hasDestination = true; }
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        internal void Move()
        {
            if (enabled && hasDestination)
            {
                transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            }
        }
    }
}
