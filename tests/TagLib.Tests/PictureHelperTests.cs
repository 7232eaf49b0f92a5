/*
 * Tests PictureHelper's conversions between bitmaps, PNG bytes and files: encoding a bitmap to PNG
 * and decoding it back, rounding a fractional resolution on decode, and loading from a path. Each
 * test disposes the bitmaps it gets back.
 */
using System;
using System.Drawing;
using Xunit;

namespace TagLib.Tests
{
    public class PictureHelperTests
    {
        // A 2x1 PNG whose pHYs chunk says 3779 pixels per metre (95.99 DPI).
        private const string FractionalDpiPng = "iVBORw0KGgoAAAANSUhEUgAAAAIAAAABCAIAAAB7QOjdAAAACXBIWXMAAA7DAAAOwwHHb6hkAAAADUlEQVR4nGP4z8AARAAI/gH/xp559wAAAABJRU5ErkJggg==";

        [Fact]
        public void EncodesImageAsPng()
        {
            using (Bitmap image = new Bitmap(5, 3))
            {
                byte[] png = PictureHelper.CopyImageToPNGByteArray(image);

                // The first eight bytes must be the standard PNG signature, so the output is real
                // PNG data and not some other format.
                Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, new ArraySegment<byte>(png, 0, 8));
                using (Bitmap decoded = PictureHelper.GetImageFromByteArray(png))
                {
                    Assert.Equal(new Size(5, 3), decoded.Size);
                }
            }
        }

        [Fact]
        public void RoundsFractionalDpi()
        {
            using (Bitmap image = PictureHelper.GetImageFromByteArray(Convert.FromBase64String(FractionalDpiPng)))
            {
                Assert.Equal(new Size(2, 1), image.Size);
                // Rounding turns 95.99 into 96; truncating would give 95 and fail here.
                Assert.Equal(96f, image.HorizontalResolution);
                Assert.Equal(96f, image.VerticalResolution);
            }
        }

        [Fact]
        public void ReadsImageFileOrGivesNull()
        {
            string path = System.IO.Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllBytes(path, Convert.FromBase64String(FractionalDpiPng));
                using (Bitmap image = PictureHelper.GetImageFromFile(path))
                {
                    Assert.Equal(new Size(2, 1), image.Size);
                }

                // Overwriting the same temporary file keeps the cleanup below covering it;
                // unreadable content must give null rather than an exception.
                System.IO.File.WriteAllText(path, "not an image");
                Assert.Null(PictureHelper.GetImageFromFile(path));
                // A path that was never created must also give null.
                Assert.Null(PictureHelper.GetImageFromFile(path + ".missing"));
            }
            finally
            {
                // Runs even when an assertion fails.
                System.IO.File.Delete(path);
            }
        }
    }
}
