using System;
using System.Collections.Generic;
using System.Linq;

namespace BralaVan.Dynamic
{
	/// <summary>
	/// A module of the engine (time, input, graphic, content, media). Each module registers itself
	/// when it is constructed and runs once per frame from Application.Run, after the module it
	/// depends on.
	/// </summary>
	public abstract class DynamicModule
	{
		#region Fields
		/// <summary>
		/// Registered modules, in the order they were made.
		/// </summary>
		private static readonly List<DynamicModule> modules = new List<DynamicModule>();

		/// <summary>
		/// Set by modules whose device is not usable yet, e.g. a graphic waiting for its first
		/// reset.
		/// </summary>
		protected bool isValid = true;
		#endregion

		#region Properties
		public string Name { get; private set; }

		/// <summary>
		/// The module type this module runs after, null for the application itself.
		/// </summary>
		public Type Dependency { get; private set; }

		/// <summary>
		/// Number of modules in the chain down to the application, which sets the run order.
		/// </summary>
		private int Depth
		{
			get
			{
				foreach (DynamicModule module in modules)
					if (module != this && Dependency != null && Dependency.IsInstanceOfType(module))
						return module.Depth + 1;
				return Dependency == null ? 0 : 1;
			}
		}
		#endregion

		#region Constructors
		protected DynamicModule(string setName, Type setDependency)
		{
			Name = setName;
			Dependency = setDependency;
			if (Dependency != null)
				lock (modules)
					modules.Add(this);
		}
		#endregion

		#region Methods
		public abstract void Run();

		/// <summary>
		/// Runs every registered module once, each after the module it depends on.
		/// </summary>
		internal static void RunModules()
		{
			DynamicModule[] currentModules;
			lock (modules)
				currentModules = modules.OrderBy(module => module.Depth).ToArray();
			foreach (DynamicModule module in currentModules)
				module.Run();
		}

		public override string ToString()
		{
			return GetType().Name + " Name=" + Name;
		}
		#endregion
	}
}
