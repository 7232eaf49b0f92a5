using System;

namespace TagLib
{
    /// <summary>
    /// This exception is thrown when the data being read does not have the expected structure.
    /// </summary>
    public class CorruptFileException : Exception
    {
        /// <summary>
        /// Constructs and initializes a new instance of <see cref="CorruptFileException" /> with a
        /// message.
        /// </summary>
        /// <param name="message">
        /// A <see cref="string" /> describing what is wrong with the data.
        /// </param>
        public CorruptFileException(string message)
            : base(message)
        {
        }
    }
}
