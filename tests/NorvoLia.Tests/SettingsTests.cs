/*
 * Tests of UISettings and Locale, which share one settings file and one current language. Setting
 * CurrentLanguage writes a language line to the file and switches the translations Locale returns
 * for keys prefixed "@_". Initialize reads the file back, and Dispose deletes it after each test.
 * PxLocExtension turns a key wrapped in "#" into such a lookup.
 */
using System;
using System.IO;
using NorvoLia.Data.Globalization;
using NorvoLia.Data.UI;
using Xunit;

namespace NorvoLia.Tests
{
    public class SettingsTests : IDisposable
    {
        private readonly UISettings _settings = UISettings.Instance;

        public SettingsTests()
        {
            // Each test starts with Initialize on the shared instance.
            _settings.Initialize();
        }

        public void Dispose()
        {
            File.Delete(_settings.SettingsFile);
        }

        [Fact]
        public void ChosenLanguageTranslatesMessagesAndIsKept()
        {
            _settings.CurrentLanguage = "eng";
            Assert.Equal("Close all", Locale.Instance["@_Close all"]);
            Assert.Equal("language=eng\n", File.ReadAllText(_settings.SettingsFile));

            _settings.CurrentLanguage = "ita";
            Assert.Equal("Chiudere tutte le istanze di", Locale.Instance["@_Close all"]);
            Assert.Equal("language=ita\n", File.ReadAllText(_settings.SettingsFile));
            // Keys are matched whole, line break included.
            Assert.Equal(" sarà aggiornato al prossimo avvio.\nContinuare ?", Locale.Instance["@_ will be update at the next start.\nContinue ?"]);

            File.WriteAllText(_settings.SettingsFile, "language=eng\n");
            // Initialize takes the language from the file and points the help path at
            // guide/PxHelp/<language> under the program folder.
            _settings.Initialize();
            Assert.Equal("eng", _settings.CurrentLanguage);
            Assert.Equal("Delete all archives ?", Locale.Instance["@_Delete all archives ?"]);
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "guide", "PxHelp", "eng"), _settings.HelpPath);
        }

        [Fact]
        public void MarkupKeysAndUntranslatedKeys()
        {
            _settings.CurrentLanguage = "eng";

            Assert.Equal("Restore the selected archive ?", new PxLocExtension("#Restore the selected archive ?#").ProvideValue(null));
            // A key with no translation comes back unchanged, prefix included.
            Assert.Equal("@_No such text", Locale.Instance["@_No such text"]);
            Assert.Equal("@_No such text", new PxLocExtension("#No such text#").ProvideValue(null));

            // A disposed extension no longer follows the language.
            PxLocExtension loc = new PxLocExtension("#Close all#");
            int changes = 0;
            loc.PropertyChanged += (s, e) => changes++;
            _settings.CurrentLanguage = "ita";
            // One language change raises two notices on the extension; after Dispose it raises
            // none.
            Assert.Equal(2, changes);
            loc.Dispose();
            _settings.CurrentLanguage = "eng";
            Assert.Equal(2, changes);
        }

        [Fact]
        public void LanguageFileWithACommentAmongItsLanguagesLoads()
        {
            string folder = Path.Combine(Path.GetTempPath(), "norvolia_lang_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The comment among the Language elements must be passed over for the file to load.
            File.WriteAllText(Path.Combine(folder, "extra.lang"), "<NorvoLia><Languages><!-- italiano --><Language Id=\"ita\"/></Languages>" +
                "<Strings><String Text=\"@_Extra\"><ita>In più</ita></String></Strings></NorvoLia>");
            try
            {
                Assert.True(Locale.Instance.AddDirectory(folder));
                _settings.CurrentLanguage = "ita";
                Assert.Equal("In più", Locale.Instance["@_Extra"]);
            }
            finally
            {
                // The folder is removed from Locale before it is deleted, so its strings do not
                // stay behind in the shared instance.
                Locale.Instance.RemoveDirectory(folder);
                Directory.Delete(folder, true);
            }
        }
    }
}
