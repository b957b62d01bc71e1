// A plain stand-in of the Unity engine, not the engine itself: the built-in components and assets
// that the scripts and the start use, each holding or showing its state plainly.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Component
    {
        public float speed = 1;

        /// <summary>The state that Play last started.</summary>
        public string state;

        public void Play(string stateName) => state = stateName;

        internal override string Shown => $"Animator {state}";
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Plays its clip for the clip's length in real time; a looping one until Stop.</summary>
    public class AudioSource : Component
    {
        private double _end = -1;

        public AudioClip clip;
        public bool loop;

        public bool isPlaying => loop ? _end >= 0 : Time._unscaled < _end;

        public void Play() => _end = Time._unscaled + (clip?.length ?? 0);

        public void Stop() => _end = -1;

        internal override string Shown => $"AudioSource {clip?.name} {(isPlaying ? "playing" : "stopped")}";
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public float GetFloat(string name) => _floats.GetValueOrDefault(name);
        public void SetFloat(string name, float value) => _floats[name] = value;
        public Color GetColor(string name) => _colors.GetValueOrDefault(name);
        public void SetColor(string name, Color value) => _colors[name] = value;
    }

    public class Renderer : Component
    {
        internal bool _invisible;

        /// <summary>
        /// A plain field: Unity's material getter hands back a per-renderer copy, while here
        /// renderers given the same material share one object.
        /// </summary>
        public Material material;

        internal override string Shown => $"Renderer {material?.name}";
    }

    public class Camera : Component
    {
    }

    /// <summary>A sphere of the given radius; a trigger reports overlaps with non-trigger colliders.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public float radius;
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public enum TextureFormat
    {
        Alpha8 = 1
    }

    public class Texture3D : Texture
    {
        private Color[] _pixels;

        public readonly int width, height, depth;
        public readonly TextureFormat format;

        /// <summary>
        /// mipChain is ignored and one level of pixels kept; Unity allocates mipmap levels when it
        /// is true.
        /// </summary>
        public Texture3D(int width, int height, int depth, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            format = textureFormat;
            _pixels = new Color[width * height * depth];
        }

        public void SetPixels(Color[] colors) => _pixels = (Color[])colors.Clone();

        public Color[] GetPixels() => (Color[])_pixels.Clone();

        /// <summary>There is no graphics card to upload the pixels to.</summary>
        public void Apply()
        {
        }

        public override string ToString() => $"Texture3D {width}x{height}x{depth} {format}";
    }

    public sealed class SerializeField : System.Attribute
    {
    }

    public sealed class HideInInspector : System.Attribute
    {
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored and true returned; Unity returns false for a parameter the mixer does
        /// not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Rendering
{
    public static class GraphicsSettings
    {
        public static bool useScriptableRenderPipelineBatching;
    }
}

namespace UnityEngine.Rendering.HighDefinition
{
    public class HDAdditionalLightData : Component
    {
        public float intensity;

        internal override string Shown => $"Light {intensity}";
    }

    public struct DensityVolumeArtistParameters
    {
        public Texture volumeMask;
    }

    public class DensityVolume : Component
    {
        public DensityVolumeArtistParameters parameters;

        internal override string Shown => $"DensityVolume mask {parameters.volumeMask}";
    }
}
