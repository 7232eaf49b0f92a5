/*
 * Tests that BextTag round-trips through Render and the file-reading constructor, and that its
 * byte layout puts each field at a fixed offset in a 602-byte fixed part after the 8-byte chunk
 * header. They also cover how it maps onto the general Tag members, which arguments and chunk
 * headers the constructor rejects, and how it reads a body shorter than 602 bytes. They check how
 * setters cut text to field widths, normalise date and time separators, and end the coding history
 * with CRLF. Read passes the rendered or hand-built bytes through ChunkFile, so each case reads
 * from a real File at a known position.
 */
using System;
using System.Text;
using TagLib.Riff;
using Xunit;

namespace TagLib.Tests
{
    public class BextTagTests
    {
        /// <summary>
        /// Twelve repeats of five bytes plus four bytes give 128 hex digits, i.e. 64 bytes, the
        /// UMID width the render test checks at offset 348.
        /// </summary>
        private static readonly string Umid = string.Concat(System.Linq.Enumerable.Repeat("060a2b34ff", 12)) + "01020304";

        /// <summary>
        /// Every field gets a value, so a reader that skips or shifts a field fails. The time
        /// reference has eight distinct bytes, so a byte-order error shows. The 300-character
        /// coding history is longer than the 256-byte tail an empty tag renders.
        /// </summary>
        private static BextTag Filled()
        {
            BextTag tag = new BextTag();
            tag.BextDescription = new string[] { "News", "Body" };
            tag.BextOriginator = "Studio";
            tag.BextOriginatorReference = "REF01";
            tag.BextOriginationDate = "2020-05-17";
            tag.BextOriginationTime = "12:30:00";
            tag.BextTimeReference = 0x0102030405060708;
            tag.BextVersion = 2;
            tag.BextUMID = Umid;
            tag.BextCodingHistory = new string('h', 300);
            return tag;
        }

        /// <summary>
        /// The lambda builds the tag from the File and position ChunkFile.Read hands it, so a test
        /// can move the position away from the default to hit the range check.
        /// </summary>
        private static BextTag Read(byte[] chunk, long position = ChunkFile.Position)
        {
            return ChunkFile.Read(chunk, position, (file, at) => new BextTag(file, at));
        }

        [Fact]
        public void ReadsRenderedChunkFromFile()
        {
            BextTag tag = Read(ChunkFile.Bytes(Filled().Render()));

            Assert.Equal(new string[] { "News", "Body" }, tag.BextDescription);
            Assert.Equal("Studio", tag.BextOriginator);
            Assert.Equal("REF01", tag.BextOriginatorReference);
            Assert.Equal("2020-05-17", tag.BextOriginationDate);
            Assert.Equal("12:30:00", tag.BextOriginationTime);
            Assert.Equal(0x0102030405060708UL, tag.BextTimeReference);
            Assert.Equal(2, tag.BextVersion);
            Assert.Equal(Umid, tag.BextUMID);
            // The setter appended CRLF, so the round trip returns the text with it.
            Assert.Equal(new string('h', 300) + "\r\n", tag.BextCodingHistory);
        }

        [Fact]
        public void RendersHeaderFixedPartAndPaddedCodingHistory()
        {
            ByteVector data = Filled().Render();

            // 300 chars + CRLF + NUL + even pad = 304, padded to 512.
            Assert.Equal(8 + 602 + 512, data.Count);
            Assert.Equal("bext", data.ToString(StringType.ASCII, 0, 4));
            // The size field is little-endian and excludes the 8-byte header: 602 + 512 = 1114.
            Assert.Equal((uint)(data.Count - 8), data.Mid(4, 4).ToUInt(false));
            Assert.Equal("Studio\0", data.ToString(StringType.ASCII, 8 + 256, 7));
            Assert.Equal("2020-05-1712:30:00", data.ToString(StringType.ASCII, 8 + 320, 18));
            // Offsets follow from the widths: date 320..329, time 330..337, then the 8-byte
            // little-endian time reference at 338 and the 2-byte version at 346.
            Assert.Equal(0x0102030405060708UL, data.Mid(8 + 338, 8).ToULong(false));
            Assert.Equal(2, data.Mid(8 + 346, 2).ToUShort(false));
            Assert.Equal(Umid, data.Mid(8 + 348, 64).ToHexString());
            Assert.Equal("hh\r\n\0\0", data.ToString(StringType.ASCII, 8 + 602 + 298, 6));

            // An empty coding history still renders a 256-byte zero tail.
            ByteVector empty = new BextTag().Render();
            Assert.Equal(8 + 602 + 256, empty.Count);
            Assert.Equal(new ByteVector(256).ToHexString(), empty.Mid(8 + 602, 256).ToHexString());
        }

        [Fact]
        public void MapsGeneralTagMembers()
        {
            BextTag tag = new BextTag();
            Assert.True(tag.IsEmpty);

            tag.BextOriginator = "Studio";
            Assert.False(tag.IsEmpty);

            tag = Filled();
            Assert.Equal(TagTypes.RiffBext, tag.TagTypes);
            // Title joins the description lines with ';'. Comment is the coding history including
            // the appended CRLF.
            Assert.Equal("News;Body", tag.Title);
            Assert.Equal(new string[] { "Studio" }, tag.Performers);
            Assert.Equal("2020-05-17", tag.Date);
            Assert.Equal(new string('h', 300) + "\r\n", tag.Comment);

            tag.Clear();
            Assert.True(tag.IsEmpty);
        }

        [Fact]
        public void ConstructorRejectsNullFile()
        {
            Assert.Throws<ArgumentNullException>(() => new BextTag(null, 0));
        }

        [Theory]
        [InlineData(-1)]
        [InlineData(ChunkFile.Position + 1)]
        public void ConstructorRejectsPositionWithoutRoomForChunk(long position)
        {
            // -1 is negative, and one past the default position leaves the file one byte short of
            // the 8 + 602 bytes.
            Assert.Throws<ArgumentOutOfRangeException>(() => Read(ChunkFile.Chunk("bext", 602, new byte[602]), position));
        }

        [Theory]
        [InlineData("bexx", 602u)]
        [InlineData("bext", 603u)]
        [InlineData("bext", 411u)]
        public void ConstructorRejectsCorruptChunk(string ident, uint size)
        {
            // Cases: a wrong identifier, a size one past the 602-byte body supplied, and a size of
            // 411, which ends one byte before the UMID's end at 412, whereas 500 in the next test
            // is accepted.
            Assert.Throws<CorruptFileException>(() => Read(ChunkFile.Chunk(ident, size, new byte[602])));
        }

        [Theory]
        [InlineData(596, "AB")]
        [InlineData(500, null)]
        public void ReadsShortBodyAsFarAsItGoes(int size, string codingHistory)
        {
            // The bytes after the body belong to the next chunk, so the file still has room for 602.
            byte[] body = new byte[602];
            Encoding.ASCII.GetBytes("Studio").CopyTo(body, 256);
            Encoding.ASCII.GetBytes("AB").CopyTo(body, 592);
            // "next" starts at 596, outside a 596-byte body, and the expected coding history for
            // size 596 is only "AB".
            Encoding.ASCII.GetBytes("next").CopyTo(body, 596);

            BextTag tag = Read(ChunkFile.Chunk("bext", (uint)size, body));

            Assert.Equal("Studio", tag.BextOriginator);
            Assert.Equal(codingHistory, tag.BextCodingHistory);
        }

        [Fact]
        public void SettersCutTextToFieldWidths()
        {
            BextTag tag = new BextTag();
            tag.BextDescription = new string[] { new string('a', 70), new string('b', 300) };
            tag.BextOriginator = new string('o', 40);

            // 63 + 192 plus one separator make 256, the offset where the originator starts. The
            // originator is 32 wide, as 256 + 32 + 32 reaches the date at 320.
            Assert.Equal(new string[] { new string('a', 63), new string('b', 192) }, tag.BextDescription);
            Assert.Equal(new string('o', 32), tag.BextOriginator);
        }

        [Theory]
        [InlineData("2020.05.17", "12.30.00", "2020-05-17", "12:30:00")]
        [InlineData("\uFEFF2020_05 17", "12-30_00", "2020-05-17", "12:30:00")]
        [InlineData("", null, "0000-01-01", "00:00:00")]
        [InlineData("May", "noon", "0000-01-01", "00:00:00")]
        public void DateAndTimeSettersNormaliseSeparatorsOrFallBack(string date, string time, string expectedDate, string expectedTime)
        {
            // Dots, underscores, spaces and dashes are accepted as separators, and a leading BOM
            // is dropped. Empty, null or unparseable input falls back to 0000-01-01 and 00:00:00,
            // not to an empty string.
            BextTag tag = new BextTag();
            tag.BextOriginationDate = date;
            tag.BextOriginationTime = time;

            Assert.Equal(expectedDate, tag.BextOriginationDate);
            Assert.Equal(expectedTime, tag.BextOriginationTime);
        }

        [Theory]
        [InlineData("A=PCM", "A=PCM\r\n")]
        [InlineData("A=PCM\r\n", "A=PCM\r\n")]
        public void CodingHistoryEndsWithCrLf(string value, string expected)
        {
            // CRLF is appended only when missing, so text already ending in it is not doubled.
            BextTag tag = new BextTag();
            tag.BextCodingHistory = value;

            Assert.Equal(expected, tag.BextCodingHistory);
        }
    }
}
