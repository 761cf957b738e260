/*
 * Checks three static helpers of the launcher utilities: the time-based launch token, command-line
 * splitting and the tab-separated language table. Tokens for other times of day are built with the
 * same Crypting key as the launch token, so only the time inside them changes.
 */
using System;
using System.IO;
using HERO_License;
using RenbeLix;
using Xunit;

namespace HERO.Tests
{
    public class RenbeLixTests
    {
        static readonly byte[] Key = new byte[8];

        // a token as StaticGetValidationArgumentsString writes it, for another time of day
        static string TokenFor(DateTime t)
        {
            // The four encoded bytes are hour, minute, second and a zero, turned into a string.
            return Common.GetStringFromByteArray(new Crypting(Key).EncodeBytes(new byte[] { (byte)t.Hour, (byte)t.Minute, (byte)t.Second, 0 }));
        }

        [Fact]
        public void LaunchTokenValidatesWithinItsRangeOnly()
        {
            string token = StarterUtilities.StaticGetValidationArgumentsString(Key);
            Assert.True(new StarterUtilities().ValidateArgumentsString(token, 5000));
            string old = TokenFor(DateTime.Now.AddSeconds(-60));
            // Sixty seconds is 60000 ms, so this token fails the 5000 ms range and passes the
            // 120000 ms one; a token 60 s ahead fails even then, so only past times count.
            Assert.False(StarterUtilities.StaticValidateArgumentsString(old, 5000));
            Assert.True(StarterUtilities.StaticValidateArgumentsString(old, 120000));
            Assert.False(StarterUtilities.StaticValidateArgumentsString(TokenFor(DateTime.Now.AddSeconds(60)), 120000));
            Assert.False(StarterUtilities.StaticValidateArgumentsString("0123456789ABCDEF", 120000));
        }

        [Fact]
        public void CommandLineSplitsWithQuotesKept()
        {
            // A run of spaces gives no empty entry, and the quoted part comes back as one entry
            // with its inner space kept and its quotes dropped.
            Assert.Equal(new[] { "A1B2", "/tmp/Hero SW/data", "ONLYDEMO:1" },
                StarterUtilities.StaticGetArgumentsArray("A1B2  \"/tmp/Hero SW/data\" ONLYDEMO:1"));
        }

        [Fact]
        public void LanguageTableReadsTheFileTheTestWrites()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The header row gives no entry: three lines yield two languages, with fields mapped
            // by column order.
            File.WriteAllText(file, "Name\tNativeName\tEnglishName\tDisplayName\tTintWiseName\n" +
                "it-IT\titaliano (Italia)\tItalian (Italy)\tItaliano\tITA\nen-US\tEnglish (United States)\tEnglish (United States)\tEnglish\tENG\n");
            var list = StarterUtilities.StaticGetTintWiseLanguages(file);
            Assert.Equal(2, list.Count);
            Assert.Equal("it-IT", list[0].Name);
            Assert.Equal("italiano (Italia)", list[0].NativeName);
            Assert.Equal("English", list[1].DisplayName);
            Assert.Equal("ENG", list[1].TintWiseName);
            File.Delete(file);
        }
    }
}
