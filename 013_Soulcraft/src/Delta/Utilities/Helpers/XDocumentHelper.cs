using System.IO;
using System.Xml.Linq;

namespace Delta.Utilities.Helpers
{
	//! Helper methods for the XDocument (used in Xml files read/write)
	public static class XDocumentHelper
	{
		//! Save the document to an output stream
		public static void Save(this XDocument document, Stream outputStream)
		{
			// outputStream is not closed here, so the caller keeps ownership of it.
			document.Save(new StreamWriter(outputStream));
		}
	}
}
