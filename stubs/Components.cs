// Stand-in for the Unity engine: bodies, colliders, renderers, materials, sprites, the camera and
// sound. Nothing is drawn or heard; the host can read back what the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>Moves the body each physics step.</summary>
        public Vector3 velocity;
    }

    /// <summary>A box of the given size round the object's position.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collision
    {
        public Collision(Collider collider) => this.collider = collider;
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats;
        readonly Dictionary<string, Vector2> offsets;

        public Material(string name)
        {
            this.name = name;
            floats = new Dictionary<string, float>();
            offsets = new Dictionary<string, Vector2>();
        }

        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var value) ? value : 0f;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var value) ? value : new Vector2(0, 0);
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material instance;

        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material => instance ??= new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
    }

    public class Sprite : Object
    {
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Camera : Behaviour
    {
        /// <summary>The camera rendering now; null outside rendering.</summary>
        public static Camera current { get; internal set; }
        public int pixelWidth = 1280, pixelHeight = 720;
        public float orthographicSize = 5f;
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>There is no speaker: the host hears of each clip played here.</summary>
        public static event Action<AudioClip, Vector3> played;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => played?.Invoke(clip, position);
    }
}
