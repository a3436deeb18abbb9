// Stand-in for the Unity engine's assets and built-in components (rendering, audio, camera, light, physics) as plain state:
// no renderer, no audio and no physics solver run here; the host moves bodies and sends the physics messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { protected Texture() { } }
    /// <summary>
    /// The size is dropped here; Unity's Texture2D keeps it as width and height.
    /// </summary>
    public class Texture2D : Texture { public Texture2D(int width, int height) { } }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        [Serializable] public class Property { public string name; public Color color; public float value; }
        public List<Property> properties = new List<Property>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (Property p in source.properties) properties.Add(new Property { name = p.name, color = p.color, value = p.value });
        }
        Property Get(string n) { Property p = properties.Find(q => q.name == n); if (p == null) properties.Add(p = new Property { name = n }); return p; }
        public void SetColor(string propertyName, Color value) { Get(propertyName).color = value; }
        public Color GetColor(string propertyName) { return Get(propertyName).color; }
        public void SetFloat(string propertyName, float value) { Get(propertyName).value = value; }
        public float GetFloat(string propertyName) { return Get(propertyName).value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        [NonSerialized] bool instanced;
        public Material sharedMaterial { get { return shared; } set { shared = value; instanced = false; } }
        // As in Unity: the first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!instanced) { shared = shared == null ? new Material() : new Material(shared) { name = shared.name + " (Instance)" }; instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, Math.Max(0, value)); } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) Debug.LogError("LineRenderer.SetPosition index out of bounds!");
            else positions[index] = position;
        }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }
    public class TextMesh : Component { public string text = ""; }
    public class MeshFilter : Component { }

    public static class StaticBatchingUtility
    {
        // Static batching only merges meshes for the renderer; with no renderer there is nothing to merge.
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public bool mute;
        [NonSerialized] bool playing;
        public AudioClip lastOneShot { get; private set; }
        public bool isPlaying { get { return playing && isActiveAndEnabled; } }
        public void Play() { playing = isActiveAndEnabled; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { if (isActiveAndEnabled) lastOneShot = clip; }
    }
    public class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float[] layerCullDistances = new float[32];
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        // The enabled camera tagged "MainCamera", else the first enabled one.
        public static Camera main
        {
            get
            {
                // Unity gives null when no enabled camera is tagged MainCamera; this stub falls
                // back to the first enabled one instead.
                Camera first = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static Color fogColor = Color.gray, ambientSkyColor = Color.gray;
        public static float fogStartDistance = 0, fogEndDistance = 300;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280×720 unless a test sets them; Unity reports the actual display size.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    public static class GUI
    {
        // Immediate-mode GUI (OnGUI, sent every frame): a button answers true in the frame the mouse is pressed inside it;
        // GUI rectangles count y from the top of the screen, the mouse from the bottom.
        public static bool Button(Rect position, Texture image)
        {
            float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
            return Input.GetMouseButtonDown(0) && x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic, useGravity = true, detectCollisions = true;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
    }
    public class BoxCollider : Collider { }

    // Made by the host when it reports a collision (the physics' part).
    public class Collision
    {
        public Collision(GameObject other, Vector3 relativeVelocity)
        {
            gameObject = other; this.relativeVelocity = relativeVelocity;
        }
        public GameObject gameObject { get; private set; }
        public Vector3 relativeVelocity { get; private set; }
    }

    public static class Physics
    {
        // No colliders are simulated here, so a ray hits nothing.
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }
    }
}
