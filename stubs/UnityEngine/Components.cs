// Stand-in for Unity's built-in components and assets: Camera, Animator, ParticleSystem, CanvasGroup,
// 2D colliders/rigidbody/physics (state only, no physics engine), AudioSource (prints what it plays),
// AudioClip, Sprite and TextAsset.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (var go in Engine.Walk())
                {
                    if (go.tag != "MainCamera") continue;
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
    }

    public enum AnimatorUpdateMode
    {
        Normal,
        UnscaledTime
    }

    public class Animator : Behaviour
    {
        [SerializeField] float m_Speed = 1f;
        [SerializeField] AnimatorUpdateMode m_UpdateMode;

        public float speed { get => m_Speed; set => m_Speed = value; }
        public AnimatorUpdateMode updateMode { get => m_UpdateMode; set => m_UpdateMode = value; }
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// Empty here; Unity advances the particles by t seconds.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;

        public float alpha { get => m_Alpha; set => m_Alpha = Math.Clamp(value, 0f, 1f); }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] Vector2 m_Offset;

        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = new Vector2(1, 1);

        public Vector2 size { get => m_Size; set => m_Size = value; }
    }

    public sealed class CircleCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Static
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType;
        internal Vector2 velocity;

        public RigidbodyType2D bodyType { get => m_BodyType; set => m_BodyType = value; }

        /// <summary>
        /// Adds the force straight to velocity, ignoring mass and time step, and nothing here moves
        /// the body; Unity simulates it.
        /// </summary>
        public void AddForce(Vector2 force) => velocity = new Vector2(velocity.x + force.x, velocity.y + force.y);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider => null;
        public Vector2 normal { get; set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Never hits here, unlike Unity, which tests the scene's colliders.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => default;
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        bool playing;
        double startedAt;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        /// <summary>
        /// A non-looping clip counts as playing for 0.5 s of frame-counted time whatever its
        /// length; Unity uses the clip's length.
        /// </summary>
        public bool isPlaying => playing && (m_Loop || Time.realTime < startedAt + 0.5 - 1e-6);

        public void Play()
        {
            if (m_Clip == null) return;
            playing = true;
            startedAt = Time.realTime;
            Engine.Log("[audio] play " + m_Clip.name + (m_Loop ? " (loop)" : ""));
        }

        public void Stop() => playing = false;
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip(string name) => this.name = name;
    }

    public sealed class Sprite : Object
    {
        internal Sprite(string name) => this.name = name;
    }

    public class TextAsset : Object
    {
        internal TextAsset(string name, string text)
        {
            this.name = name;
            this.text = text;
        }

        public string text { get; }
    }
}
