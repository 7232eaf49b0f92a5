using System.IO;

namespace TagLib
{
    public class PictureHelper
    {
        private static readonly System.Drawing.ImageConverter _imageConverter = new System.Drawing.ImageConverter();

        /// <summary>
        /// Encodes any image as PNG whatever its source format. The stream is disposed only after
        /// ToArray has copied its contents, so the returned array stays valid.
        /// </summary>
        public static byte[] CopyImageToPNGByteArray(System.Drawing.Image theImage)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                theImage.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Decodes the bytes with the shared converter. A resolution with a fractional part is
        /// rounded to the nearest whole DPI, so 95.99 becomes 96.
        /// </summary>
        public static System.Drawing.Bitmap GetImageFromByteArray(byte[] byteArray)
        {
            System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)_imageConverter.ConvertFrom(byteArray);

            if (bitmap != null)
            {
                // The comparison is true only when a resolution has a fractional part, so
                // whole-number DPI values are left untouched.
                if (bitmap.HorizontalResolution != (int)bitmap.HorizontalResolution ||
                    bitmap.VerticalResolution != (int)bitmap.VerticalResolution)
                {
                    // Correct a strange glitch that has been observed when converting 
                    //  from a PNG file image created by CopyImageToPNGByteArray() - the dpi value "drifts" 
                    //  slightly away from the nominal integer value
                    bitmap.SetResolution((int)(bitmap.HorizontalResolution + 0.5f),
                        (int)(bitmap.VerticalResolution + 0.5f));
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Read an image from a file directly to a Bitmap
        /// </summary>
        /// <param name="fileName">File to read from</param>
        /// <returns>New image, or null if the file cannot be read or its image cannot be converted</returns>
        public static System.Drawing.Bitmap GetImageFromFile(string fileName)
        {
            // Any failure, whether the file cannot be read or its bytes cannot be decoded, yields
            // null instead of an exception.
            try
            {
                return GetImageFromByteArray(System.IO.File.ReadAllBytes(fileName));
            }
            catch
            {
            }

            return null;
        }
    }
}
