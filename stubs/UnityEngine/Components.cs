// Stands in for Unity's built-in components: 2D colliders, Animator, AudioSource, SpriteRenderer, Camera.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        static int s_Next;
        internal readonly int id = ++s_Next;
    }

    // Touches every other enabled collider closer than the sum of the radii (2D distance).
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.3f;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct AnimatorClipInfo
    {
        readonly AnimationClip m_Clip;
        internal AnimatorClipInfo(AnimationClip clip) { m_Clip = clip; }
        public AnimationClip clip { get { return m_Clip; } }
    }

    public class AnimationClip : Object { }

    // Records triggers. The current clip of layer 0 is named after the last trigger ("Default" before any).
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();

        public string lastTrigger { get { return triggers.Count == 0 ? null : triggers[triggers.Count - 1]; } }

        public void SetTrigger(string name) { triggers.Add(name); }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new[] { new AnimatorClipInfo(new AnimationClip { name = lastTrigger ?? "Default" }) };
        }
    }

    // Plays silently: isPlaying stays true for the clip's length (0 for blank clips, so false by the next frame).
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool playOnAwake = true;
        bool m_Playing;
        double m_Start;

        public bool isPlaying { get { return m_Playing && clip != null && EngineLoop.time - m_Start <= clip.length; } }
        public void Play() { m_Playing = true; m_Start = EngineLoop.time; }
        public void Pause() { m_Playing = false; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    // Screen and world points are the same.
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                Camera found = null;
                EngineLoop.Visit(c => c is Camera cam && cam.enabled && c.CompareTag("MainCamera") && (found = cam) != null);
                return found;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }
}
