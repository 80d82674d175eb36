/*
 * Appends lines to a text file and starts the file over once it has reached a size limit. Any
 * failure while opening leaves the writer null; then Write does nothing and Valid is false.
 * AutoFlush writes each line through as soon as it is written.
 */
using System;
using System.IO;

namespace Delta.Utilities.Helpers
{
	public class TextFileWriter : IDisposable
	{
		private StreamWriter writer;

		public bool Valid
		{
			get { return writer != null; }
		}

		public int SeekPosition
		{
			get { return writer == null ? 0 : (int)writer.BaseStream.Position; }
			set
			{
				if (writer != null)
				{
					writer.BaseStream.Seek(value, SeekOrigin.Begin);
				}
			}
		}

		public TextFileWriter(string filename, int maxFileSize, bool ignoreFileExceptions)
		{
			Init(filename, maxFileSize);
		}

		public TextFileWriter(string filename)
		{
			Init(filename, 0);
		}

		private void Init(string filename, int maxFileSize)
		{
			try
			{
				Stream fs = FileHelper.Open(filename, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);

				// Example: with a limit of 1000, an existing 1200-byte file is reopened with
				// Create, which empties it. A limit of 0 never truncates.
				if (maxFileSize > 0 && fs.Length >= maxFileSize)
				{
					fs.Close();
					fs = FileHelper.Open(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
				}

				// Only an empty file is given the UTF-8 encoding with its byte order mark, so the
				// mark is never written into the middle of existing text.
				writer = (fs.Length == 0) ? new StreamWriter(fs, System.Text.Encoding.UTF8) : new StreamWriter(fs);
				writer.BaseStream.Seek(0, SeekOrigin.End);
				writer.AutoFlush = true;
			}
			catch (Exception)
			{
				writer = null;
			}
		}

		public void Dispose()
		{
			if (writer != null)
			{
				try
				{
					writer.Close();
				}
				catch
				{
				}
			}

			writer = null;
			GC.SuppressFinalize(this);
		}

		~TextFileWriter()
		{
			Dispose();
		}

		public void Write(string text)
		{
			if (Valid)
			{
				writer.WriteLine(text);
			}
		}
	}
}
