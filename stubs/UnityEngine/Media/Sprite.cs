// Stand-in for Unity's UnityEngine.Sprite, Texture2D (with TextureFormat) and Cursor. No pixels
// are kept: a texture knows its size (LoadImage reads it from a PNG or JPEG header), a sprite the
// part of its texture it shows.
namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5,
        DXT1 = 10
    }

    public enum CursorMode
    {
        Auto = 0
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }

        public int height { get; private set; }

        // A blank texture, as a placeholder read from game data by name.
        Texture2D()
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        // Takes the image's size from a PNG or JPEG file's bytes; anything else is refused (false).
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ReadPngSize(data, out w, out h) && !ReadJpegSize(data, out w, out h))
            {
                return false;
            }
            width = w;
            height = h;
            return true;
        }

        static int BigEndian(byte[] d, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++)
            {
                v = (v << 8) | d[at + i];
            }
            return v;
        }

        // Signature, then the IHDR chunk: width and height as 4-byte big-endian numbers.
        static bool ReadPngSize(byte[] d, out int w, out int h)
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            w = h = 0;
            if (d == null || d.Length < 24 || d[12] != 'I' || d[13] != 'H' || d[14] != 'D' || d[15] != 'R')
            {
                return false;
            }
            for (int i = 0; i < signature.Length; i++)
            {
                if (d[i] != signature[i])
                {
                    return false;
                }
            }
            w = BigEndian(d, 16, 4);
            h = BigEndian(d, 20, 4);
            return w > 0 && h > 0;
        }

        // SOI, then segments up to a start-of-frame marker (C0..CF but C4, C8, CC), which holds
        // precision, height and width.
        static bool ReadJpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
            {
                return false;
            }
            int at = 2;
            while (at + 3 < d.Length)
            {
                if (d[at] != 0xFF)
                {
                    return false;
                }
                byte marker = d[at + 1];
                if (marker == 0xFF)
                {
                    at++;
                    continue;
                }
                if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    at += 2;
                    continue;
                }
                if (marker == 0xD9 || marker == 0xDA)
                {
                    return false;
                }
                int length = BigEndian(d, at + 2, 2);
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    if (at + 9 > d.Length)
                    {
                        return false;
                    }
                    h = BigEndian(d, at + 5, 2);
                    w = BigEndian(d, at + 7, 2);
                    return w > 0 && h > 0;
                }
                at += 2 + length;
            }
            return false;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }

    // The engine draws no cursor: the picture last set is kept (null: the system's cursor).
    public static class Cursor
    {
        public static Texture2D texture { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
        }
    }
}
