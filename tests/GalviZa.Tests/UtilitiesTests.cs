/*
 * Checks the file and conversion helpers: replace and append in WriteFile, reading missing files,
 * 24- and 12-hour time conversion, and the password cipher. The file tests run inside a Phone,
 * while the time and cipher tests call the helpers directly.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xunit;

namespace GalviZa.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void WriteFileReplacesOrAddsALineThatReadersSplit()
        {
            using (new Phone())
            {
                Utilities.WriteFile("[1]", "rows.txt");
                // Passing false appends on a new line, so three writes read back as three lines.
                // The default replaces the whole file, as the later write of [4] shows.
                Utilities.WriteFile("[2]", "rows.txt", false);
                Utilities.WriteFile("[3]", "rows.txt", false);
                var lines = Utilities.ReadFile("rows.txt").Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(new[] { "[1]", "[2]", "[3]" }, lines);
                Utilities.WriteFile("[4]", "rows.txt");
                Assert.Equal("[4]", Utilities.ReadFile("rows.txt"));
            }
        }

        [Fact]
        public void MissingFileReadsEmpty()
        {
            using (new Phone())
            {
                Assert.Equal("", Utilities.ReadFile("none.txt"));
                // A missing file reads as an empty string and as a DataTable with no rows, and
                // deleting it must not throw.
                Assert.Equal(0, Utilities.LoadDataFromFiles_Deserialize_DataTable("none.txt").Rows.Count);
                Utilities.DeleteFile("none.txt");
            }
        }

        [Theory]
        [InlineData("14:05:30.1234567", "02:05 PM")]
        [InlineData("00:30:00", "12:30 AM")]
        [InlineData("12:00:00", "12:00 PM")]
        public void TimesConvertBothWays(string time, string text)
        {
            // Seconds and fractions are dropped, so 14:05:30.1234567 gives 02:05 PM. Hour 0 shows
            // as 12 AM and hour 12 as 12 PM.
            Assert.Equal(text, Utilities.ConvertTime24_12(time));
            TimeSpan parsed = TimeSpan.Parse(time);
            // Parsing the 12-hour text back must give the same hours and minutes with zero
            // seconds.
            Assert.Equal(new TimeSpan(parsed.Hours, parsed.Minutes, 0), Utilities.ConvertString2Time(text));
        }

        [Fact]
        public void PasswordCipherIsItsOwnInverse()
        {
            Assert.Equal("2=:o`ab", Utilities.Encrypt_Decrypt("ali@123"));
            // Applying the cipher twice returns the original text.
            Assert.Equal("ali@123", Utilities.Encrypt_Decrypt(Utilities.Encrypt_Decrypt("ali@123")));
        }
    }
}
