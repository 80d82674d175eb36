using System;

namespace BralaVan.Dynamic.Attributes
{
	/// <summary>
	/// Tags a module, or a type a module provides, with the setting that names the module in use,
	/// e.g. Graphic with SettingItems.GraphicModule.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
	public class SettingAttribute : Attribute
	{
		public readonly SettingItems Item;
		/// <summary>
		/// True for types that belong to the module (images, geometries), false for the module
		/// itself.
		/// </summary>
		public readonly bool IsPartOfModule;

		public SettingAttribute(SettingItems setItem)
			: this(setItem, false)
		{
		}

		public SettingAttribute(SettingItems setItem, bool setIsPartOfModule)
		{
			Item = setItem;
			IsPartOfModule = setIsPartOfModule;
		}
	}
}
