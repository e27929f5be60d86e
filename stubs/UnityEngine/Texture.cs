// Stand-ins for the engine's textures, materials and image blits: a Texture2D keeps its pixels in
// an array; materials keep their shader and the values set; render textures keep their size; blits
// draw nothing. Shaders report themselves unsupported, as on a device without image effects.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// GetTemporary always makes a new RenderTexture and ignores the depth argument, whereas Unity
    /// hands out pooled textures. Apply uploads nothing, and Texture2D ignores its format and
    /// mipChain arguments.
    /// </summary>
    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1
    }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;

        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public sealed class Texture2D : Texture
    {
        internal readonly Color[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                pixels[y * width + x] = color;
        }

        public void Apply()
        {
        }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture { width = width, height = height };
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public sealed class Shader : Object
    {
        public bool isSupported
        {
            get { return false; }
        }
    }

    public class Material : Object
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public void SetFloat(string name, float value)
        {
            values[name] = value;
        }

        public void SetInt(string name, int value)
        {
            values[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            values[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            values[name] = value;
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets)
        {
        }
    }
}
