using System;

namespace TagLib
{
    /// <summary>
    /// Indicates the types of tags a <see cref="Tag" /> object holds.
    /// </summary>
    [Flags]
    public enum TagTypes
    {
        /// <summary>
        /// The RIFF "Broadcast Audio Extension" (bext) chunk.
        /// </summary>
        RiffBext = 1,

        /// <summary>
        /// The RIFF "Cart Extension" (cart) chunk.
        /// </summary>
        RiffCart = 2
    }

    /// <summary>
    /// This abstract class provides the general members of a media tag. A member that a tag does
    /// not map returns <see langword="null" />.
    /// </summary>
    public abstract class Tag
    {
        /// <summary>
        /// Gets the tag types contained in the current instance.
        /// </summary>
        public abstract TagTypes TagTypes { get; }

        /// <summary>
        /// Gets the title for the media represented by the current instance.
        /// </summary>
        public virtual string Title
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the performers for the media represented by the current instance.
        /// </summary>
        public virtual string[] Performers
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the recording date for the media represented by the current instance.
        /// </summary>
        public virtual string Date
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the comment for the media represented by the current instance.
        /// </summary>
        public virtual string Comment
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the album for the media represented by the current instance.
        /// </summary>
        public virtual string Album
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the grouping for the media represented by the current instance.
        /// </summary>
        public virtual string Grouping
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the genres for the media represented by the current instance.
        /// </summary>
        public virtual string[] Genres
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the name of the application that encoded the media represented by the current
        /// instance.
        /// </summary>
        public virtual string EncodedBy
        {
            get { return null; }
        }

        /// <summary>
        /// Gets whether or not the current instance contains any values.
        /// </summary>
        public abstract bool IsEmpty { get; }

        /// <summary>
        /// Clears the values stored in the current instance.
        /// </summary>
        public abstract void Clear();
    }
}
