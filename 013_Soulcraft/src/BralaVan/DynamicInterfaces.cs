/*
 * Declares the rendering and profiling contracts and two parameterless callback delegates.
 */
using BralaVan.Dynamic.Attributes;
namespace BralaVan
{
	public delegate void AdditionalProjectionMatrixChanged();
}
namespace BralaVan.Dynamic
{
	#region Interfaces

	/// <summary>
	/// The Setting attribute ties IGraphic to the GraphicModule entry of SettingItems.
	/// </summary>
	[Setting(SettingItems.GraphicModule)]
	public interface IGraphic
	{
		void Run();
		void PrepareRendering();
		void Show();
	}
	public interface IProfiler
	{
		void Start(string flagDescription);
		void Stop(string flagDescription);
		void AddLoadedContentSize(int contentSizeInBytes);
		void NewFrame();
	}

	#endregion
	#region Additional Definitions

	public delegate void RunDelegate();

	#endregion
}
