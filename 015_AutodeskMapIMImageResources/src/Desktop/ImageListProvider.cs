namespace Autodesk.Map.IM.ImageResources.Desktop
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    using JetBrains.Annotations;

    /// <summary>
    /// Class to centrally manage ImageLists and provide indexes for especially icons.
    /// </summary>
    public static class ImageListProvider
    {
        /// <summary>
        /// The default size
        /// </summary>
        private const int defaultSize = 16;

        /// <summary>
        /// The image list set
        /// </summary>
        [NotNull]
        private static readonly Dictionary<int, ImageList> imageListSet;

        /// <summary>
        /// The index lock
        /// </summary>
        [NotNull]
        private static readonly object indexLock;

        /// <summary>
        /// The image index hash
        /// </summary>
        [NotNull]
        private static readonly Dictionary<ImageList, Dictionary<string, int>> imageIndexHash =
            new Dictionary<ImageList, Dictionary<string, int>>();

        /// <summary>
        /// Initializes static members of the <see cref="ImageListProvider"/> class.
        /// </summary>
        static ImageListProvider()
        {
            imageListSet = new Dictionary<int, ImageList>();
            indexLock = new object();
        }

        /// <summary>
        /// Gets the default <see cref="ImageList"/>.
        /// </summary>
        /// <value>The imagelist.</value>
        [NotNull]
        public static ImageList Imagelist => GetImageList(defaultSize);

        /// <summary>
        /// Gets an <see cref="ImageList"/> with the specified preferred size.
        /// </summary>
        /// <param name="preferredSize">Desired size of <see cref="ImageList"/>.</param>
        /// <returns>An <see cref="ImageList"/> with the specified size; a newly created one with the specified
        /// size if none was available.</returns>
        [NotNull]
        public static ImageList GetImageList(int preferredSize)
        {
            ImageList imageList;

            // This lookup and the Add below run outside indexLock. Two threads that miss at the
            // same time can both build a list, and the second Add throws on the duplicate key.
            if (!imageListSet.TryGetValue(preferredSize, out imageList))
            {
                imageList = new ImageList();
                imageList.ImageSize = new Size(preferredSize, preferredSize);
                imageList.TransparentColor = Color.Transparent;
                // A reported depth of 0 falls back to 32 bits; any other value is cast straight to
                // ColorDepth.
                imageList.ColorDepth = Screen.PrimaryScreen.BitsPerPixel == 0 ? ColorDepth.Depth32Bit : (ColorDepth)Screen.PrimaryScreen.BitsPerPixel;
                // Blank is added first and Empty second, so they take indices 0 and 1.
                // GetImageIndex returns these indices for an empty name and for an image that
                // fails to load, so this order must stay.
                imageList.Images.Add(IconAsImage.GetIconAsImage(IconNames.Blank, preferredSize));
                imageList.Images.Add(IconAsImage.GetIconAsImage(IconNames.Empty, preferredSize));

                imageListSet.Add(preferredSize, imageList);
            }

            return imageList;
        }

        /// <summary>
        /// Returns the index of an image in the default <see cref="ImageList"/> given it's <see cref="IconNames"/>.
        /// </summary>
        /// <param name="iconName">The icon name.</param>
        /// <returns>Index of the corresponding image in the default <see cref="ImageList"/>.</returns>
        public static int GetImageIndex(IconNames iconName)
        {
            // The default list always has the default size, so this asks for a 16-pixel image.
            return GetImageIndex(iconName, Imagelist.ImageSize.Width);
        }

        /// <summary>
        /// Returns the index of an image in the default <see cref="ImageList"/> given it's <see cref="IconNames"/>
        /// and the preferred size.
        /// </summary>
        /// <param name="iconName">The icon name.</param>
        /// <param name="preferredSize">The preferred size.</param>
        /// <returns>Index of the corresponding image in the default <see cref="ImageList"/>.</returns>
        public static int GetImageIndex(IconNames iconName, int preferredSize)
        {
            return GetImageIndex(Imagelist, iconName.ToString(), preferredSize);
        }

        /// <summary>
        /// Returns the index of an image in the default <see cref="ImageList"/> given it's file name.
        /// </summary>
        /// <param name="filename">The filename of the icon.</param>
        /// <returns>Index of the corresponding image in the default <see cref="ImageList"/>.</returns>
        public static int GetImageIndex([NotNull] string filename)
        {
            return GetImageIndex(filename, Imagelist.ImageSize.Width);
        }

        /// <summary>
        /// Returns the index of an image in the default <see cref="ImageList"/> given it's file name
        /// and the preferred size.
        /// </summary>
        /// <param name="filename">The filename of the icon.</param>
        /// <param name="preferredSize">The preferred size.</param>
        /// <returns>Index of the corresponding image in the default <see cref="ImageList"/>.</returns>
        public static int GetImageIndex([NotNull] string filename, int preferredSize)
        {
            return GetImageIndex(Imagelist, filename, preferredSize);
        }

        /// <summary>
        /// Returns the index of an image in the given <see cref="ImageList"/> given it's <see cref="IconNames"/>.
        /// </summary>
        /// <param name="imageList">The image list.</param>
        /// <param name="iconName">The icon name.</param>
        /// <returns>Index of the corresponding image in the given <see cref="ImageList"/>.</returns>
        public static int GetImageIndex([NotNull] this ImageList imageList, IconNames iconName)
        {
            return GetImageIndex(imageList, iconName, imageList.ImageSize.Width);
        }

        /// <summary>
        /// Returns the index of an image in the given <see cref="ImageList"/> given it's <see cref="IconNames"/>
        /// and the preferred size.
        /// </summary>
        /// <param name="imageList">The image list.</param>
        /// <param name="iconName">The icon name.</param>
        /// <param name="preferredSize">The preferred size.</param>
        /// <returns>Index of the corresponding image in the given <see cref="ImageList"/>.</returns>
        public static int GetImageIndex([NotNull] this ImageList imageList, IconNames iconName, int preferredSize)
        {
            return GetImageIndex(imageList, iconName.ToString(), preferredSize);
        }

        /// <summary>
        /// Returns the index of an image in the given <see cref="ImageList"/> given it's filename.
        /// </summary>
        /// <param name="imageList">The image list.</param>
        /// <param name="filename">The filename of the icon.</param>
        /// <returns>Index of the corresponding image in the given <see cref="ImageList"/>.</returns>
        public static int GetImageIndex([NotNull] this ImageList imageList, [NotNull] string filename)
        {
            return GetImageIndex(imageList, filename, imageList.ImageSize.Width);
        }

        /// <summary>
        /// Returns the index of an image in the given <see cref="ImageList"/> given it's filename
        /// and the preferred size.
        /// </summary>
        /// <param name="imageList">The image list.</param>
        /// <param name="filename">The filename of the icon.</param>
        /// <param name="preferredSize">The preferred size.</param>
        /// <returns>Index of the corresponding image in the given <see cref="ImageList"/>.</returns>
        public static int GetImageIndex([NotNull] this ImageList imageList, [NotNull] string filename, int preferredSize)
        {
            if (string.IsNullOrEmpty(filename))
            {
                // An empty or null name maps to index 0, the Blank image added first by
                // GetImageList.
                return 0;
            }

            bool isIcon;

            if (filename.Contains("."))
            {
                if (filename.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
                {
                    isIcon = true;
                }
                else
                {
                    isIcon = false;
                }

                // The extension is dropped at the last dot, so "pipe.new.png" loads as "pipe.new".
                // A ".ico" file and a bitmap with the same base name then share one cache key.
                filename = filename.Substring(0, filename.LastIndexOf("."));
            }
            else
            {
                // A name with no dot is treated as an icon name, as IconNames values are.
                isIcon = true;
            }

            Dictionary<string, int> hash;
            string key;
            Image image;
            int imageIndex;

            // One lock guards both the per-list index map and the additions to the image list, so
            // two threads asking for the same key cannot append the image twice or record
            // different indices for it.
            lock (indexLock)
            {
                hash = GetIndexHash(imageList);
                // The key joins the name, the list's image width and the requested size with no
                // separator, so "a" at 16 in a 16-pixel list gives "a1616". Different name and
                // size pairs can produce the same text, and the map ignores case, so "Pump" and
                // "pump" share one entry.
                key = filename + imageList.ImageSize.Width + preferredSize;

                if (hash.ContainsKey(key))
                {
                    imageIndex = hash[key];
                }
                else
                {
                    // Icons are loaded at the requested size. Other images go through
                    // Images.GetImage, which does not take the size, so they come back at whatever
                    // size they are.
                    image = isIcon ? IconAsImage.GetIconAsImage(filename, preferredSize) : Images.GetImage(filename, true);

                    // The returned image is compared by reference to IconAsImage.Empty, so only
                    // that exact instance counts as a miss. A miss is not cached, so each later
                    // request for the same key loads it again.
                    if (!ReferenceEquals(image, IconAsImage.Empty))
                    {
                        image = CheckAndAdjustSize(image, imageList.ImageSize.Width);
                        imageList.Images.Add(image);

                        // The new image is the last one in the list, so its index is the count
                        // minus one. This holds only while nothing else adds images to the list
                        // outside this lock.
                        imageIndex = imageList.Images.Count - 1;
                        hash.Add(key, imageIndex);
                    }
                    else
                    {
                        // Index 1 is the Empty image that GetImageList adds second to each list it
                        // creates. For a list made elsewhere, index 1 may be any image, or none at
                        // all.
                        imageIndex = 1;
                    }
                }
            }

            return imageIndex;
        }

        /// <summary>
        /// Gets the image index hash.
        /// </summary>
        /// <param name="imageList">The image list.</param>
        /// <returns>The index hash.</returns>
        [NotNull]
        private static Dictionary<string, int> GetIndexHash([NotNull] ImageList imageList)
        {
            if (imageList is null)
            {
                throw new ArgumentNullException(nameof(imageList));
            }

            Dictionary<string, int> hash;

            // Each image list gets its own name-to-index map, which ignores case. The map keeps a
            // reference to its list, so the list is never released.
            if (!imageIndexHash.TryGetValue(imageList, out hash))
            {
                hash = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                imageIndexHash.Add(imageList, hash);
            }

            return hash;
        }

        /// <summary>
        /// Checks the size and adjust size if necessary.
        /// </summary>
        /// <param name="original">The original.</param>
        /// <param name="requiredSize">Size of the required.</param>
        /// <returns>The adjusted image.</returns>
        [NotNull]
        private static Image CheckAndAdjustSize([NotNull] Image original, int requiredSize)
        {
            if (original is null)
            {
                throw new ArgumentNullException(nameof(original));
            }

            var size = original.Size;

            // An image is left alone if either side already reaches the required size. Only an
            // image smaller in both directions is centred on a transparent square.
            if (size.Height >= requiredSize || original.Size.Width >= requiredSize)
            {
                return original;
            }

            // The offsets centre the image. For example, a 12x12 image in a 16-pixel slot is drawn
            // at (2, 2), and a 13-pixel width gives 1.5.
            var x = (requiredSize - original.Width) / 2f;
            var y = (requiredSize - original.Height) / 2f;

            // The Bitmap constructor creates a 32-bit ARGB bitmap that starts out fully
            // transparent, so the padding stays see-through.
            Bitmap stdSized = new Bitmap(requiredSize, requiredSize);
            using (Graphics g = Graphics.FromImage(stdSized))
            {
                g.DrawImage(original, x, y, original.Width, original.Height);
            }

            return stdSized;
        }
    }
}
