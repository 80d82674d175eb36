/*
 * Checks how a device language code maps to a supported language, which names Setup.Language
 * accepts, and how Language.Get resolves keys, placeholders and a language without a table of its
 * own.
 */
using BralaVan;
using Delta.UserInterface.I18n;
using Soulcraft.I18n;
using Soulcraft.Tests.Engine;
using Xunit;

namespace Soulcraft.Tests.Game
{
	[Collection("Engine")]
	public class LanguageTests
	{
		[Fact]
		public void TheDeviceCodePicksASupportedLanguageAndTheSettingTakesOnlySupportedOnes()
		{
			Assert.Equal("German", Setup.GetSupportedLanguageFromCode("de-DE"));
			// Upper case and an underscore separator still match, and so does a code without a
			// region.
			Assert.Equal("Portuguese", Setup.GetSupportedLanguageFromCode("PT_br"));
			Assert.Equal("Spanish", Setup.GetSupportedLanguageFromCode("es"));
			// An unsupported code gives English.
			Assert.Equal("English", Setup.GetSupportedLanguageFromCode("ja-JP"));

			Setup.Language = "French";
			Assert.Equal("French", Settings.Language);
			Setup.Language = "Klingon";
			// An unsupported name leaves the stored language unchanged.
			Assert.Equal("French", Settings.Language);
			// The names are compared as they are written.
			Setup.Language = "english";
			Assert.Equal("French", Settings.Language);
			Setup.Language = "English";
			Assert.Equal("English", Settings.Language);
		}

		[Fact]
		public void KnownKeysGiveTheirTextAndUnknownKeysThemselves()
		{
			new HostSteps();
			Language.LoadFallbackLanguage();

			Assert.Equal("EXIT", Localization.Get(LI.menu_exit));
			Assert.Equal("no_such_key", Language.Get("no_such_key"));
			// #0 is replaced by the first argument after the bool.
			Assert.Equal("You have 100 Gold", Language.Get("You have #0 Gold", false, "100"));
			Assert.Equal("EXIT", Language.Get("#menu_exit", false));

			// A language without a table of its own reads the English one.
			Language.SetLanguage("Latin");
			Assert.Equal("EXIT", Localization.Get(LI.menu_exit));
			// English is set back so that later tests in the collection read it.
			Language.SetLanguage("English");
		}
	}
}
