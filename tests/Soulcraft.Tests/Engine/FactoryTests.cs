/*
 * Checks which concrete Android type the factory returns for each engine base type once the host
 * is in place.
 */
using BralaVan;
using BralaVan.Dynamic;
using Delta.Graphics;
using Delta.InputSystem.Devices;
using Delta.InputSystem.MonoDroid.Devices;
using Delta.Multimedia;
using Delta.Multimedia.MonoDroid;
using Delta.Platforms.MonoDroid;
using Xunit;

namespace Soulcraft.Tests.Engine
{
	[Collection("Engine")]
	public class FactoryTests
	{
		[Fact]
		public void FactoryCreatesTheAndroidModulesTheAssemblyListNames()
		{
			new HostSteps();
			Assert.IsType<MonoDroidApplication>(Factory.Create<Application>());
			IWindow window = Factory.Create<IWindow>();
			Assert.IsType<MonoDroidWindow>(window);
			// A second request returns the very same window object, so the window is shared rather
			// than made anew on each call.
			Assert.Same(window, Factory.Create<IWindow>());
			Assert.Equal("Delta.Graphics.OpenGLES20.OpenGLES20Graphic", Factory.Create<Graphic>().GetType().FullName);
			Assert.IsType<MonoDroidKeyboard>(Factory.Create<BaseKeyboard>());
			// A sound name with no content behind it still yields the Android sound type.
			Assert.IsType<MonoDroidSound>(Factory.Create<Sound>("NoSuchSound"));
		}
	}
}
