// Stands in for the Android host: the Java.Interop peer types, with no Java behind them.
namespace Java.Interop
{
	public interface IJavaPeerable
	{
		JniPeerMembers JniPeerMembers { get; }
	}

	/// <summary>
	/// The Java members of a bound type. Bindings built here have none to look up.
	/// </summary>
	public class JniPeerMembers
	{
		public JniPeerMembers(string jniPeerTypeName, System.Type managedPeerType)
		{
			JniPeerTypeName = jniPeerTypeName;
			ManagedPeerType = managedPeerType;
		}

		public string JniPeerTypeName { get; }
		public System.Type ManagedPeerType { get; }
	}
}
