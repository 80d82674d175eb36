namespace BralaVan.Dynamic
{
	/// <summary>
	/// One implementation of a base type, named by its full type name and the assembly holding it.
	/// </summary>
	public class ImplementingType
	{
		public string TypeName { get; private set; }
		public string AssemblyName { get; private set; }
		public int Priority { get; private set; }

		public ImplementingType(string setTypeName, string setAssemblyName, int setPriority)
		{
			TypeName = setTypeName;
			AssemblyName = setAssemblyName;
			Priority = setPriority;
		}

		public override string ToString()
		{
			return TypeName + ", " + AssemblyName + " (" + Priority + ")";
		}
	}
}
