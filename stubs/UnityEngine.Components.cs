// Stand-in for the Unity engine's built-in components (rendering, particles, camera, 2D physics, audio):
// plain state only, nothing is drawn, simulated or heard; the host reads the state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Keeps no trail points, so this does nothing; Unity's Clear removes the trail drawn so
        /// far.
        /// </summary>
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        MinMaxGradient startColor, overLifetime;

        /// <summary>
        /// Play and Stop only set isPlaying, and Clear does nothing, as no particles exist; in
        /// Unity they emit, halt and remove particles.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }

        public MainModule main => new MainModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        // Module structs write through to their system, as in Unity.
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient color { get => ps.overLifetime; set => ps.overLifetime = value; }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;
            public MinMaxGradient(Color color) { this.color = color; gradient = null; }
            public MinMaxGradient(Gradient gradient) { color = Color.white; this.gradient = gradient; }
        }
    }

    public class Camera : Behaviour
    {
        Matrix4x4 projection = Matrix4x4.identity;
        public float orthographicSize = 5, nearClipPlane = 0.3f, fieldOfView = 60;
        public float aspect => (float)Screen.width / Screen.height;
        public Matrix4x4 projectionMatrix { get => projection; set => projection = value; }
        /// <summary>
        /// Resets to identity, not to a projection built from orthographicSize or fieldOfView as
        /// Unity does.
        /// </summary>
        public void ResetProjectionMatrix() { projection = Matrix4x4.identity; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public enum RigidbodyType2D { Dynamic, Static }

    // No simulation: velocity is what the scripts set; the host moves the body.
    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector2 Size(Vector3 scale) => Vector2.zero;
        // The collider's size scaled by the transform.
        public Bounds bounds
        {
            // Only the size is set; the center stays at zero, where Unity's bounds sit at the
            // collider's world position.
            get { return new Bounds { size = Size(transform.lossyScale) }; }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size(Vector3 s) => new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y));
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1);
        internal override Vector2 Size(Vector3 s) => new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Size(Vector3 s) => Vector2.one * (2 * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)));
    }

    public class Collision2D
    {
        public Collision2D(Collider2D collider) { this.collider = collider; }
        public Collider2D collider { get; }
        public GameObject gameObject => collider?.gameObject;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public List<AudioClip> played = new List<AudioClip>();   // host reads and clears it

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            if (clip != null && enabled && gameObject.activeInHierarchy) played.Add(clip);
        }
    }
}
