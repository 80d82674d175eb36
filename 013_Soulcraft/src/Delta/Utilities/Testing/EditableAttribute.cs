using System;

namespace Delta.Utilities.Testing
{
	/// <summary>
	/// Marks a property that an editor shows for editing, optionally under a category.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class EditableAttribute : Attribute
	{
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
