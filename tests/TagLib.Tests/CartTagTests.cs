/*
 * Tests that CartTag round-trips through Render and the file-reading constructor, with a 2048-byte
 * fixed part after the 8-byte header and the tag text rendered after it. They pin field offsets
 * and widths, the default level reference of 32768 for a new or cleared tag, and the mapping onto
 * the general Tag members. They also cover the constructor's rejection of a null file, an
 * out-of-range position or a bad header, and setters that cut text, pad the version to four
 * characters and normalise dates. Cart dates fall back differently from bext: empty or null stays
 * empty, and unparseable start and end values get distinct bounds.
 */
using System;
using TagLib.Riff;
using Xunit;

namespace TagLib.Tests
{
    public class CartTagTests
    {
        /// <summary>
        /// Only timers 1 and 8 are set, which exercises the first and last of the eight timer
        /// slots. The level reference is negative to check signed storage.
        /// </summary>
        private static CartTag Filled()
        {
            CartTag tag = new CartTag();
            tag.CartVersion = "0101";
            tag.CartTitle = "Morning Show";
            tag.CartArtist = "Band";
            tag.CartCutID = "CUT42";
            tag.CartClientID = "Client";
            tag.CartCategory = "Music";
            tag.CartClassification = "Pop";
            tag.CartOutCue = "Fade";
            tag.CartStartDate = "2020-05-17";
            tag.CartStartTime = "06:00:00";
            tag.CartEndDate = "2021-05-17";
            tag.CartEndTime = "23:00:00";
            tag.CartProducerAppID = "Producer";
            tag.CartProducerAppVersion = "1.2";
            tag.CartUserDef = "User";
            tag.LevelReference = -5;
            tag.CartTimer1Usage = "SEC1";
            tag.CartTimer1Value = 48000;
            tag.CartTimer8Usage = "EOD";
            tag.CartTimer8Value = 96000;
            tag.CartURL = "http://localhost/cart";
            tag.CartTagText = new string('t', 300);
            return tag;
        }

        /// <summary>
        /// Same pattern as the bext tests: ChunkFile.Read supplies the File and position to the
        /// constructor in the lambda.
        /// </summary>
        private static CartTag Read(byte[] chunk, long position = ChunkFile.Position)
        {
            return ChunkFile.Read(chunk, position, (file, at) => new CartTag(file, at));
        }

        [Fact]
        public void ReadsRenderedChunkFromFile()
        {
            CartTag tag = Read(ChunkFile.Bytes(Filled().Render()));

            Assert.Equal("0101", tag.CartVersion);
            Assert.Equal("Morning Show", tag.CartTitle);
            Assert.Equal("Band", tag.CartArtist);
            Assert.Equal("CUT42", tag.CartCutID);
            Assert.Equal("Client", tag.CartClientID);
            Assert.Equal("Music", tag.CartCategory);
            Assert.Equal("Pop", tag.CartClassification);
            Assert.Equal("Fade", tag.CartOutCue);
            Assert.Equal("2020-05-17", tag.CartStartDate);
            Assert.Equal("06:00:00", tag.CartStartTime);
            Assert.Equal("2021-05-17", tag.CartEndDate);
            Assert.Equal("23:00:00", tag.CartEndTime);
            Assert.Equal("Producer", tag.CartProducerAppID);
            Assert.Equal("1.2", tag.CartProducerAppVersion);
            Assert.Equal("User", tag.CartUserDef);
            Assert.Equal(-5, tag.LevelReference);
            Assert.Equal("SEC1", tag.CartTimer1Usage);
            Assert.Equal(48000u, tag.CartTimer1Value);
            Assert.Equal("EOD", tag.CartTimer8Usage);
            Assert.Equal(96000u, tag.CartTimer8Value);
            Assert.Equal("http://localhost/cart", tag.CartURL);
            Assert.Equal(new string('t', 300), tag.CartTagText);
        }

        [Fact]
        public void RendersHeaderFixedPartAndPaddedTagText()
        {
            ByteVector data = Filled().Render();

            // 300 chars + NUL + even pad = 302, padded to 512.
            Assert.Equal(8 + 2048 + 512, data.Count);
            Assert.Equal("cart", data.ToString(StringType.ASCII, 0, 4));
            // The little-endian size excludes the header: 2048 + 512 = 2560.
            Assert.Equal((uint)(data.Count - 8), data.Mid(4, 4).ToUInt(false));
            // The 4-character version comes first, then the title, whose text ends in NUL padding.
            Assert.Equal("0101Morning Show\0", data.ToString(StringType.ASCII, 8, 17));
            // Start date, start time, end date and end time sit back to back from 452, as 10 + 8 +
            // 10 + 8 = 36 bytes.
            Assert.Equal("2020-05-1706:00:002021-05-1723:00:00", data.ToString(StringType.ASCII, 8 + 452, 36));
            // The signed level reference is stored as its 32-bit two's-complement pattern, so -5
            // reads back as 0xFFFFFFFB.
            Assert.Equal(unchecked((uint)-5), data.Mid(8 + 680, 4).ToUInt(false));
            // Timers take 8 bytes each (4 usage, 4 value), so timer 8 starts at 740 and its value
            // at 744.
            Assert.Equal("EOD\0", data.ToString(StringType.ASCII, 8 + 740, 4));
            Assert.Equal(96000u, data.Mid(8 + 744, 4).ToUInt(false));
            Assert.Equal("http://localhost/cart\0", data.ToString(StringType.ASCII, 8 + 1024, 22));
            Assert.Equal("tt\0\0", data.ToString(StringType.ASCII, 8 + 2048 + 298, 4));
        }

        [Fact]
        public void NewTagWithUnsetVersionRenders()
        {
            // An unset version renders as four NUL bytes, not "0000", and the default level
            // reference is 32768.
            ByteVector data = new CartTag().Render();

            Assert.Equal(8 + 2048 + 256, data.Count);
            Assert.Equal("\0\0\0\0", data.ToString(StringType.ASCII, 8, 4));
            Assert.Equal(32768u, data.Mid(8 + 680, 4).ToUInt(false));
        }

        [Fact]
        public void MapsGeneralTagMembers()
        {
            CartTag tag = new CartTag();
            Assert.True(tag.IsEmpty);

            tag.CartTimer1Usage = "SEC1";
            Assert.False(tag.IsEmpty);

            tag = Filled();
            Assert.Equal(TagTypes.RiffCart, tag.TagTypes);
            Assert.Equal("Morning Show", tag.Title);
            Assert.Equal(new string[] { "Band" }, tag.Performers);
            Assert.Equal("CUT42", tag.Album);
            Assert.Equal("Pop", tag.Grouping);
            Assert.Equal(new string('t', 300), tag.Comment);
            Assert.Equal(new string[] { "Music" }, tag.Genres);
            Assert.Equal("Producer", tag.EncodedBy);

            tag.Clear();
            Assert.True(tag.IsEmpty);
            // Clear resets the level reference to 32768, not 0, and the tag still counts as empty.
            Assert.Equal(32768, tag.LevelReference);
        }

        [Fact]
        public void ConstructorRejectsNullFile()
        {
            Assert.Throws<ArgumentNullException>(() => new CartTag(null, 0));
        }

        [Theory]
        [InlineData(-1)]
        [InlineData(ChunkFile.Position + 1)]
        public void ConstructorRejectsPositionWithoutRoomForChunk(long position)
        {
            // The fixed part is 2048 bytes, so one past the default position leaves too little
            // file. -1 is negative.
            Assert.Throws<ArgumentOutOfRangeException>(() => Read(ChunkFile.Chunk("cart", 2048, new byte[2048]), position));
        }

        [Theory]
        [InlineData("carx", 2048u)]
        [InlineData("cart", 2049u)]
        [InlineData("cart", 2047u)]
        public void ConstructorRejectsCorruptChunk(string ident, uint size)
        {
            // A wrong identifier and sizes one above and one below 2048 are rejected.
            Assert.Throws<CorruptFileException>(() => Read(ChunkFile.Chunk(ident, size, new byte[2048])));
        }

        [Fact]
        public void SettersCutTextToFieldWidths()
        {
            CartTag tag = new CartTag();
            tag.CartTitle = new string('a', 70);
            tag.CartTimer1Usage = "ABCDE";
            tag.CartURL = new string('u', 1100);

            // Widths: title 64, timer usage 4, URL 1024.
            Assert.Equal(new string('a', 64), tag.CartTitle);
            Assert.Equal("ABCD", tag.CartTimer1Usage);
            Assert.Equal(new string('u', 1024), tag.CartURL);
        }

        [Theory]
        [InlineData("1", "1000")]
        [InlineData("12345", "1234")]
        [InlineData("", "0000")]
        public void VersionIsAlwaysFourChars(string value, string expected)
        {
            CartTag tag = new CartTag();
            // Short input is padded on the right with '0' ("1" becomes "1000"). Long input keeps
            // its first four characters. Empty gives "0000".
            tag.CartVersion = value;

            Assert.Equal(expected, tag.CartVersion);
        }

        [Theory]
        [InlineData("\uFEFF2020.05 17", "06.00_00", "2020-05-17", "06:00:00", "2020-05-17", "06:00:00")]
        [InlineData("May", "noon", "1900-01-01", "00:00:00", "9999-12-31", "23:59:59")]
        [InlineData("", "", "", "", "", "")]
        [InlineData(null, null, "", "", "", "")]
        public void DateAndTimeSettersNormaliseSeparatorsOrFallBack(string date, string time, string startDate, string startTime, string endDate, string endTime)
        {
            CartTag tag = new CartTag();
            // Dots, spaces and underscores become the standard separators after the BOM is
            // dropped. Unparseable input falls back to 1900-01-01 00:00:00 for start and
            // 9999-12-31 23:59:59 for end, while empty or null stays empty.
            tag.CartStartDate = tag.CartEndDate = date;
            tag.CartStartTime = tag.CartEndTime = time;

            Assert.Equal(new string[] { startDate, startTime, endDate, endTime }, new string[] { tag.CartStartDate, tag.CartStartTime, tag.CartEndDate, tag.CartEndTime });
        }
    }
}
