/*
 * Tests the image catalogue, which loads icons and pictures from a Pics folder beside the folder
 * of its assembly. The helpers write real icon files in the standard ICO layout and PNG pictures
 * into that folder. The tests check that names match without regard to case or extension, that
 * sized requests pick the nearest image, and that results are cached after the first load. Unknown
 * names return shared empty placeholders, and image lists assign fixed indexes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Autodesk.Map.IM.ImageResources.Desktop;
using Xunit;

namespace Tests.ImageResources
{
    public class ImageResourcesTests
    {
        // The catalogue's picture folder: ..\Pics beside the folder of its assembly.
        private static readonly string Pics = Path.Combine(Path.GetDirectoryName(typeof(Icons).Assembly.Location), "..", "Pics");

        /// <summary>Writes an .ico with one opaque single-colour image per size into the picture folder.</summary>
        private static void WriteIcon(string name, params (int Size, Color Colour)[] images)
        {
            // The folder may not exist beside the test assembly.
            Directory.CreateDirectory(Pics);
            using (var writer = new BinaryWriter(File.Create(Path.Combine(Pics, name + ".ico"))))
            {
                // ICO header: reserved 0, type 1 (icon), then the image count as a 16-bit value at
                // byte 4, which ImageCount reads back.
                writer.Write((short)0); writer.Write((short)1); writer.Write((short)images.Length);
                // Image data starts after the 6-byte header and one 16-byte directory entry per
                // image, so two images start at 38.
                int offset = 6 + 16 * images.Length;
                foreach (var image in images)
                {
                    // A 40-byte bitmap header, 4 bytes per pixel, then a 1-bit mask whose rows are
                    // padded to 32 bits. For size 16 that is 40+1024+64=1128, so the second image
                    // of a pair starts at 38+1128=1166.
                    int length = 40 + image.Size * image.Size * 4 + (image.Size + 31) / 32 * 4 * image.Size;
                    // Width and height are single bytes here, so this helper handles sizes up to
                    // 255 only.
                    writer.Write((byte)image.Size); writer.Write((byte)image.Size); writer.Write((short)0);
                    // One plane, 32 bits per pixel, then the byte length and the offset of this
                    // image's data.
                    writer.Write((short)1); writer.Write((short)32); writer.Write(length); writer.Write(offset);
                    offset += length;
                }
                foreach (var image in images)
                {
                    // The height is written doubled because the bitmap height counts both the
                    // colour rows and the mask rows.
                    writer.Write(40); writer.Write(image.Size); writer.Write(image.Size * 2);
                    writer.Write((short)1); writer.Write((short)32); writer.Write(new byte[24]);
                    for (int i = 0; i < image.Size * image.Size; i++)
                    {
                        // Pixels are stored blue, green, red, then alpha 255, which makes them
                        // opaque.
                        writer.Write(image.Colour.B); writer.Write(image.Colour.G); writer.Write(image.Colour.R); writer.Write((byte)255);
                    }
                    // An all-zero mask, so no pixel is made transparent.
                    writer.Write(new byte[(image.Size + 31) / 32 * 4 * image.Size]);
                }
            }
        }

        /// <summary>
        /// Writes PNG content under whatever file name is given, including an .ico name, to show
        /// that the lookup does not treat it as an icon.
        /// </summary>
        private static string WritePicture(string fileName, int size, Color colour)
        {
            Directory.CreateDirectory(Pics);
            using (var bitmap = new Bitmap(size, size))
            {
                using (var g = Graphics.FromImage(bitmap)) { g.Clear(colour); }
                bitmap.Save(Path.Combine(Pics, fileName), ImageFormat.Png);
            }
            return fileName;
        }

        private static int ImageCount(Icon icon)
        {
            using (var stream = new MemoryStream())
            {
                icon.Save(stream);
                // Reads the image count from the saved header.
                return BitConverter.ToUInt16(stream.ToArray(), 4);
            }
        }

        [Fact]
        public void WindowIconComesFromThePictureFolderOnceAndIsThenCached()
        {
            WriteIcon("Generate", (16, Color.Red), (32, Color.Blue));

            // The first request loads the file; the later assertions show the same instance
            // returned.
            var icon = Icons.GetWindowIcon(IconNames.Generate);

            Assert.NotSame(Icons.GetIcon("no_such_icon_anywhere"), icon);
            // Case and the .ico extension are ignored when matching names.
            Assert.Same(icon, Icons.GetIcon("GENERATE.ico"));
            // A leading slash is accepted, and the size picks the 16-pixel image.
            Assert.Equal(16, Icons.GetIcon("/Generate", 16).Width);
            File.Delete(Path.Combine(Pics, "Generate.ico"));
            // Still reported after the file is gone, because the icon is held in the cache.
            Assert.True(Icons.IconExists("generate"));
        }

        [Fact]
        public void SizedIconIsTheNearestImageOfTheFile()
        {
            WriteIcon("img015_sized", (16, Color.Red), (32, Color.Blue));

            // 30 is 2 from 32 and 14 from 16, so the 32 image, which is blue, is taken.
            Assert.Equal(32, Icons.GetIcon("img015_sized", 30).Width);
            Assert.Equal(Color.Blue.ToArgb(), Icons.GetIcon("img015_sized", 30).ToBitmap().GetPixel(5, 5).ToArgb());
            // 20 is 4 from 16 and 12 from 32, so the 16 image is taken, alone.
            Assert.Equal(16, Icons.GetIcon("img015_sized", 20).Width);
            Assert.Equal(1, ImageCount(Icons.GetIcon("img015_sized", 20)));
            // Outside 10 to 512 the icon keeps all its images.
            Assert.Equal(2, ImageCount(Icons.GetIcon("img015_sized", 600)));
        }

        [Fact]
        public void UnknownNamesGiveTheSharedEmptyIconAndEmptyNamesTheBlankOne()
        {
            var empty = Icons.GetIcon("img015_missing_one");

            Assert.False(Icons.IconExists("img015_missing_one"));
            // Every unknown name, with or without a size, gives one shared empty icon.
            Assert.Same(empty, Icons.GetIcon("img015_missing_two", 32));
            Assert.Same(empty, Icons.GetWindowIcon(IconNames.AutoSurfDef));
            Assert.NotSame(empty, Icons.GetIcon(""));
            // An empty name gives the blank icon, which is the same as asking for "blank".
            Assert.Same(Icons.GetIcon(""), Icons.GetIcon("blank"));
        }

        [Fact]
        public void IconAsImageIsTheIconsBitmapAtSixteenPixels()
        {
            WriteIcon("AbscissaShift", (16, Color.Green), (32, Color.Blue));

            var image = IconAsImage.AbscissaShift;

            Assert.Equal(16, image.Width);
            // The 16-pixel green image is used, not the 32-pixel one.
            Assert.Equal(Color.Green.ToArgb(), image.GetPixel(3, 3).ToArgb());
            Assert.Same(image, IconAsImage.GetIconAsImage("abscissashift.ico"));
            // A missing name gives the shared empty image.
            Assert.Same(IconAsImage.Empty, IconAsImage.GetIconAsImage("img015_missing_image", 16));
            Assert.NotNull(IconAsImage.Empty);
            Assert.NotNull(IconAsImage.GetIconAsImage("", 16));
        }

        [Fact]
        public void WpfIconStreamHoldsTheOneSizedImage()
        {
            // WPFIcons.Success32 decodes what Icons.GetIcon(Success, 32) saves (WPF itself does not run here).
            WriteIcon("Success", (16, Color.Green), (32, Color.Green), (48, Color.Green));

            Assert.True(Icons.IconExists(IconNames.Success.ToString()));
            var icon = Icons.GetIcon(IconNames.Success.ToString(), 32);
            // A 32-pixel request keeps only that image of the three.
            Assert.Equal(1, ImageCount(icon));
            Assert.Equal(32, icon.Height);
        }

        [Fact]
        public void ImageComesFromThePictureFolderWithoutItsExtension()
        {
            WritePicture("ChevronUp.png", 12, Color.Yellow);
            WritePicture("img015_icon_only.ico", 12, Color.Yellow);

            var image = Images.GetImage(ImageNames.ChevronUp);

            Assert.Equal(Color.Yellow.ToArgb(), image.GetPixel(6, 6).ToArgb());
            // Lookups ignore case and extension, and return the cached instance.
            Assert.Same(image, Images.GetImage("chevronup.PNG"));
            Assert.True(Images.ImageExists("ChevronUp.jpg"));
            // A file with an .ico name is not found as a picture, even though it holds PNG
            // content.
            Assert.Same(IconAsImage.Empty, Images.GetImage("img015_icon_only"));
            Assert.Same(IconAsImage.Empty, Images.GetImage("img015_missing_picture"));
        }

        [Fact]
        public void ImageListIndexesAreAppendedOnceAndMissesPointAtTheEmptyImage()
        {
            WriteIcon("img015_listed", (16, Color.Red), (24, Color.Blue));
            // Lists are per size, and the same list comes back for the same size.
            var list = ImageListProvider.GetImageList(24);

            int index = list.GetImageIndex("img015_listed");

            // Indexes 0 and 1 are taken by the blank and empty entries, so the first added image
            // gets 2 and the count becomes 3.
            Assert.Equal(2, index);
            Assert.Equal(3, list.Images.Count);
            // Asking again, even under another case with an extension, returns the same index
            // without appending.
            Assert.Equal(index, list.GetImageIndex("IMG015_LISTED.ico", 24));
            // A miss points at index 1 rather than appending a new image.
            Assert.Equal(1, list.GetImageIndex("img015_not_listed"));
            Assert.Equal(0, list.GetImageIndex(""));
            Assert.Same(list, ImageListProvider.GetImageList(24));
        }
    }
}
