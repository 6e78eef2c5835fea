namespace Autodesk.Map.IM.ImageResources.Desktop
{
    using System;
    using System.Drawing;
    using System.IO;

    /// <summary>
    /// The images of one .ico file, read from its directory, to hand out the one that fits a size best.
    /// </summary>
    internal class MultiIcon
    {
        private const int HeaderLength = 6;
        private const int EntryLength = 16;

        private readonly byte[] data;
        private readonly int count;

        /// <summary>
        /// Reads the icon file in <paramref name="stream"/>.
        /// </summary>
        public MultiIcon(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            data = copy.ToArray();
            count = BitConverter.ToUInt16(data, 4);
        }

        /// <summary>
        /// Returns the image whose size is nearest <paramref name="preferredSize"/> (the deeper colour on a
        /// tie); a size outside 10 to 512 gives the icon as the system picks it from the whole file.
        /// </summary>
        public Icon FindBestIcon(int preferredSize)
        {
            if (preferredSize < 10 || preferredSize > 512)
            {
                return new Icon(new MemoryStream(data));
            }

            int best = 0;
            for (int i = 1; i < count; i++)
            {
                int distance = Math.Abs(Width(i) - preferredSize);
                int bestDistance = Math.Abs(Width(best) - preferredSize);
                if (distance < bestDistance || (distance == bestDistance && BitCount(i) > BitCount(best)))
                {
                    best = i;
                }
            }

            // A file with that one image: header, one directory entry, then the image's bytes.
            int entry = HeaderLength + best * EntryLength;
            int length = BitConverter.ToInt32(data, entry + 8);
            int offset = BitConverter.ToInt32(data, entry + 12);
            var single = new byte[HeaderLength + EntryLength + length];
            Array.Copy(data, 0, single, 0, 4);
            single[4] = 1;
            Array.Copy(data, entry, single, HeaderLength, 8);
            BitConverter.GetBytes(length).CopyTo(single, HeaderLength + 8);
            BitConverter.GetBytes(HeaderLength + EntryLength).CopyTo(single, HeaderLength + 12);
            Array.Copy(data, offset, single, HeaderLength + EntryLength, length);
            return new Icon(new MemoryStream(single));
        }

        /// <summary>
        /// Width of image <paramref name="index"/>; 0 in the directory stands for 256.
        /// </summary>
        private int Width(int index)
        {
            int width = data[HeaderLength + index * EntryLength];
            return width == 0 ? 256 : width;
        }

        private int BitCount(int index)
        {
            return BitConverter.ToUInt16(data, HeaderLength + index * EntryLength + 6);
        }
    }
}
