/*
 * Checks LanguageData lookups: the text for an unknown tag, the supported languages, the default
 * picked from the culture, texts after loading a language, and that every tag the program uses has
 * a text.
 */
using System.Globalization;
using System.Linq;
using RMSCONFIG.Model;
using wDevicePortable.Driver.Enums;
using Xunit;

namespace RMSCONFIG.Tests
{
    public class LanguageDataTests
    {
        public LanguageDataTests() { TestSetup.Init(); }

        [Fact]
        public void MissingTagShowsItsLastPart()
        {
            // A missing tag yields its last dot-separated part after ##.
            Assert.Equal("##NoSuchText", LanguageData.GetText("Common.Nothing.NoSuchText"));
        }

        [Fact]
        public void EnglishIsSupportedAndFoundFromASpecificCulture()
        {
            Assert.Contains(new CultureInfo("en"), LanguageData.GetSupportedLanguages());
            // SetDefaultLanguage walks up from the current culture; from en-GB it must end at en.
            var old = CultureInfo.CurrentCulture;
            // CurrentCulture is restored in finally so that later tests on this thread see the old
            // one.
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("en-GB");
                var settings = new AppSettings();
                settings.SetDefaultLanguage();
                Assert.Equal("en", settings.Language);
            }
            finally { CultureInfo.CurrentCulture = old; }
        }

        [Fact]
        public void LoadedLanguageGivesTextsOfEverySet()
        {
            LanguageData.LoadLanguageData("en");
            Assert.Equal("LAN logger", LanguageData.GetFirmwareName(FirmwareID.LanLogger));
            Assert.Equal("Temperature", LanguageData.GetValueTypeName(MeasurePointType.Temp));
            // A culture without its own texts falls back to the neutral English set.
            LanguageData.LoadLanguageData("en-US");
            Assert.Equal("Cancel", LanguageData.GetText("Common.Cancel"));
        }

        [Fact]
        public void EveryTagTheProgramUsesHasAText()
        {
            var tags = TagScanner.ProgramTags().ToList();
            // A text beginning with ## is how GetText marks a missing tag, as the first test
            // shows.
            var missing = tags.Where(t => LanguageData.GetText(t).StartsWith("##")).ToList();
            Assert.Empty(missing);
        }
    }
}
