/*
 * Checks two static settings of the version library: the game counts as ad free only when a
 * checker instance is set and says so, and the current build's short version number and platform
 * data match the Android channel.
 */
using Delta.Utilities.Helpers;
using SoulcraftVersionInfo;
using Xunit;

namespace Soulcraft.Tests.Libraries
{
	public class SoulcraftVersionInfoTests
	{
		private class AdFree : IAdFree
		{
			public bool IsAdFree { get; set; }
		}

		[Fact]
		public void AdsShowUnlessTheCheckerSaysTheGameIsAdFree()
		{
			// The checker is static and shared by every test in the process, so the finally block
			// clears it even when an assertion fails.
			try
			{
				SoulcraftVersion.AdFreeCheckerInstance = null;
				Assert.False(SoulcraftVersion.IsAdFree);
				SoulcraftVersion.AdFreeCheckerInstance = new AdFree { IsAdFree = false };
				Assert.False(SoulcraftVersion.IsAdFree);
				SoulcraftVersion.AdFreeCheckerInstance = new AdFree { IsAdFree = true };
				Assert.True(SoulcraftVersion.IsAdFree);
			}
			finally
			{
				SoulcraftVersion.AdFreeCheckerInstance = null;
			}
		}

		[Fact]
		public void ThisBuildIsTheAndroidChannelAtVersionOneHundred()
		{
			// Sessions and the multiplayer server compare the short form: 1.0.0 is 100.
			Assert.Equal(100, SoulcraftVersion.CurrentVersion.ToShortInt());
			PlatformData platform = PlatformHelper.GetPlatform();
			Assert.Equal(Platform.Android, platform.Platform);
			Assert.Same(platform, PlatformHelper.GetPlatform(Platform.Android));
			Assert.Equal(Platform.Android, PlatformHelper.GetPlatform(Platform.AndroidSony).MainPlatform);
		}
	}
}
