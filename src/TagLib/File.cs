using System.IO;

namespace TagLib
{
    /// <summary>
    /// This class provides read access to a file on disk, from which tags are read.
    /// </summary>
    public class File
    {
        /// <summary>
        /// Indicates how a <see cref="File" /> is accessed.
        /// </summary>
        public enum AccessMode
        {
            /// <summary>
            /// The file is open for reading.
            /// </summary>
            Read,

            /// <summary>
            /// The file is closed.
            /// </summary>
            Closed
        }

        /// <summary>
        /// Contains the path of the file.
        /// </summary>
        private readonly string path;

        /// <summary>
        /// Contains the stream of the file while it is open.
        /// </summary>
        private Stream stream;

        /// <summary>
        /// Constructs and initializes a new instance of <see cref="File" /> for a path. The file
        /// is opened when <see cref="Mode" /> is set to <see cref="AccessMode.Read" />.
        /// </summary>
        /// <param name="path">
        /// A <see cref="string" /> containing the path of the file.
        /// </param>
        public File(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Gets and sets the access mode of the file. Read opens the file, Closed closes it.
        /// </summary>
        public AccessMode Mode
        {
            get { return stream == null ? AccessMode.Closed : AccessMode.Read; }
            set
            {
                if (value == AccessMode.Read && stream == null)
                {
                    stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                else if (value == AccessMode.Closed && stream != null)
                {
                    stream.Dispose();
                    stream = null;
                }
            }
        }

        /// <summary>
        /// Gets the length of the open file in bytes.
        /// </summary>
        public long Length
        {
            get { return stream.Length; }
        }

        /// <summary>
        /// Gets the current position in the open file.
        /// </summary>
        public long Tell
        {
            get { return stream.Position; }
        }

        /// <summary>
        /// Moves to a position counted from the start of the open file.
        /// </summary>
        /// <param name="offset">
        /// The position to move to.
        /// </param>
        public void Seek(long offset)
        {
            stream.Position = offset;
        }

        /// <summary>
        /// Reads the next bytes of the open file.
        /// </summary>
        /// <param name="length">
        /// The number of bytes to read.
        /// </param>
        /// <returns>
        /// A <see cref="ByteVector" /> with the bytes read, fewer than asked at the end of the file.
        /// </returns>
        public ByteVector ReadBlock(int length)
        {
            ByteVector output = new ByteVector();
            int item;
            while (output.Count < length && (item = stream.ReadByte()) >= 0)
            {
                output.Add((byte)item);
            }

            return output;
        }
    }
}
