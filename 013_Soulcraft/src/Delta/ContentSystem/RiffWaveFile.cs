/*
 * Lazily parses a RIFF/WAVE header from a BinaryReader and returns the raw PCM sample bytes. Every
 * property getter first calls ReadHeader, which runs only once and leaves the reader positioned at
 * the start of the sample data. GetPCMData then reads dataSizeInByte bytes from that position and
 * caches them. Both steps share one stream position, so the reader must not be moved by other code
 * between construction and GetPCMData.
 */
using System;
using System.IO;
using Android.Runtime;

namespace Delta.ContentSystem
{
	//Sry the IO streaming refactoring broke much in Android, needed for wave files
	[Preserve(AllMembers = true)]
	public class RiffWaveFile
	{
		#region Fields
		private PCMFormat codec;
		private int channels;
		private int bitsPerSample;
		private int sampleRate;
		private float length;
		private BinaryReader inputStream;
		private bool headerAlreadyRead;
		private byte[] pcmData;
		private int blockAlign;
		private int dataSizeInByte;
		private int samplesPerBlock;
		private int totalSampleCount;
		#endregion

		#region Properties
		public PCMFormat Codec
		{
			get { ReadHeader(); return this.codec; }
		}

		public int Channels
		{
			get { ReadHeader(); return this.channels; }
		}

		public int BitsPerSample
		{
			get { ReadHeader(); return this.bitsPerSample; }
		}

		public int SampleRate
		{
			get { ReadHeader(); return this.sampleRate; }
		}

		public float Length
		{
			get { ReadHeader(); return this.length; }
		}
		#endregion

		public RiffWaveFile(BinaryReader dataStream)
		{
			this.inputStream = dataStream;
			this.headerAlreadyRead = false;
		}

		private void ReadHeader()
		{
			if (this.headerAlreadyRead)
			{
				return;
			}

			// The flag is set before parsing starts, so if parsing throws, later calls do not
			// retry and return the fields only as far as they were filled.
			this.headerAlreadyRead = true;
			string chunkId = new string(inputStream.ReadChars(4));
			if (chunkId != "RIFF")
			{
				throw new NotSupportedException("The file is no RIFF(Wave) file.");
			}

			inputStream.ReadInt32(); //chunkSize is unused
			string format = new string(inputStream.ReadChars(4));
			if (format != "WAVE")
			{
				throw new NotSupportedException("The RIFF file is not in the Wave format.");
			}

			string fmtStr = new string(inputStream.ReadChars(4));
			if (fmtStr != "fmt ")
			{
				throw new NotSupportedException("There is no valid 'fmt' signature.");
			}

			int subChunk1Size = inputStream.ReadInt32();
			this.codec = (PCMFormat)inputStream.ReadInt16();

			if (this.codec != PCMFormat.PCM)
			{
				throw new NotSupportedException("We only support PCM data. Your data was encoded with: " + this.codec);
			}
			this.channels = inputStream.ReadInt16();
			this.sampleRate = inputStream.ReadInt32();

			inputStream.ReadInt32(); //byte rate is unused
			this.blockAlign = inputStream.ReadInt16();
			this.bitsPerSample = inputStream.ReadInt16();
			if (this.codec == PCMFormat.MS_ADPCM)
			{
				this.bitsPerSample = 16;
			}

			// After the extension size, the code reads or skips 26 bytes (2+4+16+2+2), so the
			// extra seek skips whatever remains of the extension, e.g. a size of 32 skips 6 more
			// bytes.
			if (subChunk1Size > 16)
			{
				subChunk1Size = inputStream.ReadInt16();
				this.samplesPerBlock = inputStream.ReadInt16();
				int identifier = inputStream.ReadInt32();
				inputStream.BaseStream.Seek(16, SeekOrigin.Current);
				int numberOfCoefs = inputStream.ReadInt16();
				inputStream.ReadInt16();
				inputStream.BaseStream.Seek(subChunk1Size - 26, SeekOrigin.Current);
			}


			// The fact chunk is optional; if the id is something else, seeking back 4 bytes lets
			// the loop below read it again.
			string fact = new string(inputStream.ReadChars(4));
			if (fact == "fact")
			{
				inputStream.ReadInt32();
				this.totalSampleCount = inputStream.ReadInt32();
			}
			else
			{
				inputStream.BaseStream.Seek(-4, SeekOrigin.Current);
			}

			string data = "";
			int size = 0;
			// Each pass skips the previous chunk's body (size is 0 on the first pass), then reads
			// the next id and size until "data" is found. Reading past the end throws, which ends
			// the loop and leads to the exception below.
			do
			{
				try
				{
					inputStream.BaseStream.Seek(size, SeekOrigin.Current);
					data = new string(inputStream.ReadChars(4));
					size = inputStream.ReadInt32();
				}
				catch (Exception)
				{
					break;
				}
			} while (data != "data");

			if (data != "data")
			{
				throw new NotSupportedException("The Wave data are wrong.");
			}

			this.dataSizeInByte = size;
			// Gives the duration in seconds, e.g. 176400 bytes at 44100 Hz, 2 channels and 16 bits
			// gives 176400 / (44100*2*2) = 1.0.
			this.length = (float)((double)dataSizeInByte / (double)(this.SampleRate * this.Channels * (this.BitsPerSample / 8)));
		}

		public byte[] GetPCMData()
		{
			if (pcmData != null)
			{
				return pcmData;
			}

			ReadHeader();
			if (this.codec == PCMFormat.PCM)
			{
				// ReadHeader left the stream at the first sample byte, so this reads exactly the
				// data chunk body.
				pcmData = this.inputStream.ReadBytes(dataSizeInByte);
				return pcmData;
			}
			throw new NotSupportedException("We only support PCM data. Your data was encoded with: " + this.codec);
		}
	}
}
