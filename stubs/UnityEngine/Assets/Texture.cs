// Stand-in for Unity's UnityEngine.Texture and Texture2D: size and settings are kept; nothing is drawn.
// LoadImage keeps the bytes and reads the picture's size from a PNG or JPEG header.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        private int textureWidth;
        private int textureHeight;

        public virtual int width
        {
            get { return textureWidth; }
            set { textureWidth = value; }
        }

        public virtual int height
        {
            get { return textureHeight; }
            set { textureHeight = value; }
        }

        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        private byte[] imageBytes;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The mipChain argument is ignored here and no mipmaps are made, unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            filterMode = FilterMode.Bilinear;
        }

        public TextureFormat format { get; private set; }

        // The encoded picture last loaded, kept as given.
        internal byte[] ImageBytes
        {
            get { return imageBytes; }
        }

        /// <summary>
        /// Unity decodes the pixels and changes the texture's format to suit the image, while here
        /// the bytes are kept undecoded and format stays as constructed.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            if (data == null || !ReadImageSize(data, out w, out h))
            {
                return false;
            }
            imageBytes = data;
            width = w;
            height = h;
            return true;
        }

        /// <summary>
        /// Unity uploads changed pixels to the GPU here, while this stub does nothing.
        /// </summary>
        public void Apply()
        {
        }

        private static bool ReadImageSize(byte[] d, out int w, out int h)
        {
            w = 0;
            h = 0;
            // PNG: the signature, then the IHDR chunk with big-endian width and height.
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47)
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            // JPEG: walk the segments to the first start-of-frame marker.
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF)
                    {
                        return false;
                    }
                    byte marker = d[i + 1];
                    if (marker == 0xFF)
                    {
                        i++;
                        continue;
                    }
                    int length = (d[i + 2] << 8) | d[i + 3];
                    bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (startOfFrame)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }
    }
}
