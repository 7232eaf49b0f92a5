using System;
using System.Text.RegularExpressions;

namespace TagLib.Riff
{
    /// <summary>
    /// This class provides a representation of the "Cart Extension" used in WAV audio files to contain metadata.
    /// </summary>
    public class CartTag : Tag
    {
        /// <summary>
        /// Contains a field to store the file identifier. 
        /// </summary>
        public static readonly string FileIdentifier = "cart";

        /// <summary>
        /// Contains the cart tag version number. 
        /// </summary>
        private string version;

        /// <summary>
        /// Contains the cart tag title. 
        /// </summary>
        private string title;

        /// <summary>
        /// Contains the cart tag original artist. 
        /// </summary>
        private string artist;

        /// <summary>
        /// Contains the cart tag cut identifier. 
        /// </summary>
        private string cutId;

        /// <summary>
        /// Contains the cart tag client identifier. 
        /// </summary>
        private string clientId;

        /// <summary>
        /// Contains the cart tag category name. 
        /// </summary>
        private string category;

        /// <summary>
        /// Contains the cart tag classification string. 
        /// </summary>
        private string classification;

        /// <summary>
        /// Contains the cart tag out cut name/event identifier. 
        /// </summary>
        private string outCue;

        /// <summary>
        /// Contains the cart tag start date. 
        /// </summary>
        private string startDate;

        /// <summary>
        /// Contains the cart tag start time. 
        /// </summary>
        private string startTime;

        /// <summary>
        /// Contains the cart tag end date. 
        /// </summary>
        private string endDate;

        /// <summary>
        /// Contains the cart tag end time. 
        /// </summary>
        private string endTime;

        /// <summary>
        /// Contains the cart tag producer application identifier. 
        /// </summary>
        private string producerAppId;

        /// <summary>
        /// Contains the cart tag producer application version number. 
        /// </summary>
        private string producerAppVersion;

        /// <summary>
        /// Contains the cart tag user-defined information. 
        /// </summary>
        private string userDef;

        /// <summary>
        /// Contains the cart tag short.term level reference. 
        /// </summary>
        private int levelReference;

        /// <summary>
        /// Contains the cart tag custom timer 1 usage. 
        /// </summary>
        private string timer1Usage;

        /// <summary>
        /// Contains the cart tag custom timer 1 value. 
        /// </summary>
        private uint timer1Value;

        /// <summary>
        /// Contains the cart tag custom timer 2 usage. 
        /// </summary>
        private string timer2Usage;

        /// <summary>
        /// Contains the cart tag custom timer 2 value. 
        /// </summary>
        private uint timer2Value;

        /// <summary>
        /// Contains the cart tag custom timer 3 usage. 
        /// </summary>
        private string timer3Usage;

        /// <summary>
        /// Contains the cart tag custom timer 3 value. 
        /// </summary>
        private uint timer3Value;

        /// <summary>
        /// Contains the cart tag custom timer 4 usage. 
        /// </summary>
        private string timer4Usage;

        /// <summary>
        /// Contains the cart tag custom timer 4 value. 
        /// </summary>
        private uint timer4Value;

        /// <summary>
        /// Contains the cart tag custom timer 5 usage. 
        /// </summary>
        private string timer5Usage;

        /// <summary>
        /// Contains the cart tag custom timer 5 value. 
        /// </summary>
        private uint timer5Value;

        /// <summary>
        /// Contains the cart tag custom timer 6 usage. 
        /// </summary>
        private string timer6Usage;

        /// <summary>
        /// Contains the cart tag custom timer 6 value. 
        /// </summary>
        private uint timer6Value;

        /// <summary>
        /// Contains the cart tag custom timer 7 usage. 
        /// </summary>
        private string timer7Usage;

        /// <summary>
        /// Contains the cart tag custom timer 7 value. 
        /// </summary>
        private uint timer7Value;

        /// <summary>
        /// Contains the cart tag custom timer 8 usage. 
        /// </summary>
        private string timer8Usage;

        /// <summary>
        /// Contains the cart tag custom timer 8 value. 
        /// </summary>
        private uint timer8Value;

        /// <summary>
        /// Contains the cart tag reserved bytes. 
        /// </summary>
        private ByteVector reserved;

        /// <summary>
        /// Contains the cart tag URL string. 
        /// </summary>
        private string url;

        /// <summary>
        /// Contains the cart tag string of additional tag text information. 
        /// </summary>
        private string tagText;

        /// <summary>
        /// Contains the minimum allowable size of a cart tag.
        /// </summary>
        public const uint MinSize = 2048;


        /// <summary>
        /// Constructs and initializes a new instance of <see cref="CartTag"/>.
        /// </summary>
        public CartTag()
        {
            Clear();
        }

        /// <summary>
        /// Constructs and initializes a new instance of <see cref="CartTag" /> by reading the contents from an existing
        /// instance of <see cref="TagLib.File" /> at the given position.
        /// </summary>
        /// <param name="file">
        /// A <see cref="TagLib.File" /> object to read the tag data from.
        /// </param>
        /// <param name="position">
        /// The position of the tag in the file.
        /// </param>
        public CartTag(TagLib.File file, long position)
        {
            // Reading requires a file. The file is switched to read mode before any seek.
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            file.Mode = TagLib.File.AccessMode.Read;

            // The position must leave room for the 8-byte header plus the 2048-byte fixed part.
            // For a 5000-byte file, the largest accepted position is 2944.
            if (position < 0 || position > file.Length - MinSize - 8)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            file.Seek(position);
            string ident = file.ReadBlock(4).ToString(StringType.ASCII);
            // The body size is little-endian and excludes the 8-byte header.
            uint size = file.ReadBlock(4).ToUInt(false);

            if (!ident.Equals(FileIdentifier))
            {
                throw new CorruptFileException("cart tag data does not start with identifier.");
            }

            // The size is checked against the bytes remaining after the header. This also keeps
            // the int cast below in range.
            if (size > file.Length - file.Tell)
            {
                throw new CorruptFileException("cart tag size exceeds the length of the file.");
            }

            // Unlike the bext chunk, the whole 2048-byte fixed part is required.
            if (size < MinSize)
            {
                throw new CorruptFileException("cart tag data is too short.");
            }

            ByteVector data = file.ReadBlock((int)size);
            Parse(data);
        }

        /// <summary>
        /// Parses a <see cref="ByteVector" /> containing the tag contents and loads it into the abstract fields. 
        /// </summary>
        /// <param name="data">
        /// A <see cref="ByteVector" /> with the data to be parsed. Position 0 should be directly after the
        /// size of the chunk.
        /// </param>
        private void Parse(ByteVector data)
        {
            // Fixed layout: version 0-3, seven 64-byte texts 4-451, start date/time 452-469, end
            // date/time 470-487, producer ID, producer version and user text 488-679, level
            // 680-683, eight timers 684-747, reserved 748-1023, URL 1024-2047.
            version = data.ToString(StringType.ASCII, 0, 4).TrimEnd(new char[] { '\0', ' ' });
            title = data.ToString(StringType.ASCII, 4, 64).TrimEnd(new char[] { '\0', ' ' });
            artist = data.ToString(StringType.ASCII, 68, 64).TrimEnd(new char[] { '\0', ' ' });
            cutId = data.ToString(StringType.ASCII, 132, 64).TrimEnd(new char[] { '\0', ' ' });
            clientId = data.ToString(StringType.ASCII, 196, 64).TrimEnd(new char[] { '\0', ' ' });
            category = data.ToString(StringType.ASCII, 260, 64).TrimEnd(new char[] { '\0', ' ' });
            classification = data.ToString(StringType.ASCII, 324, 64).TrimEnd(new char[] { '\0', ' ' });
            outCue = data.ToString(StringType.ASCII, 388, 64).TrimEnd(new char[] { '\0', ' ' });
            startDate = data.ToString(StringType.ASCII, 452, 10).TrimEnd(new char[] { '\0', ' ' });
            startTime = data.ToString(StringType.ASCII, 462, 8).TrimEnd(new char[] { '\0', ' ' });
            endDate = data.ToString(StringType.ASCII, 470, 10).TrimEnd(new char[] { '\0', ' ' });
            endTime = data.ToString(StringType.ASCII, 480, 8).TrimEnd(new char[] { '\0', ' ' });
            producerAppId = data.ToString(StringType.ASCII, 488, 64).TrimEnd(new char[] { '\0', ' ' });
            producerAppVersion = data.ToString(StringType.ASCII, 552, 64).TrimEnd(new char[] { '\0', ' ' });
            userDef = data.ToString(StringType.ASCII, 616, 64).TrimEnd(new char[] { '\0', ' ' });
            // The level is read as unsigned and cast to int, so values above int.MaxValue become
            // negative. Render casts back, so the four bytes round-trip unchanged.
            levelReference = (int)data.Mid(680, 4).ToUInt(false);
            timer1Usage = data.ToString(StringType.ASCII, 684, 4).TrimEnd(new char[] { '\0', ' ' });
            timer1Value = data.Mid(688, 4).ToUInt(false);
            timer2Usage = data.ToString(StringType.ASCII, 692, 4).TrimEnd(new char[] { '\0', ' ' });
            timer2Value = data.Mid(696, 4).ToUInt(false);
            timer3Usage = data.ToString(StringType.ASCII, 700, 4).TrimEnd(new char[] { '\0', ' ' });
            timer3Value = data.Mid(704, 4).ToUInt(false);
            timer4Usage = data.ToString(StringType.ASCII, 708, 4).TrimEnd(new char[] { '\0', ' ' });
            timer4Value = data.Mid(712, 4).ToUInt(false);
            timer5Usage = data.ToString(StringType.ASCII, 716, 4).TrimEnd(new char[] { '\0', ' ' });
            timer5Value = data.Mid(720, 4).ToUInt(false);
            timer6Usage = data.ToString(StringType.ASCII, 724, 4).TrimEnd(new char[] { '\0', ' ' });
            timer6Value = data.Mid(728, 4).ToUInt(false);
            timer7Usage = data.ToString(StringType.ASCII, 732, 4).TrimEnd(new char[] { '\0', ' ' });
            timer7Value = data.Mid(736, 4).ToUInt(false);
            timer8Usage = data.ToString(StringType.ASCII, 740, 4).TrimEnd(new char[] { '\0', ' ' });
            timer8Value = data.Mid(744, 4).ToUInt(false);
            reserved = data.Mid(748, 276);
            url = data.ToString(StringType.ASCII, 1024, 1024).TrimEnd(new char[] { '\0', ' ' });
            // Tag text is the rest of the body, which is empty when the size is exactly 2048.
            tagText = data.ToString(StringType.ASCII, 2048, data.Count - 2048).TrimEnd(new char[] { '\0', ' ' });
        }

        /// <summary>
        /// Render the <see cref="CartTag"/> into a <see cref="ByteVector"/>
        /// </summary>
        /// <returns>
        /// A <see cref="ByteVector"/> containing the tag, with padding
        /// </returns>
        public ByteVector Render()
        {
            ByteVector output = new ByteVector();
            ByteVector data = new ByteVector();

            // Pad the strings to their required length 
            data.Add(ByteVector.FromString(version, StringType.ASCII).Resize(4, 0));
            data.Add(ByteVector.FromString(title, StringType.ASCII).Resize(64, 0));
            data.Add(ByteVector.FromString(artist, StringType.ASCII).Resize(64, 0));
            data.Add(ByteVector.FromString(cutId, StringType.ASCII).Resize(64, 0));
            data.Add(ByteVector.FromString(clientId, StringType.ASCII).Resize(64, 0));
            data.Add(ByteVector.FromString(category, StringType.ASCII).Resize(64, 0));
            data.Add(ByteVector.FromString(classification, StringType.ASCII).Resize(64, 0));
            data.Add(ByteVector.FromString(outCue, StringType.ASCII).Resize(64, 0));
            data.Add(ByteVector.FromString(startDate, StringType.ASCII).Resize(10, 0));
            data.Add(ByteVector.FromString(startTime, StringType.ASCII).Resize(8, 0));
            data.Add(ByteVector.FromString(endDate, StringType.ASCII).Resize(10, 0));
            data.Add(ByteVector.FromString(endTime, StringType.ASCII).Resize(8, 0));
            data.Add(ByteVector.FromString(producerAppId, StringType.ASCII).Resize(64, 0));
            data.Add(ByteVector.FromString(producerAppVersion, StringType.ASCII).Resize(64, 0));
            data.Add(ByteVector.FromString(userDef, StringType.ASCII).Resize(64, 0));
            data.Add(ByteVector.FromUInt((uint)levelReference, false));
            data.Add(ByteVector.FromString(timer1Usage, StringType.ASCII).Resize(4, 0));
            data.Add(ByteVector.FromUInt(timer1Value, false));
            data.Add(ByteVector.FromString(timer2Usage, StringType.ASCII).Resize(4, 0));
            data.Add(ByteVector.FromUInt(timer2Value, false));
            data.Add(ByteVector.FromString(timer3Usage, StringType.ASCII).Resize(4, 0));
            data.Add(ByteVector.FromUInt(timer3Value, false));
            data.Add(ByteVector.FromString(timer4Usage, StringType.ASCII).Resize(4, 0));
            data.Add(ByteVector.FromUInt(timer4Value, false));
            data.Add(ByteVector.FromString(timer5Usage, StringType.ASCII).Resize(4, 0));
            data.Add(ByteVector.FromUInt(timer5Value, false));
            data.Add(ByteVector.FromString(timer6Usage, StringType.ASCII).Resize(4, 0));
            data.Add(ByteVector.FromUInt(timer6Value, false));
            data.Add(ByteVector.FromString(timer7Usage, StringType.ASCII).Resize(4, 0));
            data.Add(ByteVector.FromUInt(timer7Value, false));
            data.Add(ByteVector.FromString(timer8Usage, StringType.ASCII).Resize(4, 0));
            data.Add(ByteVector.FromUInt(timer8Value, false));
            // Reserved is 276 zero bytes when unset, which keeps the URL at offset 1024.
            if (reserved == null)
            {
                reserved = new ByteVector(276);
            }
            data.Add(reserved);
            data.Add(ByteVector.FromString(url, StringType.ASCII).Resize(1024, 0));

            // Add the tag string
            if (string.IsNullOrEmpty(tagText))
            {
                // Empty tag text is written as 256 zero bytes, so the body is always at least 2304
                // bytes.
                data.Add(new ByteVector(256));
            }
            else
            {
                // The text is NUL-terminated, made even, then padded to a multiple of 256. A
                // 300-char text becomes 301, then 302, then 512. Unlike coding history, no CRLF is
                // added. These steps modify the field itself, so CartTagText returns the padded
                // text after Render.
                if (!tagText.EndsWith("\0"))
                {
                    tagText = tagText + "\0";
                }

                if ((tagText.Length % 2) == 1)
                {
                    tagText = tagText + "\0";
                }

                int restAmount = tagText.Length % 256;

                if (restAmount > 0)
                {
                    // Fill in to the next 256 byte boundary
                    tagText = tagText + new string('\0', 256 - restAmount);
                }

                data.Add(ByteVector.FromString(tagText, StringType.ASCII));
            }

            //Add padding
            if (data.Count % 2 == 1)
            {
                data.Add((byte)0);
            }

            // Add the RIFF block header
            output.Add(FileIdentifier);
            output.Add(ByteVector.FromUInt((uint)data.Count, false));
            output.Add(data);
            return output;
        }

        /// <summary>
        /// Gets the tag types contained in the current instance.
        /// </summary>
        /// <value>
        /// Always <see cref="TagTypes.RiffCart" />.
        /// </value>
        public override TagTypes TagTypes => TagTypes.RiffCart;

        #region Derived Properties

        /// <summary>
        /// Gets the title for the media represented by the current instance.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> object containing the title of the media represented by the current
        /// instance.
        /// </value>
        public override string Title
        {
            get { return CartTitle; }
        }

        /// <summary>
        /// Gets the performers for the media represented by the current instance.
        /// </summary>
        /// <value>
        /// A <see cref="string[]" /> object containing the performers performing on the media represented by the
        /// current instance, or <see langword="null" /> if it is not present.
        /// </value>
        public override string[] Performers
        {
            get
            {
                // This always returns a single-element array, even when the artist is empty.
                return new string[] { CartArtist };
            }
        }

        /// <summary>
        /// Gets the album for the media represented by the current instance.
        /// </summary>
        /// <value>A <see cref="string" /> object containing the album name of the media represented by the
        /// current instance or <see langword="null" /> if not present.</value>
        public override string Album
        {
            // Album is taken from the cut ID.
            get { return CartCutID; }
        }

        /// <summary>
        /// Gets the group classification for the media represented by the current instance.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> object containing the group classification for the media represented by the
        /// current instance or <see langword="null" /> if not present.
        /// </value>
        public override string Grouping
        {
            get { return CartClassification; }
        }

        /// <summary>
        /// Gets the comment for the media represented by the current instance.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> object containing the comment for the media represented by the
        /// current instance or <see langword="null" /> if not present.
        /// </value>
        public override string Comment
        {
            get { return CartTagText; }
        }

        /// <summary>
        /// Gets the genres for the media represented by the current instance.
        /// </summary>
        /// <value>
        /// A <see cref="string[]" /> object containing the genres of the media represented by the current
        /// instance or <see langword="null" /> if not present.
        /// </value>
        public override string[] Genres
        {
            // This always returns a single-element array, even when the category is empty.
            get { return new string[] { CartCategory }; }
        }

        /// <summary>
        /// Gets the name of the application that encoded the media represented by the current
        /// instance.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> object containing the name of the application that encoded the media
        /// represented by the current instance or <see langword="null" /> if not present.
        /// </value>
        public override string EncodedBy
        {
            get { return CartProducerAppID; }
        }
        #endregion

        #region CartTag Properties

        /// <summary>
        /// Gets and sets the version of the CartTag.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the CartTag version.
        /// </value>
        public string CartVersion
        {
            get { return version; }
            set
            {
                // The result is always exactly 4 chars. Shorter input is right-filled with '0' and
                // longer input is cut, so "1" becomes "1000". Clear does not touch the version.
                if (string.IsNullOrEmpty(value))
                {
                    version = "0000";
                }
                else
                {
                    version = (value + "0000").Substring(0, 4);
                }
            }
        }

        /// <summary>
        /// Gets and sets the title of the CD or other programme source.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the title of the CD or other programme source.
        /// </value>
        public string CartTitle
        {
            get { return title; }
            set
            {
                if (value == null)
                {
                    title = string.Empty;
                }
                else
                {
                    // Null is stored as empty. Longer text is cut to the 64-byte field width.
                    if (value.Length > 64)
                    {
                        title = value.Remove(64);
                    }
                    else
                    {
                        title = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the the original artist of the music recording.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the original artist of the music recording.
        /// </value>
        public string CartArtist
        {
            get { return artist; }
            set
            {
                if (value == null)
                {
                    artist = string.Empty;
                }
                else
                {
                    if (value.Length > 64)
                    {
                        artist = value.Remove(64);
                    }
                    else
                    {
                        artist = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the CD track number or other identification.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the CD track number, or other identification.
        /// </value>
        public string CartCutID
        {
            get { return cutId; }
            set
            {
                if (value == null)
                {
                    cutId = string.Empty;
                }
                else
                {
                    if (value.Length > 64)
                    {
                        cutId = value.Remove(64);
                    }
                    else
                    {
                        cutId = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the client name (for billing reference).
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the client name (for billing reference).
        /// </value>
        public string CartClientID
        {
            get { return clientId; }
            set
            {
                if (value == null)
                {
                    clientId = string.Empty;
                }
                else
                {
                    if (value.Length > 64)
                    {
                        clientId = value.Remove(64);
                    }
                    else
                    {
                        clientId = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the category name for this recording.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the category name for this recording.
        /// </value>
        public string CartCategory
        {
            get { return category; }
            set
            {
                if (value == null)
                {
                    category = string.Empty;
                }
                else
                {
                    if (value.Length > 64)
                    {
                        category = value.Remove(64);
                    }
                    else
                    {
                        category = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the classification.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the classification.
        /// </value>
        public string CartClassification
        {
            get { return classification; }
            set
            {
                if (value == null)
                {
                    classification = string.Empty;
                }
                else
                {
                    if (value.Length > 64)
                    {
                        classification = value.Remove(64);
                    }
                    else
                    {
                        classification = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the outcue.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the outcue.
        /// </value>
        public string CartOutCue
        {
            get { return outCue; }
            set
            {
                if (value == null)
                {
                    outCue = string.Empty;
                }
                else
                {
                    if (value.Length > 64)
                    {
                        outCue = value.Remove(64);
                    }
                    else
                    {
                        outCue = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the start date for this recording.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing start date for this recording.
        /// </value>
        public string CartStartDate
        {
            get { return startDate; }
            set
            {
                if (value == null)
                {
                    startDate = string.Empty;
                }
                else
                {
                    // Null and empty both store empty. Unlike the bext date, an empty value is
                    // kept instead of being replaced.
                    if (value == string.Empty)
                    {
                        startDate = value;
                    }
                    else
                    {
                        // Separators (space, colon, dot, underscore) become "-". Input that fails
                        // the pattern falls back to "1900-01-01". Render keeps only the first 10
                        // bytes.
                        if (Regex.IsMatch(value.TrimWithBOM(), "^((\\d{4})|(\\d{4}[-:_\\.\\x20](0[1-9]|1[0-2]))|(\\d{4}[-:_\\.\\x20](0[1-9]|1[0-2])[-:_\\.\\x20](0[1-9]|[12][0-9]|3[01])))$"))
                        {
                            startDate = value.TrimWithBOM().Replace(' ', '-').Replace(':', '-').Replace('.', '-').Replace('_', '-');
                        }
                        else
                        {
                            startDate = "1900-01-01";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the start time for this recording.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the start time for this recording.
        /// </value>
        public string CartStartTime
        {
            get { return startTime; }
            set
            {
                if (value == null)
                {
                    startTime = string.Empty;
                }
                else
                {
                    if (value == string.Empty)
                    {
                        startTime = value;
                    }
                    else
                    {
                        // Separators (space, dash, dot, underscore) become ":". Input that fails
                        // the pattern falls back to "00:00:00". Render keeps 8 bytes.
                        if (Regex.IsMatch(value.TrimWithBOM(), "([01]\\d|2[0-3])[-:_\\.\\x20][0-5]\\d[-:_\\.\\x20][0-5]\\d"))
                        {
                            startTime = value.TrimWithBOM().Replace(' ', ':').Replace('-', ':').Replace('.', ':').Replace('_', ':');
                        }
                        else
                        {
                            startTime = "00:00:00";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the end date for this recording.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the end date for this recording.
        /// </value>
        public string CartEndDate
        {
            get { return endDate; }
            set
            {
                if (value == null)
                {
                    endDate = string.Empty;
                }
                else
                {
                    if (value == string.Empty)
                    {
                        endDate = value;
                    }
                    else
                    {
                        // A failing end date falls back to "9999-12-31". Together with the end
                        // time fallback of "23:59:59", a bad end leaves the window open.
                        if (Regex.IsMatch(value.TrimWithBOM(), "^((\\d{4})|(\\d{4}[-:_\\.\\x20](0[1-9]|1[0-2]))|(\\d{4}[-:_\\.\\x20](0[1-9]|1[0-2])[-:_\\.\\x20](0[1-9]|[12][0-9]|3[01])))$"))
                        {
                            endDate = value.TrimWithBOM().Replace(' ', '-').Replace(':', '-').Replace('.', '-').Replace('_', '-');
                        }
                        else
                        {
                            endDate = "9999-12-31";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the end time for this recording.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the end time for this recording.
        /// </value>
        public string CartEndTime
        {
            get { return endTime; }
            set
            {
                if (value == null)
                {
                    endTime = string.Empty;
                }
                else
                {
                    if (value == string.Empty)
                    {
                        endTime = value;
                    }
                    else
                    {
                        // A failing end time falls back to "23:59:59", the last second of the day.
                        if (Regex.IsMatch(value.TrimWithBOM(), "([01]\\d|2[0-3])[-:_\\.\\x20][0-5]\\d[-:_\\.\\x20][0-5]\\d"))
                        {
                            endTime = value.TrimWithBOM().Replace(' ', ':').Replace('-', ':').Replace('.', ':').Replace('_', ':');
                        }
                        else
                        {
                            endTime = "23:59:59";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the application identifier.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the application identifier.
        /// </value>
        public string CartProducerAppID
        {
            get { return producerAppId; }
            set
            {
                if (value == null)
                {
                    producerAppId = string.Empty;
                }
                else
                {
                    if (value.Length > 64)
                    {
                        producerAppId = value.Remove(64);
                    }
                    else
                    {
                        producerAppId = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the version number of the application identifier.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the version number of the application identifier.
        /// </value>
        public string CartProducerAppVersion
        {
            get { return producerAppVersion; }
            set
            {
                if (value == null)
                {
                    producerAppVersion = string.Empty;
                }
                else
                {
                    if (value.Length > 64)
                    {
                        producerAppVersion = value.Remove(64);
                    }
                    else
                    {
                        producerAppVersion = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets additional user defined text.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing additional user defined text.
        /// </value>
        public string CartUserDef
        {
            get { return userDef; }
            set
            {
                if (value == null)
                {
                    userDef = string.Empty;
                }
                else
                {
                    if (value.Length > 64)
                    {
                        userDef = value.Remove(64);
                    }
                    else
                    {
                        userDef = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the default short-term playback level reference.
        /// </summary>
        /// <value>
        /// An <see cref="int" /> value containing the default short-term playback level reference.
        /// </value>
        public int LevelReference
        {
            get { return levelReference; }
            // There is no range check. The value is stored as 4 little-endian bytes with the int
            // bits kept as they are.
            set { levelReference = value; }
        }

        /// <summary>
        /// Gets and sets the custom timer usage.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the custom timer usage.
        /// </value>
        public string CartTimer1Usage
        {
            get { return timer1Usage; }
            set
            {
                if (value == null)
                {
                    timer1Usage = string.Empty;
                }
                else
                {
                    // Timer usage fits a 4-byte field, so longer text is cut to 4 chars.
                    if (value.Length > 4)
                    {
                        timer1Usage = value.Remove(4);
                    }
                    else
                    {
                        timer1Usage = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the custom timer value.
        /// </summary>
        /// <value>
        /// A <see cref="uint" /> value containing the custom timer value.
        /// </value>
        public uint CartTimer1Value
        {
            get { return timer1Value; }
            set { timer1Value = value; }
        }

        /// <summary>
        /// Gets and sets the custom timer usage.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the custom timer usage.
        /// </value>
        public string CartTimer2Usage
        {
            get { return timer2Usage; }
            set
            {
                if (value == null)
                {
                    timer2Usage = string.Empty;
                }
                else
                {
                    if (value.Length > 4)
                    {
                        timer2Usage = value.Remove(4);
                    }
                    else
                    {
                        timer2Usage = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the custom timer value.
        /// </summary>
        /// <value>
        /// A <see cref="uint" /> value containing the custom timer value.
        /// </value>
        public uint CartTimer2Value
        {
            get { return timer2Value; }
            set { timer2Value = value; }
        }

        /// <summary>
        /// Gets and sets the custom timer usage.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the custom timer usage.
        /// </value>
        public string CartTimer3Usage
        {
            get { return timer3Usage; }
            set
            {
                if (value == null)
                {
                    timer3Usage = string.Empty;
                }
                else
                {
                    if (value.Length > 4)
                    {
                        timer3Usage = value.Remove(4);
                    }
                    else
                    {
                        timer3Usage = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the custom timer value.
        /// </summary>
        /// <value>
        /// A <see cref="uint" /> value containing the custom timer value.
        /// </value>
        public uint CartTimer3Value
        {
            get { return timer3Value; }
            set { timer3Value = value; }
        }

        /// <summary>
        /// Gets and sets the custom timer usage.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the custom timer usage.
        /// </value>
        public string CartTimer4Usage
        {
            get { return timer4Usage; }
            set
            {
                if (value == null)
                {
                    timer4Usage = string.Empty;
                }
                else
                {
                    if (value.Length > 4)
                    {
                        timer4Usage = value.Remove(4);
                    }
                    else
                    {
                        timer4Usage = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the custom timer value.
        /// </summary>
        /// <value>
        /// A <see cref="uint" /> value containing the custom timer value.
        /// </value>
        public uint CartTimer4Value
        {
            get { return timer4Value; }
            set { timer4Value = value; }
        }

        /// <summary>
        /// Gets and sets the custom timer usage.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the custom timer usage.
        /// </value>
        public string CartTimer5Usage
        {
            get { return timer5Usage; }
            set
            {
                if (value == null)
                {
                    timer5Usage = string.Empty;
                }
                else
                {
                    if (value.Length > 4)
                    {
                        timer5Usage = value.Remove(4);
                    }
                    else
                    {
                        timer5Usage = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the custom timer value.
        /// </summary>
        /// <value>
        /// A <see cref="uint" /> value containing the custom timer value.
        /// </value>
        public uint CartTimer5Value
        {
            get { return timer5Value; }
            set { timer5Value = value; }
        }

        /// <summary>
        /// Gets and sets the custom timer usage.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the custom timer usage.
        /// </value>
        public string CartTimer6Usage
        {
            get { return timer6Usage; }
            set
            {
                if (value == null)
                {
                    timer6Usage = string.Empty;
                }
                else
                {
                    if (value.Length > 4)
                    {
                        timer6Usage = value.Remove(4);
                    }
                    else
                    {
                        timer6Usage = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the custom timer value.
        /// </summary>
        /// <value>
        /// A <see cref="uint" /> value containing the custom timer value.
        /// </value>
        public uint CartTimer6Value
        {
            get { return timer6Value; }
            set { timer6Value = value; }
        }

        /// <summary>
        /// Gets and sets the custom timer usage.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the custom timer usage.
        /// </value>
        public string CartTimer7Usage
        {
            get { return timer7Usage; }
            set
            {
                if (value == null)
                {
                    timer7Usage = string.Empty;
                }
                else
                {
                    if (value.Length > 4)
                    {
                        timer7Usage = value.Remove(4);
                    }
                    else
                    {
                        timer7Usage = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the custom timer value.
        /// </summary>
        /// <value>
        /// A <see cref="uint" /> value containing the custom timer value.
        /// </value>
        public uint CartTimer7Value
        {
            get { return timer7Value; }
            set { timer7Value = value; }
        }

        /// <summary>
        /// Gets and sets the custom timer usage.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the custom timer usage.
        /// </value>
        public string CartTimer8Usage
        {
            get { return timer8Usage; }
            set
            {
                if (value == null)
                {
                    timer8Usage = string.Empty;
                }
                else
                {
                    if (value.Length > 4)
                    {
                        timer8Usage = value.Remove(4);
                    }
                    else
                    {
                        timer8Usage = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the custom timer value.
        /// </summary>
        /// <value>
        /// A <see cref="uint" /> value containing the custom timer value.
        /// </value>
        public uint CartTimer8Value
        {
            get { return timer8Value; }
            set { timer8Value = value; }
        }

        /// <summary>
        /// Gets and sets the URL.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing the URL.
        /// </value>
        public string CartURL
        {
            get { return url; }
            set
            {
                if (value == null)
                {
                    url = string.Empty;
                }
                else
                {
                    // Text is cut to the 1024-byte URL field.
                    if (value.Length > 1024)
                    {
                        url = value.Remove(1024);
                    }
                    else
                    {
                        url = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets additional tag text information.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> value containing additional tag text information.
        /// </value>
        public string CartTagText
        {
            get { return tagText; }
            set
            {
                // There is no length limit. Render pads the text to a multiple of 256 bytes.
                if (string.IsNullOrEmpty(value))
                {
                    tagText = string.Empty;
                }
                else
                {
                    tagText = value;
                }
            }
        }

        #endregion

        #region Overrides Methods

        /// <summary>
        /// Gets whether or not the current object contains any values.
        /// </summary>
        /// <value>
        /// Returns <see langword="true" /> if no values are present in the current instance. Otherwise,
        /// returns <see langword="false" />.
        /// </value>
        public override bool IsEmpty
        {
            get
            {
                // Dates, times, timer values, level reference, version and reserved bytes are not
                // considered.
                return
                    (
                        string.IsNullOrEmpty(title) &&
                        string.IsNullOrEmpty(artist) &&
                        string.IsNullOrEmpty(cutId) &&
                        string.IsNullOrEmpty(clientId) &&
                        string.IsNullOrEmpty(producerAppId) &&
                        string.IsNullOrEmpty(producerAppVersion) &&
                        string.IsNullOrEmpty(outCue) &&
                        string.IsNullOrEmpty(userDef) &&
                        string.IsNullOrEmpty(category) &&
                        string.IsNullOrEmpty(classification) &&
                        string.IsNullOrEmpty(timer1Usage) &&
                        string.IsNullOrEmpty(timer2Usage) &&
                        string.IsNullOrEmpty(timer3Usage) &&
                        string.IsNullOrEmpty(timer4Usage) &&
                        string.IsNullOrEmpty(timer5Usage) &&
                        string.IsNullOrEmpty(timer6Usage) &&
                        string.IsNullOrEmpty(timer7Usage) &&
                        string.IsNullOrEmpty(timer8Usage) &&
                        string.IsNullOrEmpty(url) &&
                        string.IsNullOrEmpty(tagText)
                    );
            }
        }

        /// <summary>
        /// Clears the data stored in the current instance.
        /// </summary>
        public override void Clear()
        {
            // Dates and times are cleared to empty rather than the setter fallbacks. The level
            // reference defaults to 32768.
            title = artist = cutId = clientId = producerAppId = producerAppVersion = outCue = userDef = category = classification = url = userDef = tagText = string.Empty;
            startDate = startTime = endDate = endTime = string.Empty;
            timer1Usage = timer2Usage = timer3Usage = timer4Usage = timer5Usage = timer6Usage = timer7Usage = timer8Usage = string.Empty;
            timer1Value = timer2Value = timer3Value = timer4Value = timer5Value = timer6Value = timer7Value = timer8Value = 0;
            levelReference = 32768;
            reserved = null;
        }

        #endregion
    }
}
