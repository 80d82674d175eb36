using System;
using System.Collections.Generic;
using System.Reflection;
using BralaVan.Dynamic.Attributes;
using Delta.Utilities.Helpers;

namespace BralaVan.Dynamic
{
	/// <summary>
	/// Creates the implementation of an engine type: the first implementation that the assembly
	/// list names and a loaded assembly holds, otherwise any implementation in the loaded
	/// assemblies. Singleton types are created once.
	/// </summary>
	public static class Factory
	{
		#region Fields
		/// <summary>
		/// Assemblies found so far, by name.
		/// </summary>
		internal static Dictionary<string, Assembly> loadedAssemblies =
			new Dictionary<string, Assembly>(StringComparer.InvariantCultureIgnoreCase);

		private static readonly Dictionary<Type, Type> implementations = new Dictionary<Type, Type>();
		private static readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>();
		#endregion

		#region Methods
		/// <summary>
		/// Creates the implementation of T with the given constructor arguments, null if there is
		/// none.
		/// </summary>
		public static T Create<T>(params object[] args) where T : class
		{
			Type implementation = GetImplementation(typeof(T));
			if (implementation == null)
			{
				Log.Warning("Unable to find any implementation of '" + typeof(T).Name + "'", false);
				return null;
			}
			return (T)CreateInstance(implementation, args);
		}

		/// <summary>
		/// Creates the given type, after the modules it requires. A singleton type gives its one
		/// instance.
		/// </summary>
		public static object CreateInstance(Type type, params object[] args)
		{
			lock (singletons)
			{
				object instance;
				bool isSingleton = SingletonAttribute.IsSingletonType(type);
				if (isSingleton && singletons.TryGetValue(type, out instance))
					return instance;
				foreach (RequireAttribute require in type.GetCustomAttributes(typeof(RequireAttribute), true))
				{
					Type requiredType = GetImplementation(require.RequiredType);
					if (requiredType != null)
						CreateInstance(requiredType);
				}
				instance = Activator.CreateInstance(type,
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
					BindingFlags.CreateInstance | BindingFlags.DoNotWrapExceptions, null, args ?? new object[0], null);
				if (isSingleton)
					singletons[type] = instance;
				return instance;
			}
		}

		/// <summary>
		/// The first concrete type in the loaded assemblies that derives from or implements the
		/// given type, null if there is none.
		/// </summary>
		public static Type GetImplementationFromLoadedAssemblies(Type baseType)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException ex)
				{
					types = ex.Types;
				}
				foreach (Type type in types)
					if (type != null && type != baseType && !type.IsAbstract && !type.IsInterface &&
						baseType.IsAssignableFrom(type))
						return type;
			}
			return null;
		}

		private static Type GetImplementation(Type baseType)
		{
			Type implementation;
			lock (implementations)
			{
				if (implementations.TryGetValue(baseType, out implementation))
					return implementation;
				List<ImplementingType> list = AssemblyListGenerator.GetImplementationList(baseType.Name, true);
				if (list != null)
					foreach (ImplementingType implementingType in list)
					{
						Assembly assembly = FindAssembly(implementingType.AssemblyName);
						Type type = assembly == null ? null : assembly.GetType(implementingType.TypeName, false);
						if (type != null && !type.IsAbstract && baseType.IsAssignableFrom(type))
						{
							implementation = type;
							break;
						}
					}
				if (implementation == null)
					implementation = baseType.IsAbstract || baseType.IsInterface
						? GetImplementationFromLoadedAssemblies(baseType) : baseType;
				implementations[baseType] = implementation;
				return implementation;
			}
		}

		/// <summary>
		/// Assembly names compare without case, as the runtime does.
		/// </summary>
		private static Assembly FindAssembly(string assemblyName)
		{
			Assembly assembly;
			if (loadedAssemblies.TryGetValue(assemblyName, out assembly))
				return assembly;
			foreach (Assembly loadedAssembly in AppDomain.CurrentDomain.GetAssemblies())
				if (StringComparer.InvariantCultureIgnoreCase.Equals(loadedAssembly.GetName().Name, assemblyName))
				{
					loadedAssemblies.Add(assemblyName, loadedAssembly);
					return loadedAssembly;
				}
			return null;
		}
		#endregion
	}
}
