using System;
using System.Drawing;
using System.Reflection;
using TagLib.Riff;

namespace TagLib.Example
{
    /// <summary>
    /// Prints the bext and cart chunks of a WAV file, or the size and resolution of an image file.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Reads the file named by the first argument and prints what the library finds in it.
        /// </summary>
        /// <param name="args">
        /// The path of a WAV or image file.
        /// </param>
        /// <returns>
        /// 0 when the file was read, otherwise 1.
        /// </returns>
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: mono Example.exe FILE");
                return 1;
            }

            try
            {
                if (System.IO.File.Exists(args[0]))
                {
                    TagLib.File file = new TagLib.File(args[0]);
                    file.Mode = TagLib.File.AccessMode.Read;
                    try
                    {
                        ByteVector header = file.ReadBlock(12);
                        if (header.Count == 12 && header.ToString(StringType.ASCII, 0, 4) == "RIFF" && header.ToString(StringType.ASCII, 8, 4) == "WAVE")
                        {
                            PrintChunks(file);
                            return 0;
                        }
                    }
                    finally
                    {
                        file.Mode = TagLib.File.AccessMode.Closed;
                    }
                }

                return PrintImage(args[0]);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
                return 1;
            }
        }

        /// <summary>
        /// Walks the chunks after the RIFF header and prints each bext and cart chunk.
        /// </summary>
        private static void PrintChunks(TagLib.File file)
        {
            int found = 0;
            long position = 12;
            while (position + 8 <= file.Length)
            {
                file.Seek(position);
                string ident = file.ReadBlock(4).ToString(StringType.ASCII);
                uint size = file.ReadBlock(4).ToUInt(false);

                Tag tag = null;
                if (ident == BextTag.FileIdentifier)
                {
                    tag = new BextTag(file, position);
                }
                else if (ident == CartTag.FileIdentifier)
                {
                    tag = new CartTag(file, position);
                }

                if (tag != null)
                {
                    found++;
                    Console.WriteLine("[" + ident + "]");
                    foreach (PropertyInfo property in tag.GetType().GetProperties())
                    {
                        object value = property.GetValue(tag);
                        string[] values = value as string[];
                        Console.WriteLine("  " + property.Name + ": " + (values != null ? string.Join("; ", values) : value));
                    }
                }

                // The body is padded to an even length.
                position += 8 + size + (size % 2);
            }

            if (found == 0)
            {
                Console.WriteLine("The file has no bext or cart chunk.");
            }
        }

        /// <summary>
        /// Prints the size and resolution of an image file and the size of its PNG encoding.
        /// </summary>
        private static int PrintImage(string path)
        {
            using (Bitmap image = PictureHelper.GetImageFromFile(path))
            {
                if (image == null)
                {
                    Console.WriteLine(path + " is not a readable image.");
                    return 1;
                }

                Console.WriteLine("Size: " + image.Width + " x " + image.Height + " pixels");
                Console.WriteLine("DPI: " + image.HorizontalResolution + " x " + image.VerticalResolution);
                Console.WriteLine("PNG: " + PictureHelper.CopyImageToPNGByteArray(image).Length + " bytes");
                return 0;
            }
        }
    }
}
