/*
 * Keeps data blobs in memory in the order they were added and writes them all, in one pass, as
 * compressed entries of a new ZIP file.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace ZalreZo.Zip
{
    /// <summary>
    /// Collects named data blobs and saves them as one ZIP file.
    /// </summary>
    public class SimpleZipper
    {
        private readonly List<KeyValuePair<string, byte[]>> mBlobs = new List<KeyValuePair<string, byte[]>>();

        public void AddDataBlob(byte[] aData, string aEntryName)
        {
            // Null data is stored as an empty entry.
            mBlobs.Add(new KeyValuePair<string, byte[]>(aEntryName, aData ?? new byte[0]));
        }

        public void SaveToFile(string aFilename)
        {
            // An existing file of that name is overwritten.
            using (var lStream = new FileStream(aFilename, FileMode.Create, FileAccess.Write))
            using (var lArchive = new ZipArchive(lStream, ZipArchiveMode.Create))
            {
                foreach (var lBlob in mBlobs)
                {
                    // Each entry stream is closed before the next entry is created; disposing the
                    // archive finishes the file before the stream closes.
                    using (var lEntry = lArchive.CreateEntry(lBlob.Key, CompressionLevel.Optimal).Open())
                        lEntry.Write(lBlob.Value, 0, lBlob.Value.Length);
                }
            }
        }
    }
}
