namespace Autodesk.Map.IM.ImageResources.Desktop
{
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Resources;

    using log4net;

    /// <summary>
    /// Shared base of the icon and image catalogues: the embedded resources with their culture, the
    /// picture folder (..\Pics beside the assembly's folder) and the logger.
    /// </summary>
    public abstract class ResourceBase
    {
        private static readonly ResourceManager resourceMan =
            new ResourceManager("Autodesk.Map.IM.ImageResources.Resources", typeof(ResourceBase).Assembly) { IgnoreCase = true };

        /// <summary>
        /// The folder searched for pictures that no resource holds.
        /// </summary>
        protected static readonly string picFolderPath =
            Path.Combine(Path.GetDirectoryName(typeof(ResourceBase).Assembly.Location), "..", "Pics");

        protected static readonly ILog logger = LogManager.GetLogger(typeof(ResourceBase));

        /// <summary>
        /// Return the resource manager instance for the embedded icons ("name_ico") and images ("name_bmp").
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get { return resourceMan; }
        }

        /// <summary>
        /// Gets or sets the CultureInfo for image resources.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Makes a fully transparent 16 and 32 pixel icon, the placeholder for a built-in icon that no
        /// resource ships.
        /// </summary>
        internal static Icon CreatePlaceholderIcon()
        {
            int[] sizes = { 16, 32 };
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write((short)0);
            writer.Write((short)1);
            writer.Write((short)sizes.Length);
            int offset = 6 + 16 * sizes.Length;
            foreach (int size in sizes)
            {
                writer.Write((byte)size);
                writer.Write((byte)size);
                writer.Write((short)0);
                writer.Write((short)1);
                writer.Write((short)32);
                writer.Write(PlaceholderLength(size));
                writer.Write(offset);
                offset += PlaceholderLength(size);
            }

            foreach (int size in sizes)
            {
                // The bitmap header counts the colour rows and the mask rows in its height.
                writer.Write(40);
                writer.Write(size);
                writer.Write(size * 2);
                writer.Write((short)1);
                writer.Write((short)32);
                writer.Write(0);
                writer.Write(PlaceholderLength(size) - 40);
                writer.Write(new byte[16]);
                writer.Write(new byte[size * size * 4]);
                for (int i = 0; i < MaskLength(size); i++)
                {
                    writer.Write((byte)0xFF);
                }
            }

            writer.Flush();
            stream.Seek(0, SeekOrigin.Begin);
            return new Icon(stream);
        }

        private static int MaskLength(int size)
        {
            return (size + 31) / 32 * 4 * size;
        }

        private static int PlaceholderLength(int size)
        {
            return 40 + size * size * 4 + MaskLength(size);
        }
    }
}
