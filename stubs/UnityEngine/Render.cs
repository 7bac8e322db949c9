// Stand-in for Unity's camera, textures, sprites, renderers and canvas. The renderer is not rebuilt:
// a captured frame is blank; PNG encoding is handed to StbImageWriteSharp.
using System;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    // A perspective camera over Screen.width x Screen.height; screen z is the distance in front of it.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c => c.live);

        float HalfHeight(float z) => z * MathF.Tan(fieldOfView * MathF.PI / 360);
        static float Aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z);
            var local = new Vector3((p.x / Screen.width * 2 - 1) * h * Aspect, (p.y / Screen.height * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(l.z);
            return new Vector3((l.x / (h * Aspect) + 1) / 2 * Screen.width, (l.y / h + 1) / 2 * Screen.height, l.z);
        }
    }

    public class Texture : Object { }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture
    {
        readonly int width, height;
        readonly byte[] pixels;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        // The frame is blank: the pixels stay black. Outside the frame's drawing Unity reads nothing
        // and logs an error.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            if (!Engine.drawing) Console.Error.WriteLine("ReadPixels was called to read pixels from system frame buffer, while not inside drawing frame.");
        }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            using var png = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, png);
            return png.ToArray();
        }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class MeshRenderer : Renderer { }

    public class Canvas : Behaviour { }
}
