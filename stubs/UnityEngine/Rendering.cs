// Stand-in for Unity's renderers, materials, shaders, textures, fonts, particle systems and audio: state only, nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
        public Material sharedMaterial { get { return material; } set { mat = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; } = 2000;
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] png;
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        // Takes the size from PNG data; other data leaves Unity's 8x8 error texture and returns false.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G')
            {
                width = height = 8;
                png = null;
                return false;
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            png = data;
            return true;
        }

        // The loaded PNG, else a PNG header carrying the size.
        public byte[] EncodeToPNG()
        {
            if (png != null) return (byte[])png.Clone();
            byte[] b = new byte[33];
            new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52 }.CopyTo(b, 0);
            for (int i = 0; i < 4; i++)
            {
                b[16 + i] = (byte)(width >> (24 - 8 * i));
                b[20 + i] = (byte)(height >> (24 - 8 * i));
            }
            b[24] = 8;
            b[25] = 6;
            return b;
        }
    }

    public class Font : Object
    {
        // A dynamic font: every character except halves of surrogate pairs.
        public bool HasCharacter(char c) { return !char.IsSurrogate(c); }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        float started;
        public float startSize = 1f;
        public Color startColor = Color.white;
        public float startDelay;
        public float duration = 5f;
        public bool loop = true;

        public float time
        {
            get { return playing ? Time.time - started : 0f; }
            set { started = Time.time - value; }
        }

        bool SelfPlaying { get { return playing && (loop || Time.time - started < startDelay + duration); } }

        // Counts the child systems too.
        public bool isPlaying
        {
            get { return Array.Exists(GetComponentsInChildren<ParticleSystem>(), p => p.SelfPlaying); }
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            {
                if (!p.SelfPlaying) p.started = Time.time;
                p.playing = true;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = false;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
