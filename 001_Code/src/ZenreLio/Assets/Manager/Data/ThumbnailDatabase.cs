/*
 * Stores asset thumbnails and metadata in a SQLite file named Assets.sqlite inside the project
 * folder, one Assets row per asset id, each tagged with a partition GUID. Open must run first: it
 * opens a pooled connection and lets CheckForSetup create the schema or accept an existing one by
 * its About version row. If that fails, Open deletes the file and tries once more. The other
 * methods share this one connection and bind values as parameters, except for id lists, which
 * GetIdChunks inlines as comma-separated signed integers in groups of 500. Close releases the
 * connection and its pool.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ZalreZo;
using ZalreZo.StaticUtils;

namespace ZenreLio.Assets.Manager.Data
{
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.Text;

    using ZalreZo.Manifests;

    internal class ThumbnailDatabase
    {
        #region members

        /// <summary>
        /// Primary key of the About row that CheckForSetup reads; it matches the GUID written by
        /// the INSERT in the schema below.
        /// </summary>
        public const string Guid = "7539440F-E5E7-40e4-8D32-99584DEFA1BF";

        /// <summary>
        /// CheckForSetup accepts a database whose About row is at least 2.3; the schema writes
        /// exactly 2.3, so a freshly created file passes.
        /// </summary>
        public const int RequiredMajorVersion = 2;
        public const int RequiredMinorVersion = 3;

        /// <summary>
        /// Run only when the About table is missing, so its plain INSERT executes once per new
        /// file; the IF NOT EXISTS clauses let the table and index statements pass when some of
        /// them already exist.
        /// </summary>
        private const string cDbSchema = @"
CREATE TABLE IF NOT EXISTS About (
	Guid GUID NOT NULL PRIMARY KEY COLLATE NOCASE,
	DisplayName VARCHAR(100) NOT NULL,
	MajorVersion INTEGER NOT NULL DEFAULT 0,
	MinorVersion INTEGER NOT NULL DEFAULT 0 
);

INSERT INTO About (Guid, DisplayName, MajorVersion, MinorVersion ) VALUES ( '7539440F-E5E7-40e4-8D32-99584DEFA1BF', 'Assets Database', 2, 3 );

CREATE TABLE IF NOT EXISTS Assets (
	Id INTEGER NOT NULL PRIMARY KEY,
	PartitionGuid GUID NOT NULL COLLATE NOCASE,
	State INTEGER NOT NULL DEFAULT 0,
	Metas TEXT,
	Thumb BLOB,
    Width INTEGER,
    Height INTEGER,
	Extension TEXT COLLATE NOCASE
);

CREATE INDEX IF NOT EXISTS Assets_Partition ON Assets ( PartitionGuid );
CREATE INDEX IF NOT EXISTS Assets_State ON Assets ( State );

";

        private SQLiteConnection mConnection;

        #endregion members

        #region public members

        /// <summary>
        /// Loops at most twice. The first pass opens the file as is; if setup fails, the second
        /// pass deletes it and starts from an empty database, and a second failure throws. The file
        /// is also deleted up front when the dropassetsdb switch is given or no file exists yet.
        /// </summary>
        public void Open(string aProjectPath)
        {
            string fullFilename = Path.Combine(aProjectPath, "Assets.sqlite");

            bool forceCleanOnce = CommandLineParams.HasSwitch("dropassetsdb") || !File.Exists(fullFilename);
            bool canRetry = true;

            while (true)
            {
                if (forceCleanOnce)
                {
                    FileUtils.DoWithIoRetry(() => File.Delete(fullFilename));
                }

                // locks on mutexes during closing, causing deadlocks!
                if (fullFilename.StartsWith(@"\\"))
                {
                    fullFilename = @"\\" + fullFilename;
                }

                SQLiteConnectionStringBuilder sqLiteConnectionBuilder =
                        new SQLiteConnectionStringBuilder() { DataSource = fullFilename, Pooling = true };
                mConnection = new SQLiteConnection(sqLiteConnectionBuilder.ToString());
                mConnection.Open();

                // only continue when the database is valid and set up ok
                if (CheckForSetup())
                {
                    // Marked hidden only once setup has succeeded.
                    File.SetAttributes(fullFilename, FileAttributes.Hidden);
                    try
                    {
                        int pageCount;
                        int freeCount;
                        using (SQLiteCommand pragmaCommand = new SQLiteCommand(mConnection))
                        {
                            pragmaCommand.CommandText = @"PRAGMA page_count";
                            pragmaCommand.Parameters.Clear();
                            pageCount = Convert.ToInt32(pragmaCommand.ExecuteScalar());

                            pragmaCommand.CommandText = @"PRAGMA freelist_count";
                            pragmaCommand.Parameters.Clear();
                            freeCount = Convert.ToInt32(pragmaCommand.ExecuteScalar());
                        }

                        // Vacuums when more than half the pages are on the free list: with 1000
                        // pages, 501 free pages give 1002 > 1000 and trigger it, while 500 do not.
                        // The connection is reopened after a one second pause before vacuuming,
                        // and any failure here is logged and ignored.
                        if (freeCount * 2 > pageCount)
                        {
                            Thread.Sleep(1000);
                            mConnection.Close();
                            mConnection = new SQLiteConnection(sqLiteConnectionBuilder.ToString());
                            mConnection.Open();

                            using (SQLiteCommand vacuumCommand = new SQLiteCommand(mConnection))
                            {
                                vacuumCommand.CommandText = @"vacuum";
                                vacuumCommand.Parameters.Clear();
                                vacuumCommand.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (Exception _Exception)
                    {
                        ApplicationManifest.GetLogger().DumpException(_Exception, "Failed to defragment the AssetDatabase, ignoring");
                    }

                    try
                    {
                        // Keeps the rollback journal in memory and stops syncing writes to disk,
                        // trading durability for write speed; a failure here only loses these
                        // settings.
                        SQLiteCommand cmd = new SQLiteCommand(mConnection);
                        cmd.CommandText = @"PRAGMA journal_mode = MEMORY";
                        cmd.Parameters.Clear();
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = @"PRAGMA synchronous = OFF";
                        cmd.Parameters.Clear();
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception _Exception)
                    {
                        ApplicationManifest.GetLogger().DumpException(_Exception, "Failed to set some performance tweaks on AssetDatabase, ignoring");
                    }

                    return;
                }

                if (!canRetry)
                {
                    throw new Exception("Unable to initialize/open database");
                }

                // Second pass: delete the file so CheckForSetup creates a fresh schema.
                forceCleanOnce = true;

                this.Close();
                canRetry = false;
            }
        }

        /// <summary>
        /// Does nothing when no connection is open, so repeated calls are harmless.
        /// </summary>
        public void Close()
        {
            if (mConnection == null)
            {
                return;
            }

            SQLiteConnection.ClearPool(mConnection); // a pooled handle would keep a deleted database open (rebuild)
            mConnection.Close();
            mConnection.Dispose();
            mConnection = null;

            // Forces a full collection and waits for finalizers, so commands and readers this
            // class creates without disposing are finalized before the caller goes on, for example
            // before Open deletes the file.
            GC.Collect(2, GCCollectionMode.Forced);
            GC.WaitForPendingFinalizers();
        }

        public void SetEntry(ulong aId, ThumbnailInfo aThumbInfo)
        {
            SQLiteCommand cmd = new SQLiteCommand(mConnection);

            try
            {
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue(@"@Id", aId);

                // first check if this row exists...
                cmd.CommandText = @"SELECT COUNT(Id) FROM Assets WHERE Id=@Id";
                object result = cmd.ExecuteScalar();

                // if not insert, else update row
                cmd.CommandText = result == null || result is DBNull || Convert.ToInt32(result) == 0
                                      ? @"INSERT INTO Assets (Id,Metas,Thumb,State,Width,Height,PartitionGuid,Extension) VALUES (@Id,@Metas,@Thumb,@State,@Width,@Height,@PartitionGuid,@Extension)"
                                      : @"UPDATE Assets SET Metas=@Metas, Thumb=@Thumb, State=@State, Width=@Width, Height=@Height, PartitionGuid=@PartitionGuid, Extension=@Extension WHERE Id=@Id";

                cmd.Parameters.AddWithValue(@"@Metas", aThumbInfo.MetaDataString);
                cmd.Parameters.AddWithValue(@"@Thumb", aThumbInfo.ThumbnailBlob);
                cmd.Parameters.AddWithValue(@"@Width", aThumbInfo.ThumbnailWidth);
                cmd.Parameters.AddWithValue(@"@Height", aThumbInfo.ThumbnailHeight);
                cmd.Parameters.AddWithValue(@"@State", aThumbInfo.Flags);
                cmd.Parameters.AddWithValue(@"@PartitionGuid", aThumbInfo.PartitionGuid);
                cmd.Parameters.AddWithValue(@"@Extension", aThumbInfo.FileExtension);

                cmd.ExecuteNonQuery();
            }
            catch (Exception _Exception)
            {
                ApplicationManifest.GetLogger().DumpException(_Exception, "Failed to add/update thumb for id '0x{0:X16}'", aId);
            }
        }

        /// <summary>
        /// Returns the row for the id as a ThumbnailInfo, or null when no row exists or reading
        /// fails.
        /// </summary>
        public ThumbnailInfo GetEntry(ulong aId)
        {
            SQLiteCommand cmd = new SQLiteCommand(mConnection);

            try
            {
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue(@"@Id", aId);

                cmd.CommandText = @"SELECT * FROM Assets WHERE Id=@Id";
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        // Id is read as a signed 64-bit value and reinterpreted unchecked, so a
                        // stored -1 comes back as 0xFFFFFFFFFFFFFFFF. Width and Height allow NULL
                        // in the schema, and Convert.ToInt32 throws on DBNull, so such a row ends
                        // in the catch and yields null.
                        ThumbnailInfo thumbInfo =
                            new ThumbnailInfo()
                            {
                                PartitionGuid = new Guid(reader[@"PartitionGuid"].ToString()),
                                Id = unchecked((ulong)Convert.ToInt64(reader[@"Id"])),
                                MetaDataString = reader[@"Metas"].ToString(),
                                Flags = (ThumbnailFlags)Convert.ToInt32(reader[@"State"]),
                                ThumbnailHeight = Convert.ToInt32(reader["Height"]),
                                ThumbnailWidth = Convert.ToInt32(reader["Width"]),
                                FileExtension = reader["Extension"].ToString()
                            };

                        // A NULL Thumb column leaves ThumbnailBlob unset.
                        object thumbObject = reader["Thumb"];
                        if (thumbObject != null && !(thumbObject is DBNull))
                        {
                            thumbInfo.ThumbnailBlob = (byte[])thumbObject;
                        }

                        return thumbInfo;
                    }

                    return null;
                }
            }
            catch (Exception _Exception)
            {
                ApplicationManifest.GetLogger().DumpException(_Exception, "Failed to request row of asset with id=0x{0:X16}", aId);
                return null;
            }
        }

        /// <summary>
        /// Moves the listed ids from one partition to another, one UPDATE per chunk of 500; rows
        /// already in a different partition are left alone. It has no empty check or catch: callers
        /// must pass at least one id, since GetIdChunks returns null otherwise, and database errors
        /// reach the caller.
        /// </summary>
        public void RelocateEntries(ulong[] aIds, Guid aFromPartition, Guid aToPartition)
        {
            SQLiteCommand cmd = new SQLiteCommand(mConnection);
            List<string> chunkedAssetIds = GetIdChunks(aIds);
            foreach (string idChunk in chunkedAssetIds)
            {
                cmd.CommandText = string.Format("UPDATE Assets SET PartitionGuid=@ToPartition WHERE PartitionGuid=@FromPartition AND Id IN ({0})", idChunk);
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@ToPartition", aToPartition);
                cmd.Parameters.AddWithValue("@FromPartition", aFromPartition);
                cmd.ExecuteNonQuery();
            }
        }


        /// <summary>
        /// A single id uses a bound parameter; larger sets go through inlined id chunks. Errors are
        /// logged and swallowed.
        /// </summary>
        public void DeleteThumbs(ICollection<ulong> aIds)
        {
            try
            {
                SQLiteCommand cmd = new SQLiteCommand(mConnection);
                if (aIds.Count == 1)
                {
                    cmd.CommandText = @"DELETE FROM Assets WHERE Id=@Id";
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@Id", aIds.First());
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    List<string> chunkedAssetIds = GetIdChunks(aIds);
                    foreach (string idChunk in chunkedAssetIds)
                    {
                        cmd.CommandText = string.Format(@"DELETE FROM Assets WHERE Id IN ({0})", idChunk);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception _Exception)
            {
                ApplicationManifest.GetLogger().DumpException(_Exception, "Failed to delete thumb(s)");
            }
        }

        /// <summary>
        /// Collects the ids stored under one partition; exceptions propagate to the caller. The
        /// cast reverses the signed storage of ids, so negative stored values map to ids above
        /// long.MaxValue.
        /// </summary>
        public HashSet<ulong> GetAvailableThumbnailIds(Guid aPartitionGuid)
        {
            HashSet<ulong> availableThumbnailIds = new HashSet<ulong>();

            SQLiteCommand cmd = new SQLiteCommand(mConnection);
            cmd.CommandText = @"SELECT Id FROM Assets WHERE PartitionGuid=@PartitionGuid";
            cmd.Parameters.AddWithValue("@PartitionGuid", aPartitionGuid);
            SQLiteDataReader reader = cmd.ExecuteReader();
            try
            {
                while (reader.Read())
                {
                    availableThumbnailIds.Add((ulong)reader.GetInt64(0));
                }

                reader.Close();
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return availableThumbnailIds;
        }

        public void Move(ICollection<ulong> aIds, Guid aOldPartitionGuid, Guid aNewPartitionGuid)
        {
            try
            {
                // Returns early on an empty collection, which GetIdChunks would turn into null.
                if (aIds.Count == 0)
                {
                    return;
                }

                SQLiteCommand cmd = new SQLiteCommand(mConnection);

                List<string> chunkedAssetIds = GetIdChunks(aIds);
                foreach (string idChunk in chunkedAssetIds)
                {
                    // Only rows still in the old partition move, so an id moved elsewhere
                    // meanwhile keeps its partition.
                    cmd.CommandText = string.Format(@"UPDATE Assets SET PartitionGuid=@NewPartitionGuid WHERE Id IN ({0}) AND PartitionGuid=@OldPartitionGuid", idChunk);
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@OldPartitionGuid", aOldPartitionGuid);
                    cmd.Parameters.AddWithValue("@NewPartitionGuid", aNewPartitionGuid);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception _Exception)
            {
                ApplicationManifest.GetLogger().DumpException(_Exception, "Failed to move thumb(s)");
            }
        }

        /// <summary>
        /// Returns every stored id; on failure the error is logged and the ids read so far are
        /// returned.
        /// </summary>
        public HashSet<ulong> GetKeys()
        {
            HashSet<ulong> assetIds = new HashSet<ulong>();

            try
            {
                SQLiteCommand cmd = new SQLiteCommand(mConnection);
                cmd.CommandText = @"SELECT Id FROM Assets ";
                SQLiteDataReader reader = cmd.ExecuteReader();
                try
                {
                    while (reader.Read())
                    {
                        ulong assetId = (ulong)reader.GetInt64(0);
                        assetIds.Add(assetId);
                    }

                    reader.Close();
                }
                finally
                {
                    if (reader != null)
                        reader.Dispose();
                }
            }
            catch (Exception _Exception)
            {
                ApplicationManifest.GetLogger().DumpException(_Exception, "Failed to get key list");
            }

            return assetIds;
        }

        #endregion public members		


        #region helper

        /// <summary>
        /// Returns true only when the About row exists and its version is at least 2.3; a missing
        /// About table runs the schema script first. For example, 2.3 and 3.0 are accepted, while
        /// 2.2 and 1.9 go to Upgrade, which returns false, so Open deletes and rebuilds the file. A
        /// missing row or any exception also yields false.
        /// </summary>
        private bool CheckForSetup()
        {
            bool successful = false;

            try
            {
                // get the correct version number...
                if (mConnection.GetSchema("Tables").Select("Table_Name='About'").Length == 0)
                {
                    SQLiteCommand createDbCommand = new SQLiteCommand(cDbSchema, mConnection);
                    createDbCommand.ExecuteNonQuery();
                }

                SQLiteCommand cmd = new SQLiteCommand(@"SELECT MajorVersion,MinorVersion FROM About WHERE Guid=@Guid", mConnection);
                cmd.Parameters.AddWithValue("@Guid", Guid);
                SQLiteDataReader reader = cmd.ExecuteReader();

                if (reader.Read())
                {
                    // if it's older than the required version, try to upgrade
                    int majorVersion = Convert.ToInt32(reader["MajorVersion"]);
                    int minorVersion = Convert.ToInt32(reader["MinorVersion"]);
                    if ((majorVersion < RequiredMajorVersion) || ((majorVersion == RequiredMajorVersion) && (minorVersion < RequiredMinorVersion)))
                    {
                        successful = this.Upgrade();
                    }
                    else
                    {
                        successful = true;
                    }
                }
            }
            catch (Exception _Exception)
            {
                AssetManager.GetAppLogger().DumpException(_Exception, "Failed to check asset DB");
            }

            return successful;
        }

        private bool Upgrade()
        {
            return false;
        }


        /// <summary>
        /// Splits ids into comma-separated lists of at most 500 for IN clauses and returns null for
        /// a null or empty collection. The chunk count is a rounded-up division: 1201 ids give
        /// (1201 + 499) / 500 = 3 chunks of 500, 500 and 201. One enumerator runs across all
        /// chunks, so each id appears once, in collection order.
        /// </summary>
        private List<string> GetIdChunks(ICollection<ulong> aIds)
        {
            if (aIds == null || aIds.Count == 0)
            {
                return null;
            }

            List<string> chunkedIds = new List<string>();
            StringBuilder idStringBuilder = new StringBuilder(1024);

            int chunkSize = 500;
            int chunkCount = (aIds.Count + chunkSize - 1) / chunkSize;
            int idIndex = 0;
            using (IEnumerator<ulong> enumerator = aIds.GetEnumerator())
                for (int chunkIndex = 0; chunkIndex < chunkCount; ++chunkIndex)
                {
                    idStringBuilder.Clear();
                    int elementsInThisChunk = Math.Min(chunkSize, aIds.Count - idIndex);
                    for (int i = idIndex; i < idIndex + elementsInThisChunk; ++i)
                    {
                        if (i != idIndex)
                            idStringBuilder.Append(@",");
                        enumerator.MoveNext();
                        // Ids are written as signed 64-bit decimals to match how they are read
                        // back, so 0xFFFFFFFFFFFFFFFF appears as -1; the text holds only digits
                        // and a minus sign.
                        idStringBuilder.Append(unchecked((long)enumerator.Current));
                    }
                    
                    idIndex += elementsInThisChunk;

                    chunkedIds.Add(idStringBuilder.ToString());
                }

            return chunkedIds;
        }

        #endregion helper
    }
}
