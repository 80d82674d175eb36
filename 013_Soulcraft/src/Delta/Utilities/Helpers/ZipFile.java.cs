using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Android.OS;

namespace Delta.Utilities.Helpers
{
    /// <summary>
    /// This class is used for an optimized zip reading.
    /// The LoadEntries is responsible for parsing the zip file and creating a list of all files
    /// stored in the zip file.
    /// Whenever a file is to be opened the library looks it up in the dictionary.
    /// </summary>
    class ZipFile
    {
        #region Zip Constants
        /// <summary>
        /// General constants used to handle Zip files.
        /// </summary>
        public const int LocalHeader = 30;

        /// <summary>
        /// Local entry flags
        /// </summary>
        public const int LocalSignature = 'P' | ('K' << 8) | (3 << 16) | (4 << 24);

        /// <summary>
        /// Default encoder version.
        /// </summary>
        public const int LocalVersion = 4;

        /// <summary>
        /// Flags for local file header
        /// </summary>
        public const int LocalFlag = 6;

        /// <summary>
        /// Local how flags
        /// </summary>
        public const int LocalHow = 8;

        /// <summary>
        /// Local DOS time for entry
        /// </summary>
        public const int LocalTime = 10;

        /// <summary>
        /// Local entry CRC
        /// </summary>
        public const int LocalCrc = 14;

        /// <summary>
        /// Local entry compressed size
        /// </summary>
        public const int LocalSize = 18;

        /// <summary>
        /// Local entry uncompressed length
        /// </summary>
        public const int LocalLength = 22;

        /// <summary>
        /// Local entry name length
        /// </summary>
        public const int LocalName = 26;

        /// <summary>
        /// Local entry extra field info length
        /// </summary>
        public const int LocalExtension = 28;

        /* extern entry */
        /// <summary>
        /// Signature for descriptor entry
        /// </summary>
        public const int SpanningSig = 'P' | ('K' << 8) | (7 << 16) | (8 << 24);

        /// <summary>
        /// Temporary spanning signature
        /// </summary>
        public const int SpanningTempSig = ('P' | ('K' << 8) | ('0' << 16) | ('0' << 24));

        /// <summary>
        /// Signature for extern entry
        /// </summary>
        public const int ExternSig = ('P' | ('K' << 8) | (7 << 16) | (8 << 24));

        /// <summary>
        /// Size of extern entry
        /// </summary>
        public const int ExternHeader = 16;

        /// <summary>
        /// Extern entry CRC
        /// </summary>
        public const int ExternCrc = 4;

        /// <summary>
        /// Extern entry compressed size
        /// </summary>
        public const int ExternSize = 8;

        /// <summary>
        /// Extern entry uncompressed size
        /// </summary>
        public const int ExternLength = 12;

        /* central directory entries */
        /// <summary>
        /// Central header digital signature
        /// </summary>
        public const int CentralDirectorySig = 'P' | ('K' << 8) | (1 << 16) | (2 << 24);

        /// <summary>
        /// Central header digital signature
        /// </summary>
        public const int CentralDirectorySig64 = 'P' | ('K' << 8) | (6 << 16) | (6 << 24);

        /// <summary>
        /// Central header digital signature
        /// </summary>
        public const int CentralDigitalSig = 'P' | ('K' << 8) | (5 << 16) | (5 << 24);

        /// <summary>
        /// Size of minimum central header
        /// </summary>
        public const int CentralHeader = 46;

        /// <summary>
        /// Central entry encoded by
        /// </summary>
        public const int CentralVem = 4;

        /// <summary>
        /// Central entry version
        /// </summary>
        public const int CentralVersion = 6;

        /// <summary>
        /// Central entry encryption flags
        /// </summary>
        public const int CentralFlag = 8;

        /// <summary>
        /// Central entry how flags
        /// </summary>
        public const int CentralHow = 10;

        /// <summary>
        /// The entry DOS time
        /// </summary>
        public const int CentralTime = 12;

        /// <summary>
        /// Central entry CRC
        /// </summary>
        public const int CentralCrc = 16;

        /// <summary>
        /// Central entry compressed size
        /// </summary>
        public const int CentralSize = 20;

        /// <summary>
        /// Central entry uncompressed length
        /// </summary>
        public const int CentralLength = 24;

        /// <summary>
        /// Central entry name length
        /// </summary>
        public const int CentralName = 28;

        /// <summary>
        /// Central entry extension length
        /// </summary>
        public const int CentralExtension = 30;

        /// <summary>
        /// Central entry comment length
        /// </summary>
        public const int CentralComment = 32;

        /// <summary>
        /// The entry disk start number.
        /// </summary>
        public const int CentralDiskStartNumber = 34;

        /// <summary>
        /// The entry internal file attributes.
        /// </summary>
        public const int CentralAttributes = 36;

        /// <summary>
        /// The entry external file attributes.
        /// </summary>
        public const int CentralExternalAttributes = 38;

        /// <summary>
        /// Central entry offset to local file header
        /// </summary>
        public const int CentralOffset = 42;

        /* entire end records */
        /// <summary>
        /// End of central directory digital signature.
        /// </summary>
        public const int EndSig = 'P' | ('K' << 8) | (5 << 16) | (6 << 24);

        /// <summary>
        /// Size of minimum end of central header
        /// </summary>
        public const int EndHeader = 22;

        /// <summary>
        /// Number of current disk from the end of central directory
        /// </summary>
        public const int EndNumberOfDisk = 4;

        /// <summary>
        /// Number of disk containing start of central directory
        /// </summary>
        public const int EndNumberOfDiskCentralDirectory = 6;

        /// <summary>
        /// Number of entries in central directory of current disk
        /// </summary>
        public const int EndEntriesInCentralDirectory = 8;

        /// <summary>
        /// Number of entries in the central directory of the zip file
        /// </summary>
        public const int EndTotalNumberOfEntriesInCentralDirectory = 10;

        /// <summary>
        /// Size of the central directory
        /// </summary>
        public const int EndSizeOfCentralDirectory = 12;

        /// <summary>
        /// Offset to start of central directory from the start of the archive
        /// </summary>
        public const int EndOffset = 16;

        /// <summary>
        /// Comment length
        /// </summary>
        public const int EndComment = 20;
        #endregion

        /// <summary>
        /// This is the maximum number of bytes used by the original encryption
        /// headers applied to an entry.
        /// </summary>
        public const int CryptoHeaderSize = 12;

        //! The stream containing the contents
        private readonly Stream baseStream;

        //! The patch file that overwrites the main set of files.
        private ZipFile patchFile;

        //! An array of entries in the zip archive.
        private ZipEntry[] entries;

        /// <summary>
        /// Set only by Open. GetStreamAsFD reopens the archive through this path.
        /// </summary>
        private string contentArchiveFile;

        /// <summary>
        /// The collection of files that have an offset inside the contents.
        /// </summary>
        protected Dictionary<string, int> contentFileOffsets;

        /// <summary>
        /// Instantiate with a base stream that can either be read-only or
        /// writeable.
        /// </summary>
        /// <param name="setBaseStream">The base stream to use.</param>
        public ZipFile(Stream setBaseStream)
        {
            // The stream must be seekable for LoadEntries. This object owns it, and Close closes
            // it.
            baseStream = setBaseStream;
        }

        /// <summary>
        /// This method is responsible for loading all existing entries in the ZipFile
        /// A ZipFile is just a collection of even smaller files all packed into one file
        /// use this method to extract the file (also called entries) for usage at runtime
        /// so game assets (xml, mesh, shaders, etc.) can be extracted at runtime.
        /// </summary>
        public void LoadEntries()
        {
            // Entries are found by seeking to recorded offsets, so a forward-only stream cannot be
            // read.
            if (!baseStream.CanSeek)
            {
                throw new Exception("ZipFile stream must be seekable");
            }

            // Rebuilt on every load, so names from an earlier load are dropped.
            contentFileOffsets = new Dictionary<string, int>();

            // Find the signature pointing to the central directory
            long locatedEndOfCentralDirectory = LocateBlockWithSignature(ZipFile.EndSig,
            baseStream.Length, ZipFile.EndHeader, 65535);

            // If we failed to locate a valid zip file offset signature, then quit
            if (locatedEndOfCentralDirectory < 0)
            {
                throw new Exception("Cannot find central directory");
            }

            // LocateBlockWithSignature leaves the stream just after the end-record signature.
            // These reads therefore follow the record's field order: disk numbers, entry counts,
            // directory size, directory offset and comment length. A 32-bit value of 2 GiB or more
            // comes out negative.
            int thisDisk = ReadLeShort();
            int startDisk = ReadLeShort();
            int entriesForThisDisk = ReadLeShort();
            int entriesForWholeCentralDirectory = ReadLeShort();
            int centralDirectorySize = ReadLeInt();
            int offsetOfCentralDirectory = ReadLeInt();
            int commentLength = ReadLeShort();


            // Number of entries in the archive
            entries = new ZipEntry[entriesForWholeCentralDirectory];

            // Seek to the start of the Central Directory
            baseStream.Seek(offsetOfCentralDirectory, SeekOrigin.Begin);

            // Read the entries from the central directory
            for (int i = 0; i < entriesForThisDisk; i++)
            {
                // Every record must start with the central directory signature. Any other value
                // aborts the whole load, and Open then returns null.
                if (ReadLeInt() != ZipFile.CentralDirectorySig)
                {
                    throw new Exception("Wrong Central Directory signature");
                }

                // Every field is read even when unused, because each read advances the stream.
                // This puts the name exactly 46 bytes (CentralHeader) into the record.
                int versionMadeBy = ReadLeShort();
                int versionToExtract = ReadLeShort();
                int bitFlags = ReadLeShort();
                int method = ReadLeShort();
                int dostime = ReadLeInt();				// Not used

                int crc = ReadLeInt();
                int csize = ReadLeInt();
                int size = ReadLeInt();
                int nameLength = ReadLeShort();
                int extraLength = ReadLeShort();

                int commentLengthInner = ReadLeShort();
                int diskStartNumber = ReadLeShort();    // Not used
                int internalAttributes = ReadLeShort(); // Not used
                int externalAttributes = ReadLeInt();
                int offset = ReadLeInt();

                // Only the name is read into this buffer. A zero-length name gives an empty
                // string, and the ZipEntry constructor throws on it.
                byte[] buffer = new byte[Math.Max(nameLength, commentLengthInner)];

                baseStream.Read(buffer, 0, nameLength);
                string name = ConvertToString(buffer, nameLength);

                ZipEntry zipEntry = new ZipEntry(name);
                // These fields were read as signed ints. Masking with 0xFFFFFFFFL restores the
                // unsigned 32-bit value, e.g. -1 becomes 4294967295.
                zipEntry.Crc = crc & 0xFFFFFFFFL;
                zipEntry.Size = size & 0xFFFFFFFFL;
                zipEntry.CompressedSize = csize & 0xFFFFFFFFL;

                // Skipping the extra field and then the comment leaves the stream on the next
                // record's signature.
                if (extraLength > 0)
                {
                    // Skip extra as I am not using it
                    baseStream.Seek(extraLength, SeekOrigin.Current);
                }

                if (commentLengthInner > 0)
                {
                    baseStream.Seek(commentLengthInner, SeekOrigin.Current);
                }

                // Position in entries; contentFileOffsets maps the name back to this index.
                zipEntry.ZipFileIndex = i;
                zipEntry.Offset = offset;
                // The local header's own name and extra lengths decide where the data starts.
                long nextRecord = baseStream.Position;
                baseStream.Seek(zipEntry.Offset + ZipFile.LocalName, SeekOrigin.Begin);
                int localNameLength = ReadLeShort();
                int localExtraLength = ReadLeShort();
                baseStream.Seek(nextRecord, SeekOrigin.Begin);
                // Example: local header offset 1000 with a 12-byte name and no extra field gives
                // DataOffset 1042 (1000 + 30 + 12).
                zipEntry.DataOffset = zipEntry.Offset + ZipFile.LocalHeader + localNameLength + localExtraLength;
                entries[i] = zipEntry;
                // Add throws on a duplicate name, which aborts the load.
                contentFileOffsets.Add(zipEntry.Name, i);
            }
        }

        /// <summary>
        /// Read an unsigned short in little endian byte order.
        /// </summary>
        /// <returns>Returns the value read.</returns>
        private int ReadLeShort()
        {
            // Low byte first. At end of stream ReadByte returns -1, which makes the result -1.
            return baseStream.ReadByte() | (baseStream.ReadByte() << 8);
        }

        /// <summary>
        /// Read an int in little endian byte order.
        /// </summary>
        /// <returns>Returns the value read.</returns>
        private int ReadLeInt()
        {
            // Low half first, e.g. bytes 01 02 03 04 give 0x04030201.
            return ReadLeShort() | (ReadLeShort() << 16);
        }

        /// <summary>
        /// Searches for a byte signature from the end of the file
        /// and returns the offset when found, -1 when not found.
        /// </summary>
        /// <param name="signature">The signature as an int to find.</param>
        /// <param name="endLocation">Location, searching backwards, to end search.</param>
        /// <param name="minimumBlockSize">Minimum size of the block where the signature
        /// should be found.
        /// </param>
        /// <param name="maximumVariableData">Maximum Size of the variable data.</param>
        /// <returns>Returns the offset of the first byte after the signature.</returns>
        private long LocateBlockWithSignature(int signature, long endLocation,
            int minimumBlockSize, int maximumVariableData)
        {
            // The end record is at least minimumBlockSize bytes long, so the search starts that
            // far before endLocation. A shorter stream returns -1.
            long location = endLocation - minimumBlockSize;
            if (location < 0)
            {
                return -1;
            }

            // Example: a 1000-byte archive with EndHeader 22 is probed from 978 back to max(978 -
            // 65535, 0) = 0. The value 65535 is the largest comment a 16-bit length field allows.
            long calculatedStart = Math.Max(location - maximumVariableData, 0);
            // Search backwards for a signature.
            do
            {
                if (location < calculatedStart)
                {
                    return -1;
                }
                // Post-decrement: each failed probe steps back one byte.
                baseStream.Seek(location--, SeekOrigin.Begin);
            }
            while (ReadLeInt() != signature);

            // Four bytes past the signature, where the end record's fields begin.
            return baseStream.Position;
        }

        /// <summary>
        /// CleanUp - this method cleans up the list of files extracted from the zip file
        /// this would in turn cause the game the throw exception is you try to open files
        /// stored in the zip archive.
        /// </summary>
        public void Dispose()
        {
            // Cleanup all files inside the archive
            contentFileOffsets.Clear();
            // Lookups are emptied, but the streams stay open until Close. Both methods also reach
            // the patch file.
            entries = null;

            if (patchFile != null)
            {
                patchFile.Dispose();
            }
        }

        /// <summary>
        /// CloseStreams - this method closes the streams responsible for extracting data
        /// from the zip archives.
        /// </summary>
        public void Close()
        {
            // GetFileStream wraps this same stream, so streams handed out earlier cannot be read
            // after this.
            baseStream.Close();

            if (patchFile != null)
            {
                patchFile.Close();
            }
        }

        public static ZipFile Open(string fileName)
        {
            // A missing file only logs a warning and returns null, so callers must check for null.
            if (!File.Exists(fileName))
            {
                Log.Warning("Can't open the zip file '" + fileName + "' because it doesn't exists");
                return null;
            }

            ZipFile z = null;
            try
            {
                Stream s = File.Open(fileName, FileMode.Open);
                z = new ZipFile(s);
                z.contentArchiveFile = fileName;

                if (z.entries == null)
                {
                    z.LoadEntries();
                }
            }
            catch (Exception e)
            {
                // Any failure while opening or parsing is logged. The stream is closed if a
                // ZipFile was already created, and null is returned.
                Log.Warning("Couldn't open the zip file '" + fileName + "' because of reason: '" + e.Message + "'");
                if (z != null)
                {
                    z.Close();
                }
                z = null;
            }

            return z;
        }

        /// <summary>
        /// This method is responsible for initializing a Stream to a file stored in the
        /// distributed .zip archive.
        /// </summary>
        /// <param name="filePath">
        /// The filename (w/ path) of the file you wish to create a stream for.
        /// This path is case sensitive !
        /// </param>
        /// <returns>Returns a stream associated with the given path, else returns a null object.</returns>
        public Stream GetFileStream(string filePath)
        {
            Stream s = null;

            try
            {
                int fileEntryIndex = -1;

                // The archive should only contain UNIX style file path !
                filePath = filePath.Replace("\\", "/");

                // The patch archive takes precedence for every path it contains. Paths use forward
                // slashes and match case-sensitively.
                if (patchFile != null && patchFile.Exists(filePath))
                {
                    s = patchFile.GetFileStream(filePath);
                }
                else if (contentFileOffsets.TryGetValue(filePath, out fileEntryIndex))
                {
                    // The use entry has index fileEntryIndex, so create a stream encapsulating
                    // the original filestream
                    ZipEntry entry = entries[fileEntryIndex];
                    // The wrapper covers CompressedSize bytes starting at DataOffset, which are
                    // the entry's bytes as stored in the archive.
                    s = new StreamWrapper(baseStream, entry.DataOffset, entry.CompressedSize);
                }
                else
                {
                    // A path found in neither archive gives null after the warning.
                    Log.Warning("File " + filePath + " not found in archive !!!");
                }
            }
            catch (Exception e)
            {
                Log.Warning("Couldn't open the file " + filePath + "' because of reason: '" + e.Message + "'");
            }

            return s;
        }

        /// <summary>
        /// This method is responsible for initializing a Stream to a file stored in the
        /// distributed .zip archive and returned as one tuple (stream, offset, length) which can be passed
        /// to for example the native Android (0 copy) asset manager.
        /// </summary>
        /// <param name="filePath">
        /// The filename (w/ path) of the file you wish to create a stream for.
        /// This path is case sensitive !
        /// </param>
        /// <returns>Returns a stream associated with the given path, else returns a null object.</returns>
        public bool GetStreamAsFD(string filePath, out ParcelFileDescriptor fd, out long offset, out long size)
        {
            // On every false return the out values stay null and 0.
            fd = null;
            offset = 0L;
            size = 0L;

            try
            {
                int fileEntryIndex = -1;

                // The archive should only contain UNIX style file path !
                filePath = filePath.Replace("\\", "/");

                if (patchFile != null && patchFile.Exists(filePath))
                {
                    // The descriptor, offset and size then refer to the patch archive, not this
                    // one.
                    return patchFile.GetStreamAsFD(filePath, out fd, out offset, out size);
                }
                else if (contentFileOffsets.TryGetValue(filePath, out fileEntryIndex))
                {
                    // The use entry has index fileEntryIndex, so create a stream encapsulating
                    // the original filestream
                    ZipEntry entry = entries[fileEntryIndex];
                    // Each call opens a new read-only descriptor on the archive file. Nothing here
                    // closes it; the caller owns it.
                    fd = ParcelFileDescriptor.Open(new Java.IO.File(contentArchiveFile), ParcelFileMode.ReadOnly);
                    // Offset and size address the stored bytes inside the archive, so a native
                    // reader can use them without copying.
                    offset = entry.DataOffset;
                    size = entry.CompressedSize;

                }
                else
                {
                    Log.Warning("File " + filePath + " not found in archive !!!");
                    return false;
                }
            }
            catch (Exception)
            {
                Log.Warning("Failed to open file " + filePath + " as FileDescriptor");
                return false;
            }

            return true;
        }

        public byte[] ReadAllBytes(string filePath)
        {
            // Null when the path is found in neither archive.
            Stream s = GetFileStream(filePath);
            if (s == null)
            {
                return null;
            }

            MemoryStream memStream = new MemoryStream();

            int offset = 0;
            int length = 4096;
            byte[] buffer = new byte[length];
            int bytesRead = 0;

            do
            {
                // The loop stops at the first read shorter than the buffer. Example: 10000 bytes
                // are read as 4096, 4096 and 1808.
                bytesRead = s.Read(buffer, 0, length);

                if (bytesRead > 0)
                {
                    memStream.Write(buffer, offset, bytesRead);
                }
            } while (bytesRead == length);

            s.Close();

            return memStream.ToArray();
        }

        /// <summary>
        /// This method is responsible for checking whether a given pathname exists in the archive
        /// or in neither of them !
        /// </summary>
        /// <param name="filePath">
        /// A filename (w/ path) of the file that is being checked.
        /// This path is case sensitive !
        /// </param>
        /// <returns>
        /// Returns True if the file at the given path does exist.
        /// Returns False otherwise.
        /// </returns>
        public bool Exists(string filePath)
        {
            // The archive should only contain UNIX style file path !
            filePath = filePath.Replace("\\", "/");
            // The main archive is checked first, then the patch; a match in either counts.
            return contentFileOffsets.ContainsKey(filePath) || (patchFile != null && patchFile.Exists(filePath));
        }

        /// <summary>
        /// This method is responsible for validating the contents of the archive
        /// by checking if the filesize matches the given check sizes
        /// This way the app can check if the archive on disk matches the necessary contents.
        /// Added after the very first Android release !
        /// </summary>
        /// <param name="checkFileSize">The required filesize of the archive in bytes.</param>
        /// <returns>Returns true if the archive is valid, else false.</returns>
        public bool Validate(long checkFileSize)
        {
            bool valid = false;

            // Only the total archive length is compared, and any difference fails. The contents
            // are never checked.
            valid = baseStream.Length == checkFileSize;

            return valid;
        }

        /// <summary>
        /// This method is responsible for converting a given byte buffer of
        /// length X (Y >= X) into the encoded string format (UTF-8)
        /// </summary>
        /// <param name="data">The buffer to convert</param>
        /// <returns>Returns the encoded version of the given buffer.</returns>
        public static string ConvertToString(byte[] data, int length)
        {
            // Entry names are always decoded as UTF-8, whatever the entry's flags say.
            return Encoding.UTF8.GetString(data, 0, length);
        }

        /// <summary>
        /// This method is responsible for converting a byte buffer to its encoded
        /// string representation (UTF-8)
        /// </summary>
        /// <param name="data">The byte buffer to encode</param>
        /// <returns>Returns the encoded version of the given byte buffer.</returns>
        public static string ConvertToString(byte[] data)
        {
            return ConvertToString(data, data.Length);
        }

        public void MergePatchFile(string patchFileName)
        {
            if (File.Exists(patchFileName))
            {
                // A patch that fails to open sets patchFile to null, replacing any earlier patch.
                // A missing file leaves the current patch in place.
                patchFile = Open(patchFileName);
            }
        }

        /// <summary>
        /// This class is responsible for handling all data relating to Zip Entries (a.k.a files)
        /// </summary>
        private class ZipEntry
        {
            /// <summary>
            /// Bits in known record which fields have been set. The getters return -1 for fields
            /// that were never set.
            /// </summary>
            private const int KnownSize = 1;
            private const int KnownCSize = 2;
            private const int KnownCrc = 4;
            private const int KnownTime = 8;
            private const int KnownExternAttributes = 16;

            public long DataOffset; // -- Offset in the zip file where actual data starts after entry information (used handle zip files)

            private ushort known;
            private int externalFileAttributes;        // -1 means not set
            private string name;                     	// entry Name (file path)
            private ulong size;                        // size of the file
            private ulong compressedSize;              // compressed size of the file
            private uint crc;                          // file content CRC
            private uint dosTime;                      // last modified time of the file

            private int flags;                         // general purpose bit flags for this entry
            private int zipFileIndex;                  // index into the archive of the .zip file where this entry was read from.

            private int offset;

            public int ZipFileIndex
            {
                get { return zipFileIndex; }
                set { zipFileIndex = value; }
            }

            public int Offset
            {
                get { return offset; }
                set
                {
                    // The int widens to long with sign extension, so any negative value throws. An
                    // offset of 2 GiB or more, read as a signed int, therefore aborts LoadEntries.
                    if ((value & unchecked((long)0xffffffff00000000L)) != 0)
                    {
                        throw new ArgumentOutOfRangeException("Offset");
                    }

                    offset = value;
                }
            }

            /// <summary>
            /// Gets the name for this entry.
            /// </summary>
            public string Name
            {
                get { return name; }
            }

            /// <summary>
            /// Gets a value indicating if the entry is a directory.
            /// directories are entries with no data.
            /// </summary>
            public bool IsDirectory
            {
                get
                {
                    int nameLength = name.Length;
                    // A trailing '/' marks a directory entry; an empty name never counts as one.
                    bool result = nameLength > 0 && (name[nameLength - 1] == '/');
                    return result;
                }
            }

            /// <summary>
            /// Check if file
            /// </summary>
            public bool IsFile
            {
                get
                {
                    bool result = !IsDirectory;
                    if (result && ((known & KnownExternAttributes) != 0))
                    {
                        result = false;
                    }
                    return result;

                }
            }

            /// <summary>
            /// Gets/Sets the file size
            /// </summary>
            public long Size
            {
                get { return ((known & KnownSize) != 0) ? (long)size : -1L; }
                set
                {
                    // Accepts 0 to 4294967295. LoadEntries masks its values into that range first.
                    if ((value & unchecked((long)0xffffffff00000000L)) != 0)
                    {
                        throw new ArgumentOutOfRangeException("size");
                    }
                    this.size = (ulong)value;
                    known |= KnownSize;
                }
            }

            /// <summary>
            /// Get/Sets the compressed entry size
            /// </summary>
            public long CompressedSize
            {
                get { return ((known & KnownCSize) != 0) ? (long)compressedSize : -1L; }
                set
                {
                    if ((value & unchecked((long)0xffffffff00000000L)) != 0)
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                    this.compressedSize = (ulong)value;
                    known |= KnownCSize;
                }
            }

            /// <summary>
            /// Get/Set the CRC check sigize for this file
            /// </summary>
            public long Crc
            {
                get { return ((known & KnownCrc) != 0) ? (crc & 0xFFFFFFFFL) : -1L; }
                set
                {
                    if ((crc & unchecked(0xffffffff00000000L)) != 0)
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                    this.crc = (uint)value;
                    known |= KnownCrc;
                }
            }

            /// <summary>
            /// Initializes an entry with the given name
            /// </summary>
            internal ZipEntry(string setName)
            {

                // A null or empty name throws, so a central record with a zero-length name aborts
                // the load.
                if (setName == null || setName.Length == 0)
                {
                    throw new ArgumentNullException("ZipEntry name");
                }

                this.name = setName;
                // -1 marks the index and the attributes as not yet assigned.
                this.zipFileIndex = -1;
                this.externalFileAttributes = -1;
            }

            /// <summary>
            /// Initializes an entry with a null as name to be used as parent.
            /// </summary>
            private ZipEntry()
            {
            }

            /// <summary>
            /// Create a copy of this entry.
            /// </summary>
            public ZipEntry Clone()
            {
                return new ZipEntry()
                {
                    known = known,
                    name = name,
                    size = size,
                    compressedSize = compressedSize,
                    crc = crc,
                    dosTime = dosTime,
                    externalFileAttributes = externalFileAttributes,
                    flags = flags,
                    zipFileIndex = zipFileIndex,
                    offset = offset
                };
            }

            /// <summary>
            /// Gets a string representation of this ZipEntry.
            /// </summary>
            /// <returns>A readable textual representation of this <see cref="ZipEntry"/></returns>
            public override string ToString()
            {
                return name;
            }
        }
    }


}
