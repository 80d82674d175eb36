/*
 * Saves a regular login and a guest login, then loads each into a fresh LoginData to check which
 * fields come back.
 */
using System.IO;
using Delta.Utilities.Helpers;
using Soulcraft.Player;
using Xunit;

namespace Soulcraft.Tests.Game
{
	[Collection("Engine")]
	public class LoginDataTests
	{
		[Fact]
		public void LoginDataIsReadBackFromTheDataFolderApartFromTheGuestLogin()
		{
			FileHelper.ResetSdCardCheck();
			var login = new LoginData { Username = "angel@example.org", HashedPassword = "hash" };
			login.AutoCreated = false;
			login.LinkedWithGoogle = true;
			login.UserdataValidated = true;
			login.Save();
			var guest = new LoginData { Username = "guest-17", HashedPassword = "guest-hash" };
			// Save(true) writes the guest login apart from the regular one, so loading each below
			// finds its own values.
			guest.Save(true);
			Assert.True(File.Exists(Path.Combine(DirectoryHelper.GetBaseDataDirectory(), LoginData.DefaultFilePath)));

			var loaded = new LoginData();
			// IsStored stays false until Load has read the file.
			Assert.False(loaded.IsStored);
			loaded.Load();
			Assert.True(loaded.IsStored);
			Assert.Equal("angel@example.org", loaded.Username);
			Assert.Equal("hash", loaded.HashedPassword);
			Assert.False(loaded.AutoCreated);
			Assert.True(loaded.LinkedWithGoogle);
			Assert.Equal(LoginData.XmlVersion, loaded.Version);
			// Only the server decides, in each run, whether the user data is valid.
			Assert.False(loaded.UserdataValidated);

			var loadedGuest = new LoginData();
			loadedGuest.Load(true);
			Assert.Equal("guest-17", loadedGuest.Username);
			// AutoCreated was never set on the guest, yet it reads back true.
			Assert.True(loadedGuest.AutoCreated);
		}
	}
}
