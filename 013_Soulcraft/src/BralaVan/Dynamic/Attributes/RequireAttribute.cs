using System;

namespace BralaVan.Dynamic.Attributes
{
	/// <summary>
	/// The given module is created by the Factory before any instance of the tagged type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class RequireAttribute : Attribute
	{
		public readonly Type RequiredType;

		public RequireAttribute(Type setRequiredType)
		{
			RequiredType = setRequiredType;
		}
	}
}
