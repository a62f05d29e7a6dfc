using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;

namespace ZalreZo.StaticUtils
{
    /// <summary>
    /// Provides some useful functions around files and directories.
    /// These functions are supposed to be static that's why the class is declared to be static.
    /// </summary>
    public static class FileUtils
    {
        #region Callbacks

        /// <summary>
        /// Callback function to receive copying progress report updates.
        /// </summary>
        /// <param name="aLengthCopied">Number of bytes copied so far.</param>
        /// <param name="aUserData">User data.</param>
        public delegate void CopyProgressCallback(long aLengthCopied, object aUserData);

        /// <summary>
        /// Progress callback to receive progress on a recursive copy operation.
        /// </summary>
        /// <param name="aFullFilenameDst">Filename the current data was written to.</param>
        /// <param name="aLengthCopied">Total number of bytes copied so far.</param>
        public delegate void CopyRecursiveCallback(string aFullFilenameDst, long aLengthCopied);

        public delegate bool RecurseCallback(FileSystemInfo aCurrentFile, object aUserData);

        /// <summary>
        /// Callback function to receive copying progress report updates during chunked bytes writing.
        /// </summary>
        /// <param name="aBytesWritten">Number of bytes written so far.</param>
        /// <param name="aUserData">User data.</param>
        /// <returns>True to abort the writing operation, false to continue it.</returns>
        public delegate bool WriteBytesChunkedCallback(long aBytesWritten, object aUserData);
        /// <summary>
        /// Fill method for new or prolonged files: None, meaning unassigned bytes on NTFS drives 
        /// </summary>
        public const int FM_NONE = 0;
        /// <summary>
        /// Fill method for new or prolonged files: Zero bytes
        /// </summary>
        public const int FM_ZERO = 1;
        /// <summary>
        /// Fill method for new or prolonged files: Random bytes 0..255
        /// </summary>
        public const int FM_RANDOM = 2;
        /// <summary>
        /// String of characters to be avoided in filenames. Contains those char's that are known to cause issues on windows and mac platforms.
        /// </summary>
        public const string ForbiddenFileChars = "/\\:*?\"<>";
        #endregion

        ///////////////////////////////////////////////////////////////////////
        // General useful functions

        /// <summary>
        /// Cleans up a path by ensuring that the backslash and relative paths get resolved and removed respectively.
        /// Example: C:/Moep/.././ --> C:/
        /// If the last lement seems to be a file (has an extension), the path will be handled as being a full filename.
        /// </summary>
        /// <param name="aPath">Path to clean up.</param>
        /// <returns>Same path but without backlashes and without relative elements.</returns>
        public static string CleanPath(this string aPath)
        {
            if (aPath == null) 
            {
                return null;
            }
            if (aPath.Length == 0)
            {
                return String.Empty;
            }

            DirectoryInfo dirInfo = new DirectoryInfo(aPath);
            string returnDir = dirInfo.FullName;

            // Add trailing backslash if missing
            if (!returnDir.EndsWith("" + Path.DirectorySeparatorChar))
            {
                returnDir += Path.DirectorySeparatorChar;
            }

            return returnDir;
        }

        public static bool EndsWithDirectoryChar(this string aPath)
        {
            return aPath.EndsWith("\\") || aPath.EndsWith("/");
        }

        /// <summary>
        /// Checks if aPath is an existing directory. If true cleans the path, else returns the unchanged input.
        /// </summary>
        /// <param name="aPath">The input path.</param>
        /// <returns>The (cleaned) directory of the input, if input was not a folder returns input unchanged.</returns>
        public static string CleanPathIfDirectory(string aPath)
        {
            if (Directory.Exists(aPath))
                return CleanPath(aPath);
            return aPath;
        }

        /// <summary>
        /// Converts a relative path into an absolute path.
        /// </summary>
        /// <param name="aPath">Path to make absolute.</param>
        /// <param name="aBasePath">Base path to add in cas aPath is relative.</param>
        /// <returns>Absolute path to filename or directory</returns>
        public static string MakeFullPath(string aPath, string aBasePath)
        {
            if (String.IsNullOrEmpty(aPath))
            {
                return String.Empty;
            }
            if (FileUtils.IsAbsolutePath(aPath))
            {
                // filename isn't relative; simply return it
                return CleanPath(aPath);
            }

            aBasePath = CleanPath(aBasePath) ?? string.Empty;

            FileInfo fileInfo = new FileInfo(aBasePath + aPath);
            String fullPath = fileInfo.FullName;

            return CleanPath(fullPath);
        }

        /// <summary>
        /// Converts a relative filename into an absolute filename.
        /// </summary>
        /// <param name="aFilename">Filename to make absolute.</param>
        /// <param name="aBasePath">Base path to add in cas aFilename is relative.</param>
        /// <returns>Absolute filename.</returns>
        public static string MakeFullFilename(string aFilename, string aBasePath)
        {
            if (String.IsNullOrEmpty(aFilename))
            {
                return String.Empty;
            }
            if (FileUtils.IsAbsolutePath(aFilename))
            {
                // filename isn't relative; simply return it
                return aFilename;
            }

            aBasePath = CleanPath(aBasePath) ?? string.Empty;

            return new FileInfo(aBasePath + aFilename).FullName;
        }

        /// <summary>
        /// Converts a full path into a relative path or filename.
        /// </summary>
        /// <param name="aFilename">Filename or path to convert.</param>
        /// <param name="aBasePath">Base path on which to convert.</param>
        /// <returns>Relative path.</returns>
        public static string MakeRelativePath(this string aFilename, string aBasePath)
        {
            Uri fileURI = new Uri(aFilename);
            Uri baseURI = new Uri(aBasePath);

            Uri relativeURI = baseURI.MakeRelativeUri(fileURI);

            return Uri.UnescapeDataString(relativeURI.ToString()).Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Takes a list of files that can contain directories and expands these directories into a flat list of file names.
        /// </summary>
        /// <param name="aFiles">List of input files, that can contain directories (ending in "/" or "\").</param>
        /// <param name="aKeepDirectories">Should directories be included in the output list?</param>
        /// <returns>Collection of files within input directories.</returns>
        public static ICollection<string> UnwrapDirectories(IEnumerable<string> aFiles, bool aKeepDirectories)
        {
            HashSet<string> result = new HashSet<string>();

            foreach (string filename in aFiles)
            {
                if (filename.EndsWith("" + Path.DirectorySeparatorChar))
                {
                    // Filename is really a path, so unwrap it
                    if (aKeepDirectories)
                    {
                        result.Add(filename);
                    }

                    string[] subFiles = Directory.GetFiles(filename);
                    foreach (string subFile in subFiles)
                    {
                        result.Add(subFile);
                    }
                }
                else
                {
                    result.Add(filename);
                }
            }

            return result;
        }

        /// <summary>
        /// Walks recursively a folder to determine the combined file-lengths of all files in it.
        /// </summary>
        /// <param name="pPath">Path to recurse.</param>
        /// <param name="pLengthAll">Filled with all files' length.</param>
        /// <param name="pFileCount">Filled with all files' count.</param>
        public static void GetFileInfoRecursive(string pPath, ref long pLengthAll, ref int pFileCount, ref long pChecksum)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(pPath);
            FileInfo[] fileInfos = dirInfo.GetFiles();

            foreach (FileInfo fi in fileInfos)
            {
                ++pFileCount;
                pLengthAll += fi.Length;
                pChecksum ^= GetFileSystemInfoChecksum(fi);
            }

            DirectoryInfo[] dirInfos = dirInfo.GetDirectories();
            foreach (DirectoryInfo di in dirInfos)
            {
                pChecksum ^= GetFileSystemInfoChecksum(di);
                GetFileInfoRecursive(di.FullName, ref pLengthAll, ref pFileCount, ref pChecksum);
            }
        }
       
        private static long GetFileSystemInfoChecksum(FileSystemInfo pFileSystemInfo)
        {
            long result = 0;

            char[] nameBytes = pFileSystemInfo.Name.ToCharArray();
            long sum = 0;
            foreach (char b in nameBytes)
            {
                sum += b;
            }

            result ^= pFileSystemInfo.CreationTime.Ticks;
            result ^= pFileSystemInfo.LastWriteTime.Ticks;
            result ^= (pFileSystemInfo is FileInfo) ? (pFileSystemInfo as FileInfo).Length : 0;
            result ^= sum;

            return result;
        }

        /// <summary>
        /// Performes a fast recursive copy of a complete folder tree, without showing any dialogs to the user at all.
        /// </summary>
        /// <param name="pSourcePath">Source path to recursively copy.</param>
        /// <param name="pDestinationPath">Destination path to copy to.</param>
        /// <param name="pCallback">Progress callback, called after each copied file.</param>
        /// <param name="pLengthCopied">Number of bytes copied so far, is changed upon out.</param>
        /// <param name="pTrueDirs">True, to try to copy also directory creation time and modify times.</param>
        public static void CopyRecursive(string pSourcePath, string pDestinationPath, CopyRecursiveCallback pCallback, ref long pLengthCopied, bool pTrueDirs)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(pSourcePath);

            string sourcePath = CleanPath(pSourcePath);
            string destinationPath = CleanPath(pDestinationPath);

            DirectoryInfo[] dirInfos = dirInfo.GetDirectories();
            foreach (DirectoryInfo di in dirInfos)
            {
                string subPath = sourcePath + di.Name + "\\";
                string subDestinationPath = destinationPath + di.Name + "\\";
                DirectoryInfo dirInfoDest = new DirectoryInfo(subDestinationPath);
                dirInfoDest.Create();

                CopyRecursive(subPath, subDestinationPath, pCallback, ref pLengthCopied, pTrueDirs);

                if (pTrueDirs)
                {
                    dirInfoDest.Attributes = di.Attributes;
                    dirInfoDest.CreationTime = di.CreationTime;
                    dirInfoDest.LastWriteTime = di.LastWriteTime;
                    dirInfoDest.LastAccessTime = di.LastAccessTime;
                }
            }

            FileInfo[] fileInfos = dirInfo.GetFiles();
            foreach (FileInfo fi in fileInfos)
            {
                fi.CopyTo(destinationPath + fi.Name, true);
                pLengthCopied += fi.Length;

                if (pCallback != null)
                {
                    pCallback.Invoke(sourcePath + fi.Name, pLengthCopied);
                }
            }
        }

        /// <summary>
        /// Recursively calls pCallback for all sub directories; a directory is not descended into if the callback returns true for it.
        /// </summary>
        /// <param name="pPath">Start path.</param>
        /// <param name="pCallback">Recursion callback.</param>
        /// <param name="pUserData">User data.</param>
        /// <param name="pReportDirs">True to report directories.</param>
        /// <param name="pReportFiles">True to report files.</param>
        public static void RecurseDirectories(string pPath, RecurseCallback pCallback, object pUserData, bool pReportDirs, bool pReportFiles)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(pPath);

            CleanPath(pPath);

            DirectoryInfo[] dirInfos = dirInfo.GetDirectories();
            foreach (DirectoryInfo di in dirInfos)
            {
                if (!pReportDirs || pCallback == null || !pCallback.Invoke(di, pUserData))
                {
                    RecurseDirectories(di.FullName + @"\", pCallback, pUserData, pReportDirs, pReportFiles);
                }
            }

            if (pReportFiles)
            {
                FileInfo[] fileInfos = dirInfo.GetFiles();
                foreach (FileInfo fi in fileInfos)
                {
                    if (pCallback != null)
                    {
                        pCallback.Invoke(fi, pUserData);
                    }
                }
            }
        }

        #region File Copying

        /// <summary>
        /// Copies one file from pSrcFullFilename to pDstFullFilename, taking into account file attributes.
        /// Callback is used to report progress on the operation.
        /// </summary>
        /// <param name="pSrcFullFilename">Source filename.</param>
        /// <param name="pDstFullFilename">Destination filename.</param>
        /// <param name="pChunkSize">Size of one chunk to copy at once (4096 is good).</param>
        /// <param name="pCallback">Callback to use to report progress on the operation.</param>
        /// <param name="pUserData">User data to be stored alongside the copy operation. Is passed AS-IS to callback.</param>
        public static void CopyWithProgress(string pSrcFullFilename, string pDstFullFilename, int pChunkSize, CopyProgressCallback pCallback, object pUserData)
        {
            FileStream srcStream = null;
            FileStream dstStream = null;
            try
            {
                FileInfo srcInfo = new FileInfo(pSrcFullFilename);
                FileInfo dstInfo = new FileInfo(pDstFullFilename);

                srcStream = srcInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                dstStream = dstInfo.Open(FileMode.Create, FileAccess.ReadWrite, FileShare.None);

                long leftOver = srcStream.Length;
                byte[] buffer = new byte[pChunkSize];

                while (leftOver > 0)
                {
                    int chunkLen = (int)Math.Min(pChunkSize, leftOver);
                    int chunkRead = srcStream.Read(buffer, 0, chunkLen);
                    if (chunkRead < chunkLen)
                    {
                        throw new IOException(string.Format("Unexpected end of file while copying '{0}' to '{1}'", pSrcFullFilename, pDstFullFilename)); ;
                    }

                    dstStream.Write(buffer, 0, chunkLen);
                    leftOver -= chunkRead;

                    if (pCallback != null)
                    {
                        pCallback.Invoke(srcStream.Length - leftOver, pUserData);
                    }
                }

                srcStream.Close();
                dstStream.Close();

                dstInfo.Attributes = srcInfo.Attributes;
                dstInfo.CreationTime = srcInfo.CreationTime;
                dstInfo.LastWriteTime = srcInfo.LastWriteTime;
            }
            catch (Exception)
            {
                if (srcStream != null)
                {
                    srcStream.Close();
                }
                if (dstStream != null)
                {
                    dstStream.Close();
                }
                throw;
            }
        }

        #endregion

        #region Filename/Path access functions

        /// <summary>
        /// Determine the poisition of the last backslash or slash in the filename.
        /// </summary>
        /// <param name="pFullFilename">Filename to investigate.</param>
        /// <returns>Position or -1 if not found.</returns>
        private static int GetLastSlashBackSlash(string pFullFilename)
        {
            int backSlashPos = -1;
            if (pFullFilename != null)
            {
                int backSlashPos1 = pFullFilename.LastIndexOf("/");
                int backSlashPos2 = pFullFilename.LastIndexOf(@"\");
                backSlashPos = Math.Max(backSlashPos1, backSlashPos2);
            }

            return backSlashPos;
        }

        /// <summary>
        /// Extracts the filename from a full filename, i.e. "c:\dir1\dir2\name.ext" becomes "name.ext".
        /// </summary>
        /// <param name="pFullFilename">Full filename to split.</param>
        /// <returns>Only the filename portion.</returns>
        public static string GetFilename(string pFullFilename)
        {
            string result = null;
            if (pFullFilename != null)
            {
                result = pFullFilename.Substring(GetLastSlashBackSlash(pFullFilename) + 1);
            }
            return result;
        }

        /// <summary>
        /// Extracts the basename portion from a file, e.g. "c:\dir1\dir2\name.ext" becomes "name".
        /// </summary>
        /// <param name="aFullFilename">Full file name to analyze.</param>
        /// <returns>Only the basename.</returns>
        public static string GetBasename(string aFullFilename)
        {
            string result = null;
            string fileNameOnly = GetFilename(aFullFilename);
            if (fileNameOnly != null)
            {
                int lastDotPos = fileNameOnly.LastIndexOf(".");
                result = lastDotPos < 0 ? fileNameOnly : fileNameOnly.Substring(0, lastDotPos);
            }
            return result;
        }

        /// <summary>
        /// Extracts the extension portion without the dot from a filename, i.e. "c:\dir1\dir2\name.ext" becomes "ext". If no file extension is present, it returns an empty string.
        /// </summary>
        /// <param name="aFullFilename">Full filename to split.</param>
        /// <returns>Only the extension portion.</returns>
        public static string GetExtension(string aFullFilename)
        {
            string result = null;
            if (aFullFilename != null)
            {
                int lastDotPos = aFullFilename.LastIndexOf(".");
                int lastSlashPos = GetLastSlashBackSlash(aFullFilename);

                if (lastDotPos >= 0 && lastDotPos > lastSlashPos)
                {
                    result = aFullFilename.Substring(lastDotPos + 1);
                }
                else
                {
                    result = String.Empty;
                }
            }
            return result;
        }

        /// <summary>
        /// Extracts the path information from a full filename, i.e. "c:\dir1\dir2\name.ext" becomes "c:\dir1\dir2\".
        /// </summary>
        /// <param name="pFullFilename">Full filename to split.</param>
        /// <returns>Only the path.</returns>
        public static string GetPath(string pFullFilename)
        {
            string result = null;
            if (pFullFilename != null)
            {
                int backSlashPos = GetLastSlashBackSlash(pFullFilename);
                string retVal;
                if (backSlashPos < 0)
                {
                    retVal = String.Empty;
                }
                else
                {
                    retVal = pFullFilename.Substring(0, backSlashPos + 1);
                    result = retVal;
                }
                result = retVal;
            }
            return result;
        }

        /// <summary>
        /// Returns the parent path for any given full filename, e.g. "c:/dir1/dir2/file" turns into "c:/dir1/" etc.
        /// use GetBasename if the file part is required as well.
        /// </summary>
        /// <param name="pFullFilename">Full filename to get the parent path of.</param>
        /// <returns>Parent path</returns>
        public static string GetParentPath(string pFullFilename)
        {
            string result = null;
            string path = GetPath(pFullFilename);
            if (path != null)
            {
                int backSlashPos = GetLastSlashBackSlash(path);
                if (backSlashPos >= 0)
                {
                    result = GetPath(path.Substring(0, backSlashPos));
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the last sub-folder of a path. For instance if aPath is "c:\dir1\dir2\", the result would be "dir2"
        /// </summary>
        /// <param name="aPath">Path to return the last folder from.</param>
        /// <returns>Last folder from the given path.</returns>
        public static string GetFolderName(string aPath)
        {
            string result = null;
            if (!string.IsNullOrEmpty(aPath))
            {
                string pathTrimmed = aPath.Substring(0,aPath.Length - 1);
                int backSlashPos = GetLastSlashBackSlash(pathTrimmed);
                result = pathTrimmed.Substring(backSlashPos + 1);
            }
            return result;
        }

        public static string ChangeFileExtension(string aFullFilename, string aNewExtension)
        {
            if (String.IsNullOrEmpty(aFullFilename)) return aFullFilename;

            int lastDotPos = aFullFilename.LastIndexOf(".");

            if (lastDotPos < 0)
            {
                return aFullFilename + "." + aNewExtension;
            }
            return aFullFilename.Substring(0, lastDotPos) + "." + aNewExtension;
        }
        #endregion

        #region File Content Creation/Update

        /// <summary>
        /// Creates a new file with the given name and length.
        /// </summary>
        /// <param name="pFullFileName">Fully qualified filename of the new file.</param>
        /// <param name="pFileLength">Length of the file to create.</param>
        /// <param name="pFillMode">FM_XXXX, the way to fill the new file.:  FM_ZERO, FM_NONE(very fast), FM_RANDOM (very slow)</param>
        /// <param name="pCallback">Progress callback.</param>
        /// <param name="pUserData">User data for the progress callback.</param>
        public static void CreateFile(string pFullFileName, uint pFileLength, int pFillMode, WriteBytesChunkedCallback pCallback, object pUserData)
        {
            FileInfo info = new FileInfo(pFullFileName);
            FileStream fs = info.Open(FileMode.Create, FileAccess.Write, FileShare.None);

            bool aborted = false;
            switch (pFillMode)
            {
                case FM_NONE:
                    fs.SetLength(pFileLength);
                    break;

                case FM_ZERO:
                    aborted = FileUtils.WriteBytesChunked(fs, pFileLength, 0, false, 2048, pCallback, pUserData);
                    break;

                case FM_RANDOM:
                    aborted = FileUtils.WriteBytesChunked(fs, pFileLength, 0, true, 2048, pCallback, pUserData);
                    break;
            }
            fs.Flush();
            fs.Close();

            try
            {
                if (aborted)
                {
                    info.Delete();
                }
            }
            catch
            {
                // Ignore any errors
            }
        }

        public static void ProlongFile(string pFullFileName, uint pProlongLength, int pFillMode, WriteBytesChunkedCallback pCallback, object pUserData)
        {
            FileInfo info = new FileInfo(pFullFileName);
            FileStream fs = info.Open(FileMode.Append, FileAccess.Write, FileShare.None);
            long originalLength = fs.Length;

            bool aborted = false;
            switch (pFillMode)
            {
                case FM_NONE:
                    fs.SetLength(fs.Length + pProlongLength);
                    break;

                case FM_ZERO:
                    aborted = FileUtils.WriteBytesChunked(fs, pProlongLength, 0, false, 2048, pCallback, pUserData);
                    break;

                case FM_RANDOM:
                    aborted = FileUtils.WriteBytesChunked(fs, pProlongLength, 0, true, 2048, pCallback, pUserData);
                    break;
            }
            fs.Flush();
            fs.Close();

            try
            {
                if (aborted)
                {
                    using (FileStream truncFs = info.Open(FileMode.Open, FileAccess.Write, FileShare.None))
                    {
                        truncFs.SetLength(originalLength);
                    }
                }
            }
            catch
            {
                // Ignore any errors
            }
        }

        /// <summary>
        /// Writes the given number of bytes to the file at its current dpos/cpos using the given value or a random number if pRandom is set to true.
        /// </summary>
        /// <param name="pFileStream">File stream to write to.</param>
        /// <param name="pCount">Number of bytes to write.</param>
        /// <param name="pValue">Single byte to fill the complete file with.</param>
        /// <param name="pWriteRandom">True, to write random data, false, to use pValue instead.</param>
        /// <param name="pChunkSize">Chunk size to first fill and to write at a time.</param>
        /// <param name="pCallback">Progress callback.</param>
        /// <param name="pUserData">User data for progress callback.</param>
        /// <returns>True, if operation was aborted by callback.</returns>
        public static bool WriteBytesChunked(FileStream pFileStream, uint pCount, byte pValue, bool pWriteRandom, uint pChunkSize, WriteBytesChunkedCallback pCallback, object pUserData)
        {
            Random r = new Random();

            byte[] buffer = new byte[2 * pChunkSize];
            for (int i = 0; i < 2 * pChunkSize; ++i)
            {
                buffer[i] = pWriteRandom ? (byte)r.Next(byte.MinValue, byte.MaxValue) : pValue;
            }

            uint toWrite = pCount;
            uint currWrite = toWrite;
            while (toWrite > 0)
            {
                int startPos = r.Next(0, (int)pChunkSize);
                uint chunkSize = Math.Min(toWrite, pChunkSize);

                pFileStream.Write(buffer, startPos, (int)chunkSize);
                toWrite -= chunkSize;

                // Callback every 8192000 bytes of writing progress
                if (pCallback != null && (currWrite - toWrite) > 8192000)
                {
                    currWrite = toWrite;
                    bool abort = pCallback.Invoke((pCount - toWrite), pUserData);
                    if (abort)
                    {
                        return abort;
                    }
                }
            }

            return false;
        }
        #endregion

        #region Filename/Pathname Creation/Update

        public static string GetAvailableFilename(string pOriginalFullFilename)
        {
            int i = 1;
            string newFilename = pOriginalFullFilename;
            string path = FileUtils.GetPath(pOriginalFullFilename);
            string filename = FileUtils.GetBasename(pOriginalFullFilename);
            string extension = FileUtils.GetExtension(pOriginalFullFilename);
            while (File.Exists(newFilename))
            {
                newFilename = path + filename + "_" + (i++);
                if (extension != null && extension.Length > 0)
                {
                    newFilename += "." + extension;
                }
            }
            return newFilename;
        }

        /// <summary>
        /// Creates history files from an existing files, will move the
        /// file to the history directory, will delete old ones if 
        /// pMaxVersions is exceeded.
        /// </summary>
        /// <param name="pFullFilename"></param>
        /// <param name="pDestinationPath"></param>
        /// <param name="pMaxVersions"></param>
        public static void MakeHistoryFile(string pFullFilename,
            string pDestinationPath, int pMaxVersions)
        {
            string basename = FileUtils.GetBasename(pFullFilename);
            string extension = FileUtils.GetExtension(pFullFilename);
            DirectoryInfo histDir = new DirectoryInfo(pDestinationPath);

            if (!histDir.Exists)
            {
                histDir.Create();
            }

            string searchPattern = basename + "_*." + extension;
            FileInfo[] histFiles = histDir.GetFiles(searchPattern);
            int histCount = 0;
            int minVersion = Int32.MaxValue;
            int maxVersion = 0;

            for (int i = 0; i < histFiles.Length; i++)
            {
                // NOTE: numbers are at the end of the basename
                // extract and determine number
                string name = FileUtils.GetBasename(histFiles[i].FullName);
                string nameTail = name.Substring(basename.Length + 1);
                try
                {
                    int number = -1;
                    if (Int32.TryParse(nameTail, out number))
                    {
                        if (minVersion > number)
                        {
                            minVersion = number;
                        }
                        if (maxVersion < number)
                        {
                            maxVersion = number;
                        }
                        histCount++;
                    }
                }
                catch (FormatException fe)
                {
                    Console.WriteLine("GeneralUtils.MakeHistoryFile() - " + fe);
                }
            }

            // Copy to history
            try
            {
                string histFilename = pDestinationPath + basename +
                                      "_" + ((maxVersion + 1)) + "." + extension;
                Directory.CreateDirectory(FileUtils.GetPath(histFilename));
                if (File.Exists(histFilename))
                {
                    File.Delete(histFilename);
                }
                if (File.Exists(pFullFilename))
                {
                    File.Move(pFullFilename, histFilename);
                }
                histCount++;
            }
            catch
            {
                // Ignore any errors
            }

            // Check to delete old versions
            try
            {
                int iterations = 0;
                while (histCount > pMaxVersions && iterations < 5 && minVersion < maxVersion)
                {
                    string delFilename = pDestinationPath + basename + "_" + minVersion + "." + extension;
                    if (File.Exists(delFilename))
                    {
                        File.Delete(delFilename);
                    }
                    else
                    {
                        break; // <-- edge case that can happen if some file has been deleted manually
                    }
                    histCount--;
                    iterations++;
                    minVersion++;
                }
            }
            catch
            {
                // Ignore any errors
            }
        }

        /// <summary>
        /// Converts any given display name into a valid and unique name.
        /// </summary>
        /// <param name="pDisplayName">Display name to convert.</param>
        /// <param name="pUniquePath">
        /// Path where the name must be unique in (e.g. item folder).
        /// If null is passed the path remains unchecked!
        /// </param>
        /// <returns>
        /// Technical name in lower case with forbidden chars removed and spaces replaced.
        /// Returns null if pDisplayName is null.
        /// </returns>
        public static string ToTechnicalName(string pDisplayName, string pUniquePath)
        {
            if (pDisplayName == null)
            {
                return null;
            }

            string name = pDisplayName.ToLower();
            string result = ToFilename(name);

            if (pUniquePath != null)
            {
                int counter = 0;
                while (Directory.Exists(CleanPath(pUniquePath) + result) || File.Exists(CleanPath(pUniquePath) + result))
                {
                    result = GetBasename(result) + "." + ++counter;
                }
            }

            return result;
        }

        /// <summary>
        /// Converts a display name into a filename using the default option and char's from ForbiddenFileChars and " " replaced with an _.
        /// </summary>
        /// <param name="pDisplayName">Display name to convert.</param>
        /// <returns>Filename.</returns>
        public static string ToFilename(string pDisplayName)
        {
            return FileUtils.ToFilename(pDisplayName, null, null, "_");
        }

        /// <summary>
        /// Converts a display name into a filename replacing forbidden chars and spaces.
        /// </summary>
        /// <param name="pDisplayName">Display name to convert.</param>
        /// <param name="pForbiddenChars"> Chars that should be replaced or null to use ForbiddenFileChars </param>
        /// <param name="pForbiddenCharReplacement"> String that all forbidden char's 
        /// will be replaced with or null to remove them </param>
        /// <param name="pSpaceReplacement"> String to replace spaces with 
        /// or null to keep spaces </param>
        /// <returns>Filename.</returns>
        public static string ToFilename(string pDisplayName, string pForbiddenChars, string pForbiddenCharReplacement, string pSpaceReplacement)
        {
            if (pDisplayName == null)
            {
                return null;
            }
            if (pForbiddenChars == null)
            {
                pForbiddenChars = ForbiddenFileChars;
            }
            if (pForbiddenCharReplacement == null)
            {
                pForbiddenCharReplacement = String.Empty;
            }
            if (pSpaceReplacement == null)
            {
                pSpaceReplacement = " ";
            }

            char c;
            StringBuilder sb = new StringBuilder(pDisplayName.Length);
            for (int i = 0; i < pDisplayName.Length; i++)
            {
                c = pDisplayName[i];
                if (' ' == c)
                {
                    sb.Append(pSpaceReplacement);
                }
                else if (pForbiddenChars.IndexOf(c) < 0 && c >= ' ')
                {
                    sb.Append(c);
                }
                else
                {
                    sb.Append(pForbiddenCharReplacement);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Loads the contents of a file and returns it as a string.
        /// </summary>
        /// <param name="pFullFilename">Filename to load.</param>
        /// <returns>Contents of file, or null if the file couldn't be read.</returns>
        public static string LoadTextFile(string pFullFilename)
        {
            return LoadTextFile(pFullFilename, Encoding.UTF8);
        }

        /// <summary>
        /// Loads the contents of a file and returns it as a string.
        /// </summary>
        /// <param name="pFullFilename">Filename to load.</param>
        /// <param name="pEncoding">Default encoding to use if the file doesn't declare one explicitely.</param>
        /// <returns>Contents of file, or null if the file couldn't be read.</returns>
        public static string LoadTextFile(string pFullFilename, Encoding pEncoding)
        {
            var info = new FileInfo(pFullFilename);
            if (info.Exists)
            {
                try
                {
                    var sr = new StreamReader(pFullFilename, pEncoding, true);
                    String result = sr.ReadToEnd();
                    sr.Close();

                    // successfully loaded
                    return result;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Writes the given string to the given file.
        /// </summary>
        /// <param name="pText">Text to write to given file.</param>
        /// <param name="pFullFilename">File to save text to.</param>
        public static void SaveTextFile(string pText, string pFullFilename)
        {
            SaveTextFile(pText, pFullFilename, Encoding.UTF8);
        }

        /// <summary>
        /// Writes the given string to the given file.
        /// </summary>
        /// <param name="pText">Text to write to given file.</param>
        /// <param name="pFullFilename">File to save text to.</param>
        /// <param name="pEncoding">Encoding to use when saving the string.</param>
        public static void SaveTextFile(string pText, string pFullFilename, Encoding pEncoding)
        {
            try
            {
                byte[] ascByte = pEncoding.GetBytes(pText);

                FileInfo fileInfo = new FileInfo(pFullFilename);
                var fileStream = new FileStream(fileInfo.FullName, FileMode.Create);
                fileStream.Write(ascByte, 0, ascByte.Length);
                fileStream.Close();
            }
            catch (IOException ioe)
            {
                Console.WriteLine("FileUtils.SaveTextFile() - " + ioe);
                throw;
            }
        }

        /// <summary>
        /// Ensures that the directory aPath points to a valid and really existing directory and is writable.
        /// </summary>
        /// <param name="aPath">Path to check.</param>
        /// <param name="aErrorMessage">Text to be shown to the user on a question to select the directory manually.</param>
        /// <param name="aBrowseDescription">Description text to be shown on the folder selection dialog.</param>
        /// <returns>Valid directory anywhere on the hard drives that is writable by the user.</returns>
        public static string ForceWritableDirectory(string aPath, string aErrorMessage, string aBrowseDescription)
        {
            bool writable = true;
            string path = aPath ?? string.Empty;
            do
            {
                if (!writable)
                {
                    if (MessageBox.Show(aErrorMessage,
                                        "Invalid directory",
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Hand) == DialogResult.No)
                    {
                        return null;
                    }

                    // prompt user to specify new directory
                    FolderBrowserDialog browser = new FolderBrowserDialog();
                    browser.RootFolder = Environment.SpecialFolder.Desktop;
                    browser.Description = aBrowseDescription;
                    browser.SelectedPath = path;
                    if (browser.ShowDialog() == DialogResult.OK)
                    {
                        path = browser.SelectedPath;
                    }
                    else
                    {
                        // user canceled
                        return null;
                    }
                }

                try
                {
                    if (!Directory.Exists(path))
                    {
                        // try to create it
                        Directory.CreateDirectory(path);
                    }

                    // check if we can create files in it
                    string dirname = CleanPath(path) + "test";
                    // try to find an unused test dir name
                    int iterations = 0;
                    while (Directory.Exists(dirname + iterations) || File.Exists(dirname + iterations))
                    {
                        iterations++;
                    }

                    // then test if we can write to it
                    string finalDirname = dirname + iterations;
                    Directory.CreateDirectory(finalDirname);
                    Directory.Delete(finalDirname);
                    writable = true;
                }
                catch (Exception)
                {
                    writable = false;
                }
            } while (!writable);

            return CleanPath(path);
        }

        /// <summary>
        /// Checks if the given filename is a valid filename on windows AND mac.
        /// </summary>
        /// <param name="aFileName">Filename to investigate.</param>
        /// <returns>True, if valid.</returns>
        public static bool IsValidFilename(string aFileName)
        {
            if (String.IsNullOrEmpty(aFileName)) return false;

            // Check for invalid chars in path
            for (int i = 0; i < aFileName.Length; i++)
            {
                string character = aFileName.Substring(i, 1);
                if (new string(Path.GetInvalidFileNameChars()).IndexOf(character) >= 0)
                {
                    return false;
                }
            }

            // check for forbidden names
            string filename = GetBasename(aFileName).ToLower();
            ArrayList illegalNames = new ArrayList();
            illegalNames.AddRange(new[] { "nul", "aux", "con" });
            for (int j = 0; j <= 9; ++j)
            {
                illegalNames.Add("lpt" + j);
                illegalNames.Add("com" + j);
            }

            if (illegalNames.Contains(filename))
            {
                return false;
            }

            return true;
        }

        public static bool IsValidWritableFullFileName(string pFullFileName)
        {
            try
            {
                if (pFullFileName == null)
                {
                    return false;
                }

                //Check if the filename is read-only
                FileInfo fileInfo = new FileInfo(pFullFileName);
                if (fileInfo.Exists)
                {
                    var fileStream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                    fileStream.Close();
                }
                else
                {
                    var fileStream = fileInfo.Create();
                    fileStream.Close();
                    fileInfo.Delete();
                }
            }
            catch
            {
                //An error here means the file isn't accessible or can't be created
                return false;
            }

            return true;
        }

        public static bool IsValidWritablePath(string aPath)
        {
            int counter = 0;
            aPath = CleanPath(aPath);
            string path;

            do
            {
                path = aPath + "r4_häqß" + counter;
                counter++;
            } while (File.Exists(path));

            return IsValidWritableFullFileName(path);
        }

        #endregion

        #region Filename and Path Utils

        /// <summary>
        /// Determines if the given pPath is an absolute path or a relative one.
        /// </summary>
        /// <param name="pPath">Path to analyze.</param>
        /// <returns>True, if the given chars are an absolute path.</returns>
        public static bool IsAbsolutePath(string pPath)
        {
            return pPath != null && pPath.Length >= 2 &&
                (pPath[1] == ':' || 
                    (pPath.StartsWith(@"\\") && 
                     pPath.Length >= 6 &&
                     pPath[2] != '\\' &&
                     StringUtils.CountSubstrings(pPath, @"\") >= 4 &&
                     pPath[pPath.IndexOf('\\', 2) + 1] != '\\')
                );
        }

        public static bool IsSubfolderOf(string aBaseFolder, string aFolderToCheck)
        {
            aBaseFolder = CleanPath(aBaseFolder);
            aFolderToCheck = CleanPath(aFolderToCheck);

            return aFolderToCheck.StartsWith(aBaseFolder);
        }

        public static bool IsIncludedIn(string aBaseFolder, string aFileToCheck)
        {
            aBaseFolder = CleanPath(aBaseFolder);
            aFileToCheck = new FileInfo(aFileToCheck).FullName;

            return aFileToCheck.StartsWith(aBaseFolder);
        }
        #endregion

        #region Extended Information Functions

        /// <summary>
        /// Determines the DriveInfo for the given full filename.
        /// </summary>
        /// <param name="pFullFileName">Full filename for which you want to receive the drive type.</param>
        /// <returns>DriveInfo, or null if not found.</returns>
        public static DriveInfo GetDriveInfo(string pFullFileName)
        {
            DriveInfo result = null;
            if (pFullFileName != null && pFullFileName.Length >= 2 && pFullFileName[1] == ':' && "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz".IndexOf(pFullFileName[0]) >= 0)
            {
                char drive = pFullFileName[0];
                result = new DriveInfo("" + drive);
            }
            return result;
        }

        /// <summary>
        /// Determines the DriveType for the given full filename.
        /// </summary>
        /// <param name="pFullFileName">Full filename for which you want to receive the drive type.</param>
        /// <returns>DriveType, or DriveType.Unknown if the drive can't be found.</returns>
        public static DriveType GetDriveType(string pFullFileName)
        {
            DriveInfo info = FileUtils.GetDriveInfo(pFullFileName);
            if (info != null)
            {
                return info.DriveType;
            }
            return System.IO.DriveType.Unknown;
        }

        /// <summary>
        /// Returns drive names for the given type.
        /// </summary>
        /// <param name="pDriveType">Drive type to look up.</param>
        /// <returns>Array of drive names that match the given drive type.</returns>
        public static string[] GetDriveNames(DriveType pDriveType)
        {
            string[] drives = Directory.GetLogicalDrives();
            ArrayList found = new ArrayList();
            foreach (string s in drives)
            {
                if (GetDriveType(s) == pDriveType)
                {
                    found.Add(s);
                }
            }

            return (string[])found.ToArray(typeof(string));
        }

        /// <summary>
        /// Adds all the lengths of the specified file(s)
        /// </summary>
        /// <param name="pFileSpecifier">File specifier, e.g. "*.*"</param>
        /// <param name="pRecursive">True, recurse to all subdirectories.</param>
        /// <returns>accumulated length of files.</returns>
        public static long GetFileLengths(string pFileSpecifier, bool pRecursive)
        {
            long sum = 0;
            string path = System.IO.Path.GetDirectoryName(pFileSpecifier);
            string file = System.IO.Path.GetFileName(pFileSpecifier);
            DirectoryInfo dir = new DirectoryInfo(path);
            if (pRecursive)
            {
                DirectoryInfo[] subDirs = dir.GetDirectories();
                foreach (DirectoryInfo d in subDirs)
                {
                    sum += GetFileLengths(d.FullName + "\\" + file, pRecursive);
                }
            }
            FileInfo[] files = dir.GetFiles(file);
            foreach (FileInfo i in files)
            {
                sum += i.Length;
            }
            return sum;
        }

        /// <summary>
        /// Removes all files and folders within  a path
        /// </summary>
        /// <param name="pDir">Path</param>
        public static void EmptyDir(DirectoryInfo pDir)
        {
            FileSystemInfo[] FSinfos = pDir.GetFileSystemInfos();
            foreach (FileSystemInfo info in FSinfos)
            {
                if (info is DirectoryInfo)  // subdirectory
                {
                    (info as DirectoryInfo).Delete(true);
                }
                else // file
                {
                    info.Delete();
                }
            }
        }

        /// <summary>
        /// Reads a file into a binary buffer.
        /// </summary>
        /// <param name="pFilename">Name of the file to load.</param>
        /// <returns>Content of the file as a byte buffer.</returns>
        public static byte[] ReadFileIntoBuffer(string pFilename)
        {
            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(pFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
                var buffer = new byte[fileStream.Length];
                fileStream.Read(buffer, 0, (int)fileStream.Length);
                fileStream.Close();
                fileStream = null;
                return buffer;
            }
            catch (Exception ex)
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                Console.WriteLine("FileUtils.ReadFileIntoBuffer() - " + ex);
                return null;
            }
        }

        /// <summary>
        /// Writes the given byte buffer into a file.
        /// </summary>
        /// <param name="aPBuffer">The binary buffer that should be written into the target file.</param>
        /// <param name="aPFullFilename">The target file.</param>
        /// <returns>bool if it was successful.</returns>
        public static bool WriteBufferToFile(byte[] aPBuffer, string aPFullFilename)
        {
            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(aPFullFilename, FileMode.Create);
                fileStream.Write(aPBuffer, 0, aPBuffer.Length);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Creates the given directory without throwing an exception.
        /// </summary>
        /// <param name="aFilePath">the directory that should be created.</param>
        /// <returns>True if successfully created, false otherwise.</returns>
        public static bool SafeCreateDirectory(string aFilePath)
        {
            if (string.IsNullOrEmpty(aFilePath))
                return true;

            try
            {
                Directory.CreateDirectory(aFilePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void CreateDirectoryWithRetries(string aFullName)
        {
            CreateDirectoryWithRetries(aFullName, 5 , 10);
        }

        public static void CreateDirectoryWithRetries(string aFullName, int aNumberOfRetries, int aSleepTime)
        {
            for (int i = aNumberOfRetries; i >= 0 ; i--)
            {
                try
                {
                    Directory.CreateDirectory(aFullName);
                }
                catch (Exception)
                {

                    if (i == 0)
                        throw;

                    Thread.Sleep(aSleepTime);

                    continue;
                }
                return;
            }
            // we will normally not get into here, bcause the exceptions
            // are rethrown
            throw new IOException("Failed to create directory: " + aFullName);
        }

        /// <summary>
        /// Deletes the given directory and overrides the read-only flag on files.
        /// </summary>
        /// <param name="aRoot">The directory that should be deleted including all contents.</param>
        /// <param name="aDeleteRoot">Whether the given directory itself should be deleted.</param>
        /// <returns>true on success, false on failure.</returns>
        public static bool DeleteDirectoryTree(string aRoot, bool aDeleteRoot)
        {
            bool ret;
            try
            {
                ret = true;
                var rootDir = new DirectoryInfo(aRoot);
                var subdirectoryEntries = rootDir.GetDirectories();
                var fileEntries = rootDir.GetFiles();

                foreach (DirectoryInfo item in subdirectoryEntries)
                {
                    ret = DeleteDirectoryTree(item.FullName, true);
                    if (!ret)
                        return false;
                }
                foreach (FileInfo item in fileEntries)
                {
                    // Override read-only attribute, and remove other 
                    // flag that blocks saving files.
                    item.Attributes &= ~FileAttributes.ReadOnly;
                    item.Attributes &= ~FileAttributes.Hidden;

                    item.Delete();
                }
                if (aDeleteRoot)
                {
                    rootDir.Delete();
                }
                return ret;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void HardDeleteFile(FileInfo aFileInfo)
        {
            if (aFileInfo.Exists)
            {
                aFileInfo.Attributes &= ~FileAttributes.ReadOnly;
                aFileInfo.Attributes &= ~FileAttributes.Hidden;
                aFileInfo.Delete();
            }
        }

        public static void HardDeleteFile(string aFilename)
        {
            HardDeleteFile(new FileInfo(aFilename));
        }

        /// <summary>
        /// Executes the given action. If the execution fails because an IoException is thrown,
        /// the action is retried every 200 ms up to 5 seconds.
        /// </summary>
        /// <param name="aAction">The action to execute.</param>
        public static void DoWithIoRetry(Action aAction)
        {
            int retries = 0;

            while (true)
            {
                try
                {
                    aAction();
                    break;
                }
                catch (IOException)
                {
                    if (retries < 25)
                    {
                        Thread.Sleep(200);
                        retries++;
                        continue;
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the location of the running .exe or .dll in which this method was called.
        /// Attention, the executable itself is not a valid filename on itself, i.e. you need to preceed
        /// this pointer if you want to use this path for saving files.
        /// </summary>
        public static string GetStartupPath()
        {
            Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            string cd = assembly.Location;
            return GetPath(cd);
        }

        /// <summary>
        /// Returns the name of the startup application.
        /// </summary>
        public static string GetStartupApplicationName()
        {
            Assembly assembly = Assembly.GetEntryAssembly();
            string exeName;
            if (assembly != null)
            {
                exeName = assembly.ManifestModule.FullyQualifiedName;
            }
            else
            {
                exeName = Environment.GetCommandLineArgs()[0];
            }
            return GetFilename(exeName);
        }

        /// <summary>
        /// Takes the list of files, splits them into paths and extracts the path that
        /// every file has in common.
        /// </summary>
        /// <param name="aFilenames">List of filenames that should be searched for common prefix path.</param>
        /// <returns>Common path or empty string if no common path can be found.</returns>
        /// <example>
        /// {"C:\\Folder1\\Folder2\\SubA\\file1.txt","C:\\Folder1\\Folder2\\Folder3\\SubB\\file2.txt"}
        /// will result in C:\Folder1\Folder2
        /// </example>
        public static string FindCommonPrefixPath(List<string> aFilenames)
        {
            if (aFilenames == null || aFilenames.Count == 0) return String.Empty;

            string result = string.Empty;

            var fileNames = new List<string[]>();
            int minFolderLength = Int32.MaxValue;
            foreach (string filename in aFilenames)
            {
                var fi = new FileInfo(filename);
                string prefix = fi.FullName;
                string[] path;
                int truncate = 0;
                // be aware of UNC paths, we will remove the \\server\share\ from the path in order to avoid
                // to compare "\\" to "\\"
                if (prefix.StartsWith(@"\\"))
                {
                    path = StringUtils.SplitAndTrim(fi.FullName, @"\", TrimmingType.None, CleanupType.None);
                    truncate = 4;
                }
                else
                {
                    path = StringUtils.SplitAndTrim(fi.FullName, @"\", TrimmingType.None, CleanupType.None);
                }
                int numFolders = path.Length - truncate - 1;
                var folders = new string[numFolders];
                Array.Copy(path, truncate, folders, 0, numFolders);
                fileNames.Add(folders);
                // find out the smallest folder structure in order not to overrun the array.
                if (folders.Length < minFolderLength)
                {
                    minFolderLength = folders.Length;
                }
            }

            for (int i = 0; i < minFolderLength; i++)
            {
                string folder = fileNames[0][i];

                bool equalSoFar = true;
                foreach (string[] path in fileNames)
                {
                    if (path[i] != folder)
                    {
                        equalSoFar = false;
                        break;
                    }
                }

                if (equalSoFar == false)
                {
                    break;
                }
                if (result.Length > 0)
                {
                    result += @"\";
                }
                result += folder;
            }

            if (result.Length > 0)
            {
                result += @"\";
            }
            return result;
        }

        /// <summary>
        /// Returns the version information of a native executable file.
        /// </summary>
        /// <param name="aFilename">Native executable file.</param>
        /// <returns>String version information. Empty string if the given file doesn't exist.</returns>
        public static string GetVersionString(string aFilename)
        {
            return GetVersionString(aFilename, false, 4);
        }

        /// <summary>
        /// Returns the version information of a native executable file.
        /// </summary>
        /// <param name="aFilename">Native executable file.</param>
        /// <param name="aIncludeName">if true file name will be prepended.</param>
        /// <param name="aNumberCount">The count of number groups to show.</param>
        /// <returns>String version information. Empty string if the given file doesn't exist.</returns>
        public static string GetVersionString(string aFilename, bool aIncludeName, int aNumberCount)
        {
            try
            {
                FileVersionInfo fi = FileVersionInfo.GetVersionInfo(aFilename);
                return GetVersionString(fi, aIncludeName, aNumberCount);
            }
            catch (System.IO.FileNotFoundException)
            {
                return string.Empty;
            }
        }

        public static string GetVersionString(FileVersionInfo aVersionInfo, bool aIncludeName, int aNumberCount)
        {
            var sb = new StringBuilder();
            if (aIncludeName)
            {
                sb.Append(aVersionInfo.ProductName).Append(" ");
            }
            if (aNumberCount > 0)
            {
                sb.Append(aVersionInfo.FileMajorPart);
            }
            if (aNumberCount > 1)
            {
                sb.Append(@".").Append(aVersionInfo.FileMinorPart);
            }
            if (aNumberCount > 2)
            {
                sb.Append(".").Append(aVersionInfo.FileBuildPart);
            }
            if (aNumberCount > 3)
            {
                sb.Append(".").Append(aVersionInfo.FilePrivatePart);
            }
            return sb.ToString().Trim();
        }


        /// <summary>
        /// Checks a specified path for write permission. If the path is not write able
        /// the fallback path is used.
        /// </summary>
        /// <param name="aPreferedBasePath">Check this path, if writable use it.</param>
        /// <param name="aAlternatePath">If prefered base path is not writeable, this path will be used.</param>
        /// <param name="aRelativePath">Will be appended to the chosen directory.</param>
        /// <returns>Path.</returns>
        public static string CheckOutputPath(string aPreferedBasePath, string aAlternatePath, string aRelativePath)
        {
            aRelativePath = aRelativePath ?? String.Empty;

            string result = FileUtils.CleanPath(aPreferedBasePath);
            if (FileUtils.IsValidWritablePath(result) == false)
            {
                result = FileUtils.CleanPath(aAlternatePath);
            }
            result = FileUtils.CleanPath(result + aRelativePath);

            // create if not existing
            Directory.CreateDirectory(result);

            return result;
        }

        public static string GetTempDirectoryName()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Tries as best as possible to resolve the given aPath to an UNC path.
        /// </summary>
        /// <param name="aPath">The path to resolve to UNC format.</param>
        /// <returns>The resolved unc path or the unchanged aPath if variant is already in UNC format or unresolvable.</returns>
        public static string ResolveToUNC(string aPath)
        {
            if (aPath.StartsWith(@"\\"))
            {
                return aPath;
            }

            string rootUNC = ResolveToRootUNC(aPath);
            if (!aPath.StartsWith(rootUNC))
            {
                return aPath.Replace(GetDriveLetter(aPath), rootUNC);
            }

            return aPath;
        }


        /// <summary>
        /// Tries as best as possible to determine the UNC path for the path passed in. Input is expected
        /// to be a fully qualified path.
        /// </summary>
        /// <param name="aPath">The path to get the UNC path for.</param>
        /// <returns>UNC path is return or the same path if it could not be resolved.</returns>
        public static string ResolveToRootUNC(string aPath)
        {
            if (aPath.StartsWith(@"\\"))
            {
                return Directory.GetDirectoryRoot(aPath);
            }

            string driveLetter = GetDriveLetter(aPath);

            using (var master = new ManagementObject(string.Format("Win32_LogicalDisk='{0}'", driveLetter)))
            {
                switch (Convert.ToUInt32(master.Properties["DriveType"].Value))
                {
                    case 4:
                        return Convert.ToString(master.Properties["ProviderName"].Value);

                    default:
                        return driveLetter + Path.DirectorySeparatorChar;
                }
            }
        }

        public static bool IsNetworkDrive(string aPath)
        {
            if (aPath.StartsWith(@"\\"))
            {
                return true;
            }

            string driveLetter = GetDriveLetter(aPath);

            using (var master = new ManagementObject(string.Format("Win32_LogicalDisk='{0}'", driveLetter)))
            {
                return (Convert.ToUInt32(master.Properties["DriveType"].Value) == 4);
            }
        }


        /// <summary>
        /// Returns the drive letter of the drive the given path points to.
        /// </summary>
        /// <param name="aPath">Path to get drive letter from.</param>
        /// <exception cref="ArgumentException">If the given path is a UNC path.</exception>
        /// <returns></returns>
        public static string GetDriveLetter(string aPath)
        {
            if (aPath.StartsWith(@"\\"))
            {
                throw new ArgumentException("A UNC path was passed to GetDriveLetter");
            }

            string directoryRoot = Directory.GetDirectoryRoot(aPath);
            string seperatorAsString = Path.DirectorySeparatorChar.ToString();
            return directoryRoot.Replace(seperatorAsString, "");
        }

        #endregion
    }
}
