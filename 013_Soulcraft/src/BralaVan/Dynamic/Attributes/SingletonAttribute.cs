using System;

namespace BralaVan.Dynamic.Attributes
{
	/// <summary>
	/// The Factory creates one instance of the tagged type and hands that out on every Create.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
	public class SingletonAttribute : Attribute
	{
		/// <summary>
		/// True when the type, one of its base classes or one of its interfaces is tagged.
		/// </summary>
		public static bool IsSingletonType(Type type)
		{
			if (type.IsDefined(typeof(SingletonAttribute), true))
				return true;
			foreach (Type interfaceType in type.GetInterfaces())
				if (interfaceType.IsDefined(typeof(SingletonAttribute), false))
					return true;
			return false;
		}
	}
}
