using System;

namespace BralaVan.Dynamic.Attributes
{
	/// <summary>
	/// Orders implementations of the same base type; higher values are picked first.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class PriorityAttribute : Attribute
	{
		public const int DefaultPriority = 50;

		public readonly int Priority;

		public PriorityAttribute(int setPriority)
		{
			Priority = setPriority;
		}

		/// <summary>
		/// The priority the type is tagged with, DefaultPriority when it is not tagged.
		/// </summary>
		public static int GetPriorityType(Type type)
		{
			var attribute = (PriorityAttribute)GetCustomAttribute(type, typeof(PriorityAttribute), false);
			return attribute != null ? attribute.Priority : DefaultPriority;
		}
	}
}
