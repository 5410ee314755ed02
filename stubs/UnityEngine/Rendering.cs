// Stand-in for the Unity engine (renderers, materials, shaders, textures, lights, cameras,
// particles, render settings): plain data holders; Texture2D.LoadImage reads a PNG header.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear }
    public enum TextureWrapMode { Repeat }

    public class Shader : Object
    {
        /// <summary>
        /// Every call returns a new shader with the given name, whatever the name is, while Unity
        /// returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new() { name = name };
    }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        private static readonly byte[] pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        /// <summary>Accepts PNG data (the signature, then the IHDR chunk's size) and refuses the rest.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only the PNG signature and the IHDR width and height are checked, and no pixels are
            // decoded; Unity decodes the image data and also accepts JPG.
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(pngSignature)) return false;
            if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return width > 0 && height > 0;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> textures = new();
        private readonly Dictionary<string, Color> colors = new();
        private readonly Dictionary<string, float> floats = new();
        private readonly HashSet<string> keywords = new();

        public Material(Shader shader) => this.shader = shader;

        public Material(Material source)
        {
            shader = source.shader;
            CopyPropertiesFromMaterial(source);
            name = source.name;
        }

        /// <summary>The renderer that made this copy for itself, if one did.</summary>
        internal Renderer owner;

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; } = 2000;

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public string[] shaderKeywords
        {
            get => keywords.ToArray();
            set
            {
                keywords.Clear();
                foreach (var k in value ?? Array.Empty<string>()) keywords.Add(k);
            }
        }

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        public void SetTexture(string property, Texture texture) => textures[property] = texture;
        public Texture GetTexture(string property) => textures.TryGetValue(property, out var t) ? t : null;
        public bool HasTexture(string property) => textures.ContainsKey(property);
        public void SetColor(string property, Color value) => colors[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.black;
        public void SetFloat(string property, float value) => floats[property] = value;

        public void CopyPropertiesFromMaterial(Material source)
        {
            foreach (var pair in source.textures) textures[pair.Key] = pair.Value;
            foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
            foreach (var pair in source.floats) floats[pair.Key] = pair.Value;
            shaderKeywords = source.shaderKeywords;
            color = source.color;
            mainTextureScale = source.mainTextureScale;
            renderQueue = source.renderQueue;
        }
    }

    public class Renderer : Component
    {
        private Material[] sharedMaterialsField = Array.Empty<Material>();

        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials
        {
            get => (Material[])sharedMaterialsField.Clone();
            set => sharedMaterialsField = (Material[])(value ?? Array.Empty<Material>()).Clone();
        }

        public Material sharedMaterial
        {
            get => sharedMaterialsField.FirstOrDefault();
            set => sharedMaterials = new[] { value };
        }

        /// <summary>Reading the materials gives this renderer its own copies of those it did not make
        /// itself (assigned ones included), as in the engine.</summary>
        public Material[] materials
        {
            get
            {
                sharedMaterialsField = sharedMaterialsField.Select(m => m == null || m.owner == this ? m : new Material(m) { name = m.name + " (Instance)", owner = this }).ToArray();
                return (Material[])sharedMaterialsField.Clone();
            }
            set => sharedMaterialsField = (Material[])(value ?? Array.Empty<Material>()).Clone();
        }

        public Material material
        {
            get => materials.FirstOrDefault();
            set => materials = new[] { value };
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public bool useOcclusionCulling = true;
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) => this.color = color;
        }

        /// <summary>A view onto the system's main settings: setting through a copy changes the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) => this.system = system;
            public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value; }
            public float startLifetimeMultiplier { get => system.startLifetimeMultiplier; set => system.startLifetimeMultiplier = value; }
        }

        private MinMaxGradient startColor = new(Color.white);
        private float startLifetimeMultiplier = 1f;

        public MainModule main => new(this);
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets the flag, and nothing here clears it again, while Unity emits particles
        /// and a non-looping system stops when its duration ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = Color.gray;
        public static Material skybox { get; set; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
    }

    public class MeshFilter : Component { }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect, pivot and pixelsPerUnit arguments are ignored, while Unity uses them to shape
        /// the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new() { texture = texture, name = texture?.name };
    }
}

namespace UnityEngine.Animations.Rigging
{
    /// <summary>The Animation Rigging package's builder of an animated body's constraints.</summary>
    public class RigBuilder : Behaviour { }
}
