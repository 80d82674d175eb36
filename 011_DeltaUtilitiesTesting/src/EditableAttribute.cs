using System;

namespace Delta.Utilities.Testing
{
	/// <summary>
	/// Marks a property that editing tools show, optionally under a category.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class EditableAttribute : Attribute
	{
		/// <summary>
		/// Category the property is listed under, empty for the default one.
		/// </summary>
		public string Category { get; private set; }

		public EditableAttribute()
			: this("")
		{
		}

		public EditableAttribute(string setCategory)
		{
			Category = setCategory;
		}
	}
}
