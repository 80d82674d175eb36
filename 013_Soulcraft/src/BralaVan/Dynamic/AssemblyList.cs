/*
 * Builds and serves a lookup from a base class or interface name to the concrete types that
 * implement it, each entry holding a type name, an assembly name and a priority.
 * AssemblyListGenerator keeps that lookup in one static dictionary keyed by simple type name.
 * DynamicUpdateTypeMap fills it by loading assemblies through reflection in two passes,
 * registering base types first and their implementers second, with each list sorted by descending
 * priority. GetImplementationList reads the dictionary and can, once, merge in the hard-coded
 * names from AssemblyFallbackList. The shared flag alreadyUpdatedAssemblyFallbackList means any
 * call to DynamicUpdateTypeMap or ForceAssemblyFallbackListAdd stops GetImplementationList from
 * merging the table later.
 */
namespace BralaVan.Dynamic {
	/// <summary>
	/// Hard-coded table of implementing types, named only by strings, so filling it needs no
	/// assembly to be loaded or scanned.
	/// </summary>
	public static class AssemblyFallbackList {
		/// <summary>
		/// Merges typeList into the map under baseTypeName. When the key is new, the list object
		/// itself is stored, so later merges into that key change the caller's list. When the key
		/// exists, each incoming entry is appended only if no entry already there has the same
		/// TypeName and AssemblyName. Example: existing [A in X], incoming [A in X, B in X] gives
		/// [A in X, B in X]. Duplicates inside an incoming list are only removed on this second
		/// path, and appended entries go to the end with no re-sorting.
		/// </summary>
		private static void AddTypeList(System.Collections.Generic.Dictionary<
			string, System.Collections.Generic.List<ImplementingType> > implementingTypeMap,
			System.Collections.Generic.List<ImplementingType> typeList, string baseTypeName) {
			if (implementingTypeMap.ContainsKey(baseTypeName)) {
				var existingList = implementingTypeMap[baseTypeName];
				foreach (var type in typeList) {
					var alreadyExists = false;
					foreach (var existingType in existingList) {
						// Identity is name plus assembly; Priority is ignored, so a repeat with a
						// different priority leaves the first entry's priority in place.
						if (type.TypeName == existingType.TypeName && type.AssemblyName == existingType.AssemblyName)
						{
							alreadyExists = true;
							break;
						}
					}
					if (!alreadyExists)
						existingList.Add(type);
				}
			}
			else
				implementingTypeMap.Add(baseTypeName, typeList);
		}

		/// <summary>
		/// Joins project and relativeTypePath with a dot to form the full type name, e.g.
		/// "Delta.Graphics.OpenGLES20" and "OpenGLES20Image" give
		/// "Delta.Graphics.OpenGLES20.OpenGLES20Image". The project string only forms the
		/// namespace; every entry gets the same fixed assembly name literal.
		/// </summary>
		private static void AddType(System.Collections.Generic.List<ImplementingType> typeList,
			string project, string relativeTypePath, int priority) {
			typeList.Add(
				new ImplementingType(project + "." + relativeTypePath, "SoulCraft", priority));
		}

		/// <summary>
		/// Each block below starts a fresh list, adds entries, and merges it under one base type
		/// name. The keys are simple names, the same form DynamicUpdateTypeMap uses (type.Name), so
		/// reflected and hard-coded entries for one base type end up in one list. Nothing on this
		/// path sorts, so within a new key the order written here is the only ordering the entries
		/// get.
		/// </summary>
		public static void 
			FillExtraAssemblyTypeMap(System.Collections.Generic.Dictionary<
			string, System.Collections.Generic.List<ImplementingType> > implementingTypeMap) {
			// A new list per key is needed because AddTypeList may store this very object; reusing
			// one list would tie two keys to the same entries.
			var list = new System.Collections.Generic.List<ImplementingType>();

			AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.FresnelShaderFeature", 50);
			AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.FogShaderFeature", 50);
			AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.ColoredVerticesShaderFeature", 50);
			AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.NoTexturingShaderFeature", 50);
			AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.PostScreenHDRShaderFeature", 50);
			AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.AmbientDiffuseShaderFeature", 50);
			AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.SpecularDiffuseShaderFeature", 50);
			AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.DetailMappingShaderFeature", 50);
		AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.VertexCompressionShaderFeature", 50);
		AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.AlphaTestShaderFeature", 50);
		AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.GenerateShadowMapShaderFeature", 50);
		AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.UI2DShaderFeature", 50);
		AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.DynamicDirectionalLightingShaderFeature", 50);
		AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.BasicShaderFeature", 50);
		AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.WaterShaderFeature", 50);
		AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.UseSkinningShaderFeature", 50);
		AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.NormalMapShaderFeature", 50);
		AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.SpecularMapShaderFeature", 50);
		AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.UseShadowMapShaderFeature", 50);
		AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.SpecularShaderFeature", 50);
		AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.LightMapShaderFeature", 50);
			AddType(list, "Delta.ContentSystem.Graphics", "ShaderFeatures.ParallaxMapShaderFeature", 50);
			
			// The same fresh-list rule applies to every later block: assigning a new List before
			// each group keeps each key's list separate.
			AddTypeList(implementingTypeMap, list, "IShaderFeature");

			list = new System.Collections.Generic.List<ImplementingType>();
		AddType(list, "Delta.Graphics.OpenGLES20", "OpenGLES20Binding", 50);
		AddTypeList(implementingTypeMap, list, "BaseOpenGLBinding");

		list = new System.Collections.Generic.List<ImplementingType>();
		AddType(list, "Delta.Graphics.OpenGLES20", "OpenGLES20Geometry", 50);
			AddTypeList(implementingTypeMap, list, "Geometry");

			list = new System.Collections.Generic.List<ImplementingType>();
		AddType(list, "Delta.Graphics.OpenGLES20", "OpenGLES20Graphic", 50);
			AddTypeList(implementingTypeMap, list, "Graphic");

			list = new System.Collections.Generic.List<ImplementingType>();
			// The two image entries carry priority 75 and are placed ahead of the priority 50
			// render-to-texture entry, so this insertion order already matches descending
			// priority.
			AddType(list, "Delta.Graphics.OpenGLES20", "OpenGLES20Image", 75);
			AddType(list, "Delta.Graphics.OpenGLES11", "OpenGLES11Image", 75);
		AddType(list, "Delta.Graphics.OpenGLES20", "OpenGLES20RenderToTexture", 50);
			AddTypeList(implementingTypeMap, list, "Image");

			list = new System.Collections.Generic.List<ImplementingType>();
		AddType(list, "Delta.Graphics.OpenGLES20", "OpenGLES20ScreenshotCapturer", 50);
			AddTypeList(implementingTypeMap, list, "ScreenshotCapturer");

			list = new System.Collections.Generic.List<ImplementingType>();
		AddType(list, "Delta.Graphics.OpenGLES20", "OpenGLES20RenderToTexture", 50);
			AddTypeList(implementingTypeMap, list, "RenderToTexture");

			list = new System.Collections.Generic.List<ImplementingType>();
		AddType(list, "Delta.Graphics.OpenGLES20", "OpenGLES20Shader", 50);
			AddType(list, "Delta.Graphics.OpenGLES11", "OpenGLES11Shader", 50);
			AddTypeList(implementingTypeMap, list, "Shader");

			list = new System.Collections.Generic.List<ImplementingType>();
		AddType(list, "Delta.InputSystem.Xna", "XnaAccelerometer", 50);
		AddType(list, "Delta.InputSystem.Xna", "XnaMouse", 50);
		AddType(list, "Delta.InputSystem.Windows", "MultiMouse", 50);
		AddType(list, "Delta.InputSystem.Xna", "XnaKeyboard", 50);
		AddType(list, "Delta.InputSystem.Xna", "XnaTouch", 50);
		AddType(list, "Delta.InputSystem.Xna", "XnaGamePad", 50);
		AddType(list, "Delta.InputSystem.Windows", "WindowsAccelerometer", 50);
		AddType(list, "Delta.InputSystem.Windows", "WiimoteAccelerometer", 50);
		AddType(list, "Delta.InputSystem.Windows", "WindowsKeyboard", 50);
		AddType(list, "Delta.InputSystem.Windows", "WindowsTouch", 50);
		AddType(list, "Delta.InputSystem.Windows", "Delta.InputSystem.MonoTouch.WindowsGamePad", 50);
		AddType(list, "Delta.InputSystem.Windows", "WindowsMouse", 50);
		AddType(list, "Delta.InputSystem.Windows", "WiimoteGamePad", 50);
			AddTypeList(implementingTypeMap, list, "IInputDevice");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.InputSystem.MonoDroid", "Devices.MonoDroidTouch", 50);
			AddTypeList(implementingTypeMap, list, "BaseTouch");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.InputSystem.MonoDroid", "Devices.MonoDroidGamePad", 50);
		AddTypeList(implementingTypeMap, list, "BaseGamePad");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.InputSystem.MonoDroid", "MonoDroidAccelerometer", 50);
			AddTypeList(implementingTypeMap, list, "BaseAccelerometer");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.InputSystem.MonoDroid", "Devices.MonoDroidMouse", 50);
			AddTypeList(implementingTypeMap, list, "BaseMouse");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.InputSystem.MonoDroid", "Devices.MonoDroidKeyboard", 50);
			AddTypeList(implementingTypeMap, list, "BaseKeyboard");

			list = new System.Collections.Generic.List<ImplementingType>();
			// A type may appear under several keys, here both Image and Content; duplicate removal
			// in AddTypeList only works within one key.
			AddType(list, "Delta.Graphics.OpenGLES20", "OpenGLES20Image", 75);
			AddType(list, "Delta.Graphics.OpenGLES11", "OpenGLES11Image", 75);
			AddType(list, "Delta.UserInterfaces", "Scenes.UIScene", 50);
			AddType(list, "Delta.UserInterfaces", "Scenes.UITheme", 50);
			AddType(list, "Delta.ContentSystem", "Graphics.LevelData", 50);
			AddType(list, "Delta.ContentSystem", "Graphics.ShaderData", 50);
			AddType(list, "Delta.ContentSystem", "Graphics.MeshData", 50);
			AddType(list, "Delta.Graphics.OpenGLES20", "OpenGLES20RenderToTexture", 50);
			AddType(list, "Delta.ContentSystem", "Xml.XmlContent", 50);
			AddTypeList(implementingTypeMap, list, "Content");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.ContentSystem.Client", "ClientContentManager", 50);
			AddTypeList(implementingTypeMap, list, "ContentManager");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Scenes.UserInterfaces", "UIScene", 50);
			AddType(list, "Delta.Scenes.UserInterfaces", "UITheme", 50);
			AddType(list, "Delta.ContentSystem.Graphics", "LevelData", 50);
			AddType(list, "Delta.ContentSystem.Graphics", "MeshData", 50);
			AddType(list, "Delta.ContentSystem.Graphics", "ShaderData", 50);
			AddTypeList(implementingTypeMap, list, "BinaryContent");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Multimedia.Xna", "XnaSound", 50);
			AddType(list, "Delta.Multimedia.Xna", "XnaVideo", 50);
			AddType(list, "Delta.Multimedia.Xna", "XnaMusic", 50);
			AddType(list, "Delta.Multimedia.OpenTK", "OpenTKSound", 50);
			AddType(list, "Delta.Multimedia.OpenTK", "OpenTKMusic", 50);
			AddTypeList(implementingTypeMap, list, "MediaContent");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Multimedia.Xna", "XnaVideo", 50);
			AddTypeList(implementingTypeMap, list, "Video");
			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Multimedia.Xna", "XnaChannel", 50);
			AddType(list, "Delta.Multimedia", "BaseOpenAL.BaseOpenALChannel", 50);
			AddTypeList(implementingTypeMap, list, "SoundChannel");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Multimedia.MonoDroid", "MonoDroidSound", 50);
			AddTypeList(implementingTypeMap, list, "Sound");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Multimedia.MonoDroid", "MonoDroidMusic", 50);
			AddTypeList(implementingTypeMap, list, "Music");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Multimedia.OpenTK", "OpenTKSound", 50);
			AddTypeList(implementingTypeMap, list, "BaseOpenALSound");

			list = new System.Collections.Generic.List<ImplementingType>();
		AddType(list, "Delta.Multimedia.OpenTK", "OpenTKBinding", 50);
		AddTypeList(implementingTypeMap, list, "BaseOpenALBinding");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Rendering.Cameras", "PathCamera", 50);
		AddType(list, "Delta.Rendering.Cameras", "GameCamera", 50);
		AddType(list, "Delta.Rendering.Cameras", "LookAtCamera", 50);
		AddType(list, "Delta.Rendering", "MaterialManager", 50);
		AddType(list, "Delta.Rendering.Cameras", "IsoPerspectiveCamera", 50);
		AddType(list, "Delta.Scenes", "SceneManager", 50);
		AddType(list, "Delta.Scenes.Profiling", "Profiler", 50);
		AddType(list, "Delta.Rendering.Effects", "EffectManager", 50);
		AddType(list, "Delta.Rendering.Cameras", "FreeCamera", 50);
		AddType(list, "Delta.Rendering.Cameras", "IsometricCamera", 50);
		AddType(list, "Delta.ContentSystem.Client", "ClientContentManager", 50);
		AddType(list, "Delta.Multimedia", "Media", 50);
		AddType(list, "Delta.Graphics.Xna", "XnaGraphic", 50);
		AddType(list, "Delta.InputSystem", "Input", 50);
		AddType(list, "Delta.Graphics.SlimDX9", "SlimDX9Graphic", 50);
		AddType(list, "Delta.PhysicsEngine.Jitter", "JitterPhysicsManager", 50);
		AddType(list, "Delta.Rendering", "MaterialManager", 50);
		AddType(list, "BralaVan", "Time", 50);
		AddType(list, "Delta.PhysicsEngine.JigLib", "JigLibPhysicsManager", 50);
		// Priority 10 is the lowest in this list and it is placed last, keeping the written order
		// in line with descending priority.
		AddType(list, "BralaVan", "Application", 10);
			AddTypeList(implementingTypeMap, list, "DynamicModule");

			list = new System.Collections.Generic.List<ImplementingType>();
		AddType(list, "Delta.Platforms.MonoDroid", "MonoDroidApplication", 50);
		AddTypeList(implementingTypeMap, list, "Application");

			list = new System.Collections.Generic.List<ImplementingType>();
		AddType(list, "Delta.Scenes.Profiling", "Profiler", 50);
			AddTypeList(implementingTypeMap, list, "IProfiler");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Platforms.MonoDroid", "MonoDroidWindow", 50);
			AddTypeList(implementingTypeMap, list, "IWindow");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Graphics.OpenGLES20", "OpenGLES20Graphic", 50);
			AddType(list, "Delta.Graphics.Xna", "XnaGraphic", 50);
			AddType(list, "Delta.Graphics.SlimDX9", "SlimDX9Graphic", 50);
			AddTypeList(implementingTypeMap, list, "IGraphic");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.PhysicsEngine.Jitter", "JitterPhysicsManager", 50);
			AddType(list, "Delta.PhysicsEngine.JigLib", "JigLibPhysicsManager", 50);
			AddTypeList(implementingTypeMap, list, "Physics");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.PhysicsEngine.Jitter", "JitterPhysicsManager", 50);
			AddType(list, "Delta.PhysicsEngine.JigLib", "JigLibPhysicsManager", 50);
			AddTypeList(implementingTypeMap, list, "PhysicsManager");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.PhysicsEngine.Jitter", "JitterBody", 50);
			AddType(list, "Delta.PhysicsEngine.JigLib", "JigLibBody", 50);
			AddTypeList(implementingTypeMap, list, "PhysicsBody");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Rendering", "MaterialManager", 50);
			AddTypeList(implementingTypeMap, list, "MaterialManager");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Rendering.Cameras", "GameCamera", 50);
			AddType(list, "Delta.Rendering.Cameras", "FreeCamera", 50);
			AddType(list, "Delta.Rendering.Cameras", "IsometricCamera", 50);
			AddType(list, "Delta.Rendering.Cameras", "IsoPerspectiveCamera", 50);
			AddType(list, "Delta.Rendering.Cameras", "LookAtCamera", 50);
			AddType(list, "Delta.Rendering.Cameras", "PathCamera", 50);
			AddTypeList(implementingTypeMap, list, "BaseCamera");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Rendering.Effects", "Modifiers.RotationModifier", 50);
			AddType(list, "Delta.Rendering.Effects", "Modifiers.FadeModifier", 50);
			AddType(list, "Delta.Rendering.Effects", "Modifiers.SizeModifier", 50);
			AddType(list, "Delta.Rendering.Effects", "Modifiers.PositionModifier", 50);
			AddTypeList(implementingTypeMap, list, "BaseModifier");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Rendering.Effects", "LensFlareEffect", 50);
			AddType(list, "Delta.Rendering.Effects", "ParticleEffect", 50);
			AddTypeList(implementingTypeMap, list, "Effect");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Scenes.UserInterfaces", "UIScene", 50);
			AddTypeList(implementingTypeMap, list, "Scene");

			list = new System.Collections.Generic.List<ImplementingType>();
			AddType(list, "Delta.Scenes.UserInterfaces", "Controls.TODODropdownBox", 50);
			AddType(list, "Delta.Scenes.UserInterfaces", "Controls.TODOTextBox", 50);
			AddType(list, "Delta.Scenes.UserInterfaces", "Controls.Panel", 50);
			AddType(list, "Delta.Scenes.UserInterfaces", "Controls.Slider", 50);
			AddType(list, "Delta.Scenes.UserInterfaces", "Controls.TODORadioButton", 50);
			AddType(list, "Delta.Scenes.UserInterfaces", "Controls.Image", 50);
			AddType(list, "Delta.Scenes.UserInterfaces", "Controls.Label", 50);
			AddType(list, "Delta.Scenes.UserInterfaces", "Controls.Checkbox", 50);
			AddType(list, "Delta.Scenes.UserInterfaces", "Controls.Button", 50);
			AddTypeList(implementingTypeMap, list, "BaseControl");
		}
	}

	/// <summary>
	/// Owns the static name-to-implementations dictionary and the reflection scan that fills it.
	/// </summary>
	internal static class AssemblyListGenerator {
		public static PlatformType PlatformType = PlatformType.Windows;
		/// <summary>
		/// Keyed by simple type name rather than full name, so two base types with the same name in
		/// different namespaces share one list.
		/// </summary>
		private static System.Collections.Generic.Dictionary<
			string, System.Collections.Generic.List<ImplementingType> > ImplementingTypeMap =
			new System.Collections.Generic.Dictionary<
			string, System.Collections.Generic.List<ImplementingType> >();

		/// <summary>
		/// Sorts by descending Priority because it compares b to a. Example: a at 75 and b at 50
		/// gives 50.CompareTo(75) = -1, so a comes first. List.Sort is not stable, so equal
		/// priorities may change order.
		/// </summary>
		private class ImplementingTypeComparer
			: System.Collections.Generic.IComparer<ImplementingType> {
			public int Compare(ImplementingType a, ImplementingType b) {
				return b.Priority.CompareTo(a.Priority);
			}
		}

		/// <summary>
		/// Callback run once for each type that passes IsValidType, together with the assembly it
		/// came from.
		/// </summary>
		private delegate void ProcessType(System.Type type, System.Reflection.Assembly assembly);
		/// <summary>
		/// Set once the fallback table has been merged or a dynamic update has run; while it is
		/// set, GetImplementationList never merges the table again.
		/// </summary>
		private static bool alreadyUpdatedAssemblyFallbackList;
		/// <summary>
		/// Lets the full scan (onlyLocalAssemblies false) run at most once; scans of local
		/// assemblies only can repeat.
		/// </summary>
		private static bool alreadyDynamicUpdateTypeMapFalse;

		/// <summary>
		/// Merges the fallback table right away and sets the flag, so GetImplementationList will
		/// not merge it a second time. A repeat call here merges into keys that already exist,
		/// where duplicate names are skipped.
		/// </summary>
		internal static void ForceAssemblyFallbackListAdd() {
			alreadyUpdatedAssemblyFallbackList = true;
			AssemblyFallbackList.FillExtraAssemblyTypeMap(ImplementingTypeMap);
		}

		/// <summary>
		/// Rejects types by substring tests on FullName: generic or array-like names ("&lt;", "`1",
		/// "["), nested types ("+"), and any name containing words such as Event, Delegate, Cache
		/// or Resources anywhere, namespace included. Example: "A.B+Inner" fails on "+", and
		/// "A.EventLog" fails on "Event".
		/// </summary>
		private static bool IsValidType(System.Type type) {
			string t = type.FullName;
			return
				!t.Contains("<") && !t.Contains("`1") && !t.Contains("[") && !t.Contains("Resources")
				&& !t.Contains("Event") && !t.Contains("Delegate") && !t.Contains("Cache")
				&& !t.EndsWith(".Tests") && !t.EndsWith("+Tests") && !t.Contains("csogg.") &&
				!t.Contains("csvorbis.") && !t.EndsWith("Performance") && !t.Contains("+") &&
				!t.EndsWith("WindowWPF") &&
				!t.Contains("<PrivateImplementationDetails>") && !t.Contains("IHideObjectMembers");
		}

		/// <summary>
		/// For each path, skips excluded files, takes the assembly from Factory.loadedAssemblies or
		/// loads and caches it, then passes each valid type to process. A failure in one assembly
		/// is logged and the loop moves on to the next.
		/// </summary>
		private static void IterateAssemblies(System.Collections.Generic.List<string> assemblies,
			ProcessType process) {
			// A trailing backslash is removed so this path can compare equal to a directory string
			// written without one.
			string currentDirectory = Delta.Utilities.Helpers.DirectoryHelper.GetCurrentDirectory();
			if (currentDirectory.EndsWith(@"\"))
				currentDirectory = currentDirectory.Substring(0, currentDirectory.Length - 1);
			foreach (string assemblyPath in assemblies) {
				var filename = Delta.Utilities.Helpers.FileHelper.GetFilename(assemblyPath, true);
				// Filenames are compared without extension here; "Jitter" can only match a name
				// given with no extension.
				if (filename.StartsWith("Delta.Utilities.") ||
					(filename.StartsWith("Delta.ContentSystem.Server") || filename.EndsWith(".Tests")) ||
					(filename == "Delta.OpenTK" || filename == "JigLibX" || filename == "Jitter"))
					continue;
				try {
					System.Reflection.Assembly assembly = null;
					// The cache is keyed by filename, so the second pass of GenerateTypeMap reuses
					// the assemblies the first pass loaded instead of loading them again.
					if (!Factory.loadedAssemblies.TryGetValue(filename, out assembly)) {
						string assemblyDirectory =
							Delta.Utilities.Helpers.FileHelper.GetDirectoryPath(assemblyPath);
						string localAssemblyPath = System.IO.Path.Combine(currentDirectory,
							Delta.Utilities.Helpers.FileHelper.GetFilename(assemblyPath));
						// Copies only when the assembly sits outside the current directory; an
						// empty directory part means a bare filename, which is then loaded from
						// the current directory.
						if (assemblyDirectory != "" &&
							!Delta.Utilities.Helpers.StringHelper.Compare(currentDirectory, assemblyDirectory))
						{
							try {
								Delta.Utilities.Helpers.FileHelper.Copy(assemblyPath, localAssemblyPath, true);
								// The symbols file path comes from swapping the extension, and it
								// is copied beside the local assembly only when it exists.
								string pdbPath = assemblyPath.Replace(".dll", ".pdb").Replace(".exe", ".pdb");
								if (Delta.Utilities.Helpers.FileHelper.Exists(pdbPath)) {
									Delta.Utilities.Helpers.FileHelper.Copy(pdbPath,
										localAssemblyPath.Replace(".dll", ".pdb").Replace(".exe", ".pdb"), true);
								}
							}
							catch (System.Exception exception) {
								Delta.Utilities.Helpers.Log.Warning("Failed to copy assembly '" +
									assemblyPath + "': " + exception.Message, false);
								// If copying fails the assembly is loaded from its original
								// location instead.
								localAssemblyPath = assemblyPath;
							}
						}
						// LoadFile loads that exact path, and the result is cached under filename
						// so later scans reuse it.
						assembly = System.Reflection.Assembly.LoadFile(localAssemblyPath);
						Factory.loadedAssemblies.Add(filename, assembly);
					}
					try {
						// GetTypes throws ReflectionTypeLoadException when some types cannot load;
						// the handler below still processes the ones that did.
						var types = assembly.GetTypes();
						foreach (var type in types) {
							if (IsValidType(type))
								process.Invoke(type, assembly);
						}
					} catch (System.Reflection.ReflectionTypeLoadException ex) {
						// In ex.Types the entries for types that failed to load are null, so they
						// are skipped before the validity check.
						foreach (System.Type type in ex.Types) {
							if (type == null || !IsValidType(type))
								continue;
							process.Invoke(type, assembly);
						}
						var message = "Failed to load types of assembly '" + filename + "': " +
							ex.Message;
						foreach (System.Exception exception in ex.LoaderExceptions) {
							if (exception is System.IO.FileNotFoundException)
								message = "\nPlease add missing assembly to process '" + assemblyPath + "': ";
							message += "\n" + exception.Message;
						}
						Delta.Utilities.Helpers.Log.Info(message);
					}
				}
				catch (System.IO.FileNotFoundException ex) {
					Delta.Utilities.Helpers.Log.Info("Could not load assembly '" + assemblyPath + "': " +
						ex.FileName);
				}
				catch (System.Exception ex) {
					// Any other error is logged as a warning and the loop goes on to the next
					// path.
					Delta.Utilities.Helpers.Log.Warning(ex.ToString(), false);
				}
			}
		}

		/// <summary>
		/// Returns a map from base type to its implementations, scanning files that match the
		/// Delta.* pattern in the current directory when onlyLocalAssemblies is true. Empty lists
		/// are dropped and the rest are sorted by descending priority.
		/// </summary>
		private static System.Collections.Generic.Dictionary<
			System.Type,
			System.Collections.Generic.List<ImplementingType>> GenerateTypeMap(
			bool onlyLocalAssemblies) {
			var assemblies = new System.Collections.Generic.List<string>();
			if (onlyLocalAssemblies) {
				var currentDirecory = Delta.Utilities.Helpers.DirectoryHelper.GetCurrentDirectory();
				var assemblyPathes = Delta.Utilities.Helpers.DirectoryHelper.GetFilesMultiPattern(
					currentDirecory, "Delta.*.so|Delta.*.dll|Delta.*.exe", false);
				
				foreach (var assemblyPath in assemblyPathes) {
					// Files ending in .vshost.exe are left out of the scan.
					if (!assemblyPath.EndsWith(".vshost.exe"))
						assemblies.Add(assemblyPath);
				}
			}

			var implementingTypeMap = new System.Collections.Generic.Dictionary<
				System.Type, System.Collections.Generic.List<ImplementingType> >();
			
			// First all types which are abstract or interfaces which are used by implementing classes
			IterateAssemblies(assemblies, (type, assembly) => {
				// A type already registered is skipped, so it keeps the first list made for it.
				if (implementingTypeMap.ContainsKey(type))
					return;
				bool isSingleton = BralaVan.Dynamic.Attributes.SingletonAttribute.IsSingletonType(type);
				int priority = BralaVan.Dynamic.Attributes.PriorityAttribute.GetPriorityType(type);
				// Keys are abstract unsealed classes, interfaces, and singleton-marked types;
				// static classes are abstract and sealed, so they are excluded.
				if (((type.IsAbstract && !type.IsSealed) || type.IsInterface) | isSingleton) {
					var implementingTypes = new System.Collections.Generic.List<ImplementingType>();
					// A concrete singleton type lists itself as its own first implementation. The
					// second pass starts at its BaseType, so it is not added to its own key again.
					if (!type.IsAbstract && !type.IsInterface)
						implementingTypes.Add(new ImplementingType(
							type.FullName, assembly.FullName.Split(',')[0], priority));
					implementingTypeMap.Add(type, implementingTypes);
				}
			});

			// Now iterate again to find types which implement baseclasses or interfaces
			IterateAssemblies(assemblies, (type, assembly) => {
				string assemblyName = assembly.FullName.Split(',')[0];
				if (!type.IsAbstract && !type.IsInterface) {
					var priority = BralaVan.Dynamic.Attributes.PriorityAttribute.GetPriorityType(
						type);
					// Check baseclasses of current type
					System.Type parentType = type;
					// Walks every ancestor, not just the direct base. Example: C derives from B,
					// which derives from A, and both A and B are abstract, so C is added under
					// both A and B.
					while ((parentType = parentType.BaseType) != null) {
						if (implementingTypeMap.ContainsKey(parentType))
							implementingTypeMap[parentType].Add(
								new ImplementingType(type.FullName, assemblyName, priority));
					}
					// Check interfaces current type implements
					foreach (var interfaceType in type.GetInterfaces()) {
						if (implementingTypeMap.ContainsKey(interfaceType))
							implementingTypeMap[interfaceType].Add(
								new ImplementingType(type.FullName, assemblyName, priority));
					}
				}
			});

			var comparer = new ImplementingTypeComparer();
			// Keys to drop are collected first and removed after the loop, because removing from
			// the dictionary while enumerating its Keys would throw.
			var typesToRemove = new System.Collections.Generic.List<System.Type>();
			foreach (var type in implementingTypeMap.Keys) {
				var implementingTypes = implementingTypeMap[type];
				if (implementingTypes.Count == 0) {
					typesToRemove.Add(type);
					if (!onlyLocalAssemblies)
						Delta.Utilities.Helpers.Log.Info(
							"No implementation for '" + type.Name + "'. Check if assemblies which implement this type are in search path.");
				}
				else
					implementingTypes.Sort(comparer);
			}
			foreach (var type in typesToRemove)
				implementingTypeMap.Remove(type);
			return implementingTypeMap;
		}

		/// <summary>
		/// Generates a type map and merges it into the static dictionary under each type's simple
		/// name. It also sets the fallback flag, so the hard-coded table is never merged after this
		/// runs. outputFilePath is not read here.
		/// </summary>
		public static void DynamicUpdateTypeMap(bool onlyLocalAssemblies, string outputFilePath) {
			alreadyUpdatedAssemblyFallbackList = true;
			if (!onlyLocalAssemblies)
			{
				if (alreadyDynamicUpdateTypeMapFalse)
					return;
				alreadyDynamicUpdateTypeMapFalse = true;
			}
			var implementingTypeMap = GenerateTypeMap(onlyLocalAssemblies);
			System.Collections.Generic.List<ImplementingType> implementingTypesCopy = null;
			foreach (var type in implementingTypeMap.Keys) {
				// Each entry is copied so the static dictionary shares no ImplementingType objects
				// with the generated map.
				implementingTypesCopy = new System.Collections.Generic.List<ImplementingType>();
				foreach (var implementingType in implementingTypeMap[type])
					implementingTypesCopy.Add(new ImplementingType(implementingType.TypeName, implementingType.AssemblyName, implementingType.Priority));
				// For an existing key, only entries whose name and assembly are new get appended
				// at the end, so they follow the existing ones whatever their priority.
				if (ImplementingTypeMap.ContainsKey(type.Name))
				{
					var existingList = ImplementingTypeMap[type.Name];
					foreach (var curType in implementingTypesCopy)
					{
						var alreadyExists = false;
						foreach (var existingType in existingList)
						{
							if (curType.TypeName == existingType.TypeName && curType.AssemblyName == existingType.AssemblyName)
							{
								alreadyExists = true;
								break;
							}
						}
						if (!alreadyExists)
							existingList.Add(curType);
					}
					continue;
				}
				// A new key stores the copy, which keeps the descending priority order
				// GenerateTypeMap gave it.
				ImplementingTypeMap.Add(type.Name, implementingTypesCopy);
			}
		}

		/// <summary>
		/// Returns the live list from the dictionary, so changes a caller makes show up in later
		/// lookups, or null when the name is unknown. Example: on an empty map, the first call for
		/// "Shader" with allowLoadingMoreAssemblies true merges the fallback table and returns its
		/// two entries. A later call for a name that is still unknown returns null without merging
		/// again.
		/// </summary>
		public static System.Collections.Generic.List<ImplementingType>
			GetImplementationList(string typeName, bool allowLoadingMoreAssemblies) {
			if (!ImplementingTypeMap.ContainsKey(typeName)) {
				if (allowLoadingMoreAssemblies && !alreadyUpdatedAssemblyFallbackList) {
					alreadyUpdatedAssemblyFallbackList = true;
					AssemblyFallbackList.FillExtraAssemblyTypeMap(ImplementingTypeMap);
					if (ImplementingTypeMap.ContainsKey(typeName))
						return ImplementingTypeMap[typeName];
				}
				return null;
			}
			return ImplementingTypeMap[typeName];
		}
	}
}
