using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Delta.Utilities.Xml;
using Xunit;

namespace Soulcraft.Tests.Start
{
	/// <summary>
	/// The first run is a fresh process on a fresh device, so the host program is started as the
	/// README starts it, with a home folder of its own and the device language from the locale.
	/// The program runs apart from the network clients' tests, which listen on this machine too.
	/// </summary>
	[Collection("Library clients")]
	public class FirstRunTests
	{
		private static string HostAssembly()
		{
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string bin = Path.Combine(dir.FullName, "stubs", "AndroidHost", "bin");
				if (Directory.Exists(bin))
				{
					return Directory.GetFiles(bin, "AndroidHost.dll", SearchOption.AllDirectories)
						.OrderByDescending(File.GetLastWriteTimeUtc).First();
				}
			}
			throw new FileNotFoundException("stubs/AndroidHost is not built");
		}

		private static void RunHost(string home, string locale)
		{
			var start = new ProcessStartInfo("dotnet", "\"" + HostAssembly() + "\"")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
			};
			start.Environment["HOME"] = home;
			start.Environment["LANG"] = locale;
			start.Environment["LC_ALL"] = locale;
			using (Process host = Process.Start(start))
			{
				host.OutputDataReceived += (sender, e) => { };
				host.BeginOutputReadLine();
				System.Threading.Thread.Sleep(5000);
				host.StandardInput.WriteLine("quit");
				Assert.True(host.WaitForExit(60000));
				Assert.Equal(0, host.ExitCode);
			}
		}

		[Fact]
		public void TheFirstRunTakesTheDeviceLanguageAndLaterRunsKeepIt()
		{
			string home = Path.Combine(Path.GetTempPath(), "FirstRun" + Guid.NewGuid());
			Directory.CreateDirectory(Path.Combine(home, "Documents"));
			string settingsFile = Path.Combine(home, "Documents", "Settings.xml");
			try
			{
				RunHost(home, "de_DE.UTF-8");
				Assert.Equal("German", XmlNode.LoadFile(settingsFile).GetChild("Language").Value);

				RunHost(home, "fr_FR.UTF-8");
				Assert.Equal("German", XmlNode.LoadFile(settingsFile).GetChild("Language").Value);
			}
			finally
			{
				Directory.Delete(home, true);
			}
		}
	}
}
