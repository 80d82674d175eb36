using System;
using System.Collections.Generic;
using System.Reflection;
using BralaVan;
using Delta.Platforms.MonoDroid;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Helpers;
using Delta.Utilities.Tracker;
using Soulcraft.I18n;
using Soulcraft.Scenes;
using Soulcraft.Tests.Engine;
using Soulcraft.UI;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages;
using Soulcraft.UI.Scenes.Pages.MainPages;

namespace Soulcraft.Tests.UI
{
	/// <summary>
	/// The menu is reached as the program reaches it: the tracker and the language first, then the
	/// root scene and the start scene run in the frames of the host until the menu shows.
	/// </summary>
	public static class MenuSteps
	{
		/// <summary>
		/// Starts the host and waits for the menu. The frames go on, each running
		/// <paramref name="beforeTick"/> first, until the caller stops the host.
		/// </summary>
		public static HostSteps Start(Action beforeTick = null)
		{
			Tracker.Create(new Config
			{
				Platform = (int)SoulcraftVersionInfo.PlatformHelper.GetPlatform().Platform,
				UserId = SystemInformation.DeviceIdentifier.Value,
				Version = VersionHelper.ToShortInt(SoulcraftVersionInfo.SoulcraftVersion.CurrentVersion),
			});
			var host = new HostSteps();
			host.CreateSurface(delegate
			{
				if (Program.RootScene == null)
				{
					OpenStart();
				}
				beforeTick?.Invoke();
				Tick();
			});
			// The exit hint leaves the game when back comes twice within two seconds of the
			// start, so the tests begin after that. A start that fails stops its frames, so the
			// tests after it find the engine at rest.
			try
			{
				HostSteps.WaitFor(() => Program.OverrideScene == null && Program.RootScene != null &&
					Program.RootScene.GetActivePage() is BaseMainPage && Time.Milliseconds > 2500, 60);
			}
			catch
			{
				host.Stop();
				throw;
			}
			return host;
		}

		/// <summary>
		/// The program's first frame: the language, then the root scene and the start scene, which
		/// goes on to the menu in the frames after it.
		/// </summary>
		public static void OpenStart()
		{
			Language.LoadFallbackLanguage();
			Language.SetLanguage(Setup.Language);
			Program.RootScene = new RootScene(true);
			Program.RootScene.Open();
			var startScene = new StartScene(true);
			startScene.Load();
			startScene.AssignReferences();
			startScene.Open();
		}

		/// <summary>
		/// Reaches the menu and stops the host, so the test drives the ticks itself. The stopped
		/// app has let go of its assets, which still hold the content the pages load while the
		/// test ticks them, such as the table of another language.
		/// </summary>
		public static RootScene Reach()
		{
			HostSteps host = Start();
			host.StopAndKeepActivity();
			FileHelper.AssetManager = host.Activity.Assets;
			return Program.RootScene;
		}

		/// <summary>
		/// One tick of the program's frame: the root scene's update, or the scene that overrides
		/// it, then the page history.
		/// </summary>
		public static void Tick(int count = 1)
		{
			for (int i = 0; i < count; i++)
			{
				if (Program.OverrideScene == null)
				{
					Program.RootScene.Update();
				}
				else
				{
					Program.OverrideScene.Update();
				}
				PageHistory.Update();
			}
		}

		/// <summary>
		/// Ticks until the condition holds or the seconds are over, giving the program's threads time in between.
		/// </summary>
		public static void TickUntil(Func<bool> condition, int seconds = 60)
		{
			HostSteps.WaitFor(() =>
			{
				Tick();
				return condition();
			}, seconds);
		}

		/// <summary>
		/// What a tap on the button does once it reached it.
		/// </summary>
		public static void Release(BaseControl button)
		{
			typeof(BaseControl).GetMethod("OnReleased", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { Point.Zero });
		}

		public static List<ActionButton> Buttons(BasePage page)
		{
			return (List<ActionButton>)typeof(BasePage).GetField("buttonBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
		}
	}
}
