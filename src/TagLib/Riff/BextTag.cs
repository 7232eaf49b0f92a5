using System;
using System.Text.RegularExpressions;

namespace TagLib.Riff
{
    /// <summary>
    /// This class provides a representation of the "Broadcast Audio Extension" used in WAV audio metadata.
    /// </summary>
    public class BextTag : Tag
    {
        /// <summary>
        /// Contains a field to store the file identifier. 
        /// </summary>
        public static readonly string FileIdentifier = "bext";

        /// <summary>
        /// Contains the bext tag description. 
        /// </summary>
        private string description;

        /// <summary>
        /// Contains the bext tag originator name. 
        /// </summary>
        private string originator;

        /// <summary>
        /// Contains the bext tag originator reference string. 
        /// </summary>
        private string originatorReference;

        /// <summary>
        /// Contains the bext tag creation date. 
        /// </summary>
        private string originationDate;

        /// <summary>
        /// Contains the bext tag creation time. 
        /// </summary>
        private string originationTime;

        /// <summary>
        /// Contains the bext tag mumber of samples since midnight. 
        /// </summary>
        private ulong timeReference;

        /// <summary>
        /// Contains the bext tag BWF version. 
        /// </summary>
        public ushort version;

        /// <summary>
        /// Contains the bext tag SMPTE 330M UMID in binary form. 
        /// </summary>
        private ByteVector umid;

        /// <summary>
        /// Contains the bext tag reserved bytes. 
        /// </summary>
        private ByteVector reserved;

        /// <summary>
        /// Contains the bext tag coding history. 
        /// </summary>
        private string codingHistory;

        /// <summary>
        /// Contains the minimum allowable size of a bext tag.
        /// </summary>
        public const uint MinSize = 602;

        /// <summary>
        /// Constructs and initializes a new instance of <see cref="BextTag"/>.
        /// </summary>
        public BextTag()
        {
            Clear();
        }

        /// <summary>
        /// Constructs and initializes a new instance of <see cref="BextTag" /> by reading the contents from an existing
        /// instance of <see cref="TagLib.File" /> at the given position.
        /// </summary>
        /// <param name="file">
        /// A <see cref="TagLib.File" /> object to read the tag data from.
        /// </param>
        /// <param name="position">
        /// The position of the tag in the file.
        /// </param>
        public BextTag(TagLib.File file, long position)
        {
            // Reading requires a file. The file is switched to read mode before any seek.
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            file.Mode = TagLib.File.AccessMode.Read;

            // The position must leave room for the 8-byte chunk header plus MinSize bytes. For a
            // 1000-byte file, the largest accepted position is 1000 - 602 - 8 = 390.
            if (position < 0 || position > file.Length - MinSize - 8)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            file.Seek(position);
            // The chunk header is a 4-character ASCII identifier followed by a 4-byte
            // little-endian body size.
            string ident = file.ReadBlock(4).ToString(StringType.ASCII);
            uint size = file.ReadBlock(4).ToUInt(false);

            if (!ident.Equals(FileIdentifier))
            {
                throw new CorruptFileException("bext tag data does not start with identifier.");
            }

            // The size counts only the body after the 8-byte header, so it is checked against the
            // bytes left from the current position.
            if (size > file.Length - file.Tell)
            {
                throw new CorruptFileException("bext tag size exceeds the length of the file.");
            }

            // The description, originator, dates, time reference, version and UMID occupy the first 412 bytes
            if (size < 412)
            {
                throw new CorruptFileException("bext tag data is too short.");
            }

            // The cast to int is in range because the size was already checked against the
            // remaining file length.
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
            // Fixed layout: description 0-255, originator 256-287, reference 288-319, date
            // 320-329, time 330-337, time reference 338-345 (little-endian), version 346-347, UMID
            // 348-411. Trailing NULs and spaces are trimmed, so field padding is not kept.
            description = data.ToString(StringType.ASCII, 0, 256).TrimEnd(new char[] { '\0', ' ' });
            originator = data.ToString(StringType.ASCII, 256, 32).TrimEnd(new char[] { '\0', ' ' });
            originatorReference = data.ToString(StringType.ASCII, 288, 32).TrimEnd(new char[] { '\0', ' ' });
            originationDate = data.ToString(StringType.ASCII, 320, 10).TrimEnd(new char[] { '\0', ' ' });
            originationTime = data.ToString(StringType.ASCII, 330, 8).TrimEnd(new char[] { '\0', ' ' });
            timeReference = data.Mid(338, 8).ToULong(false);
            version = data.Mid(346, 2).ToUShort(false);
            umid = data.Mid(348, 64);
            // Bodies of 412 to 601 bytes take the short path. If a read here throws, the exception
            // is swallowed and reserved and codingHistory keep their prior values. On the file
            // constructor, which never calls Clear, that prior value is null.
            if (data.Count < MinSize)
            {
                try
                {
                    // The tag is shorter than the minimum size. The tag may have been corrupted, but 
                    // is probably readable. Use what we have already and try to pull the reserved bytes and coding history fields.
                    reserved = data.Mid(412, 180).Resize(190, 0);
                    codingHistory = data.ToString(StringType.ASCII, 592, data.Count - 592).TrimEnd(new char[] { '\0', ' ' });
                }
                catch { }
            }
            else
            {
                // The tag was at least 602 bytes
                reserved = data.Mid(412, 190);
                // Read until the end of the tag is reached
                codingHistory = data.ToString(StringType.ASCII, 602, data.Count - 602).TrimEnd(new char[] { '\0', ' ' });
            }
        }

        /// <summary>
        /// Render the <see cref="BextTag"/> into a <see cref="ByteVector"/>
        /// </summary>
        /// <returns>
        /// A <see cref="ByteVector"/> containing the tag, with padding
        /// </returns>
        public ByteVector Render()
        {
            ByteVector output = new ByteVector();
            ByteVector data = new ByteVector();

            // Pad the strings to their required length 
            data.Add(ByteVector.FromString(description, StringType.ASCII).Resize(256, 0));
            data.Add(ByteVector.FromString(originator, StringType.ASCII).Resize(32, 0));
            data.Add(ByteVector.FromString(originatorReference, StringType.ASCII).Resize(32, 0));
            data.Add(ByteVector.FromString(originationDate, StringType.ASCII).Resize(10, 0));
            data.Add(ByteVector.FromString(originationTime, StringType.ASCII).Resize(8, 0));

            // LittleEndian data
            data.Add(ByteVector.FromULong(timeReference, false));
            data.Add(ByteVector.FromUShort(version, false));
            // An empty UMID is written as 64 zero bytes. A copy is padded, so the field stays empty.
            data.Add(umid.Mid(0, umid.Count).Resize(64, 0));
            // With 190 reserved bytes the fixed part totals 256+32+32+10+8+8+2+64+190 = 602 bytes.
            if (reserved == null)
            {
                reserved = new ByteVector(190);
            }
            data.Add(reserved);

            // Add the coding history
            if (string.IsNullOrEmpty(codingHistory))
            {
                // An empty coding history is written as 256 zero bytes, so the body is always at
                // least 858 bytes.
                data.Add(new ByteVector(256));
            }
            else
            {

                // The order is: CRLF ending, then a terminating NUL, then even length, then the
                // next 256 boundary. For example, "A=PCM" (5 chars) becomes 7, then 8, then 256.
                // These steps modify the field itself, so BextCodingHistory returns the padded
                // text after Render. The NULs of an earlier Render are dropped first, so rendering
                // again gives the same bytes.
                codingHistory = codingHistory.TrimEnd('\0');
                if (!codingHistory.EndsWith("\r\n"))
                {
                    codingHistory = codingHistory + "\r\n";
                }

                if (!codingHistory.EndsWith("\0"))
                {
                    codingHistory = codingHistory + "\0";
                }

                if ((codingHistory.Length % 2) == 1)
                {
                    codingHistory = codingHistory + "\0";
                }

                int restAmount = codingHistory.Length % 256;

                if (restAmount > 0)
                {
                    // Fill in to the next 256 byte boundary
                    codingHistory = codingHistory + new string('\0', 256 - restAmount);
                }

                data.Add(ByteVector.FromString(codingHistory, StringType.ASCII));
            }

            //Add padding
            if (data.Count % 2 == 1)
            {
                data.Add((byte)0);
            }

            // Add the RIFF block header
            output.Add(FileIdentifier);
            // The size excludes the 8-byte identifier and size header.
            output.Add(ByteVector.FromUInt((uint)data.Count, false));
            output.Add(data);
            return output;
        }

        /// <summary>
        /// Gets the tag types contained in the current instance.
        /// </summary>
        /// <value>
        /// Always <see cref="TagTypes.RiffBext" />.
        /// </value>
        public override TagTypes TagTypes => TagTypes.RiffBext;

        #region Derived Properties

        /// <summary>
        /// Gets the title for the media represented by the current instance.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> object containing the title of the media represented by the current
        /// instance or <see langword="null" /> if not present.
        /// </value>
        public override string Title
        {
            get
            {
                // Description parts are joined with ";".
                return string.Join(";", BextDescription);
            }
        }

        /// <summary>
        /// Gets the performers for the media represented by the current instance.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> object containing the performers performing on the media represented by the
        /// current instance or <see langword="null" /> if not present.
        /// </value>
        public override string[] Performers
        {
            get
            {
                // This always returns a single-element array, even when the originator is empty.
                return new string[] { BextOriginator };
            }
        }

        /// <summary>
        /// Gets the media recording date. 
        /// </summary>
        /// <value>
        /// A <see cref="string" /> object containing the media recording date, in format YYYY-MM-DD or <see langword="null" /> if not present.
        /// </value>
        public override string Date
        {
            get
            {
                return BextOriginationDate;
            }
        }

        /// <summary>
        /// Gets the comment for the media represented by the current instance.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> object containing the comments for the media represented by the
        /// current instance or <see langword="null" /> if not present.
        /// </value>
        public override string Comment
        {
            get
            {
                return BextCodingHistory;
            }
        }

        #endregion

        #region BextTag Properties

        /// <summary>
        /// Gets and sets the description of the Broadcast Audio Extension.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> array containing the parts of the description of the current instance.
        /// </value>
        public string[] BextDescription
        {
            get
            {
                // The description can hold two parts separated by NULs. The split yields at most
                // two parts and drops empty ones.
                string[] output = description.Split(new char[] { '\0' }, 2, System.StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < output.Length; i++)
                {
                    output[i] = output[i].TrimEnd(new char[] { '\0', ' ' });
                }

                return output;
            }
            set
            {
                if (value == null || value.Length == 0)
                {
                    description = string.Empty;
                    return;
                }

                // Only the first two elements are used. The first is cut to 63 chars and
                // NUL-padded to 64, so the second part starts at offset 64. For example,
                // ["News","Body"] becomes "News" + 60 NULs + "Body", and the getter returns
                // ["News","Body"]. The caller's array element value[0] is overwritten.
                if (value.Length > 1)
                {
                    if (value[0] != null)
                    {
                        if (value[0].Length >= 64)
                        {
                            value[0] = value[0].Remove(63);
                        }

                        value[0] = value[0].PadRight(64, '\0');
                        description = value[0] + value[1];
                    }
                    else
                    {
                        description = value[1];
                    }

                    // The combined text is limited to the 256-byte description field.
                    if (description.Length > 256)
                    {
                        description = description.Remove(256);
                    }
                }
                else
                {
                    description = value[0];
                    if (description.Length > 256)
                    {
                        description = description.Remove(256);
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the originator of the Broadcast Audio Extension. 
        /// </summary>
        /// <value>
        /// A <see cref="string" /> containing the extension originator, or <see langword="null"/> if it is not present.
        /// </value>
        public string BextOriginator
        {
            get { return originator; }
            set
            {
                // Null is stored as empty. Longer text is cut to the 32-byte field width.
                if (value == null)
                {
                    originator = string.Empty;
                }
                else
                {
                    if (value.Length > 32)
                    {
                        originator = value.Remove(32);
                    }
                    else
                    {
                        originator = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the Broadcast Audio Extension originator reference description string. This field is opaque.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> containing the Broadcast Audio Extension originator reference description string, or <see langword="null"/> if it is not present.
        /// </value>
        public string BextOriginatorReference
        {
            get { return originatorReference; }
            set
            {
                if (value == null)
                {
                    originatorReference = string.Empty;
                }
                else
                {
                    if (value.Length > 32)
                    {
                        originatorReference = value.Remove(32);
                    }
                    else
                    {
                        originatorReference = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the Broadcast Audio Extension origination date.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> containing the Broadcast Audio Extension origination date, in format YYYY-MM-DD.
        /// </value>
        public string BextOriginationDate
        {
            get { return originationDate; }
            set
            {
                // Null or empty falls back to "0000-01-01", the value Clear sets and IsEmpty
                // tests. Accepted input has its separators (space, colon, dot, underscore) turned
                // into "-", so "2020.05.17" becomes "2020-05-17". Render keeps only the first 10
                // bytes.
                if (string.IsNullOrEmpty(value))
                {
                    originationDate = "0000-01-01";
                }
                else
                {
                    if (Regex.IsMatch(value.TrimWithBOM(), "^((\\d{4})|(\\d{4}[-:_\\.\\x20](0[1-9]|1[0-2]))|(\\d{4}[-:_\\.\\x20](0[1-9]|1[0-2])[-:_\\.\\x20](0[1-9]|[12][0-9]|3[01])))$"))
                    {
                        originationDate = value.TrimWithBOM().Replace(' ', '-').Replace(':', '-').Replace('.', '-').Replace('_', '-');
                    }
                    else
                    {
                        originationDate = "0000-01-01";
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the Broadcast Audio Extension origination time.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> containing the Broadcast Audio Extension origination time, in format HH:MM:SS.
        /// </value>
        public string BextOriginationTime
        {
            get { return originationTime; }
            set
            {
                // Null or empty falls back to "00:00:00". Separators (space, dash, dot,
                // underscore) become ":", so "12.30.00" becomes "12:30:00". Render keeps only the
                // first 8 bytes.
                if (string.IsNullOrEmpty(value))
                {
                    originationTime = "00:00:00";
                }
                else
                {
                    if (Regex.IsMatch(value.TrimWithBOM(), "([01]\\d|2[0-3])[-:_\\.\\x20][0-5]\\d[-:_\\.\\x20][0-5]\\d"))
                    {
                        originationTime = value.TrimWithBOM().Replace(' ', ':').Replace('-', ':').Replace('.', ':').Replace('_', ':');
                    }
                    else
                    {
                        originationTime = "00:00:00";
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the Broadcast Audio Extension sample count since midnight.
        /// </summary>
        /// <value>
        /// A <see cref="ulong" /> containing the Broadcast Audio Extension sample count since midnight.
        /// </value>
        public ulong BextTimeReference
        {
            get { return timeReference; }
            set { timeReference = value; }
        }

        /// <summary>
        /// Gets and sets the Broadcast Audio Extension tag BWF version.
        /// </summary>
        /// <value>
        /// A <see cref="ushort" /> containing the Broadcast Audio Extension BWF version.
        /// </value>
        public ushort BextVersion
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Gets and sets the Broadcast Audio Extension SMPTE 330M UMID.
        /// </summary>
        /// <value>
        /// A <see cref="string" /> containing the Broadcast Audio Extension SMPTE 330M UMID in hexadecimal form.
        /// </value>
        public string BextUMID
        {
            // Returns the UMID bytes as hex, which is empty when the UMID is empty.
            get { return umid.ToHexString(); }
            set
            {
                // Null clears the UMID, which Render then writes as 64 zero bytes.
                if (value == null)
                {
                    umid = new ByteVector();
                }
                else
                {
                    umid = ByteVector.FromHexString(value, 64);
                }
            }
        }

        /// <summary>
        /// Gets and sets the Broadcast Audio Extension coding history. 
        /// </summary>
        /// <value>
        /// A <see cref="string" /> containing Broadcast Audio Extension coding history, or <see langword="null"/> if it is not present.
        /// </value>
        public string BextCodingHistory
        {
            get { return codingHistory; }
            set
            {
                // Null or empty is stored as empty. Other text is given a trailing CRLF if it
                // lacks one.
                if (string.IsNullOrEmpty(value))
                {
                    codingHistory = string.Empty;
                }
                else
                {
                    if (!value.EndsWith("\r\n"))
                    {
                        codingHistory = value + "\r\n";
                    }
                    else
                    {
                        codingHistory = value;
                    }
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
                // Version and reserved bytes are not considered. Date and time count as empty only
                // at their Clear defaults, and the UMID only when it has no bytes.
                return (
                    string.IsNullOrEmpty(description) &&
                    string.IsNullOrEmpty(originator) &&
                    string.IsNullOrEmpty(originatorReference) &&
                    string.IsNullOrEmpty(codingHistory) &&
                    originationDate.Equals("0000-01-01") &&
                    originationTime.Equals("00:00:00") &&
                    umid.Count == 0 &&
                    timeReference == 0);
            }
        }

        /// <summary>
        /// Clears the data stored in the current instance.
        /// </summary>
        public override void Clear()
        {
            // The version defaults to 1. Reserved is set to null so that Render writes zero bytes.
            description = originator = originatorReference = codingHistory = string.Empty;
            originationDate = "0000-01-01";
            originationTime = "00:00:00";
            timeReference = 0;
            umid = new ByteVector();
            version = 1;
            reserved = null;
        }
        #endregion
    }
}
