// Stand-in for the Unity engine's rendering and UI types, with no renderer: cameras, render and
// 2D textures (EncodeToPNG writes a real PNG of the blank pixels), blank sprites, canvas, UI image,
// animator, immediate-mode GUI labels and the screen size.
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        public static Camera main => Host.Live().OfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
    }

    public class RenderTexture : Object
    {
        public int width, height;

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture { width = width, height = height };

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public enum TextureFormat
    {
        ARGB32
    }

    public class Texture2D : Object
    {
        readonly int width, height;
        readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        /// <summary>No renderer draws anything, so the pixels stay blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public byte[] EncodeToPNG()
        {
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }
    }

    /// <summary>A blank placeholder image with a name.</summary>
    public class Sprite : Object
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        public string lastTrigger;

        public void SetTrigger(string name) => lastTrigger = name;
    }

    public enum TextAnchor
    {
        UpperLeft
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) => Host.labels.Add(text);
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}
