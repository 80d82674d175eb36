// Stands in for the Android host: java.io, on this machine's files.
namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string pathname)
		{
			Path = pathname;
		}

		public string Path { get; }
	}
}
