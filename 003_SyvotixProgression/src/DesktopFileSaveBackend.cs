/*
 * Stores each save key as a UTF-8 file inside one directory, made absolute once at construction.
 * Write puts the text into a sibling .tmp file, flushes it to disk, then replaces or moves it over
 * the target. Write and Delete run under one lock and hold a writer opened through
 * DesktopCampaignRawMigration060 while they touch files. AcquireMigrationWriter060 takes that same
 * writer and sets a flag that makes ordinary Write and Delete throw until its returned handle is
 * disposed.
 */
using System;
using System.IO;
using System.Text;

namespace Syvotix.Progression
{
    public sealed class DesktopFileSaveBackend : IMvpSaveBackend
    {
        /// <summary>
        /// Guards migrationActive and puts every write, delete and migration handoff of this
        /// instance in one sequence; separate instances do not share it.
        /// </summary>
        private readonly object writerGate = new object();
        private readonly string directory;
        /// <summary>
        /// True from AcquireMigrationWriter060 until its handle is disposed; read and changed only
        /// under writerGate.
        /// </summary>
        private bool migrationActive;

        public DesktopFileSaveBackend(string directory)
        {
            if (string.IsNullOrWhiteSpace(directory))
                throw new ArgumentException("Missing save directory.", nameof(directory));
            // Resolved once, so a later change of working directory does not move the save
            // location.
            this.directory = Path.GetFullPath(directory);
        }

        private string Resolve(string key)
        {
            // Keys must be bare file names: separators, colons and '..' are rejected, so
            // "run.json" passes while "../run.json" or "a/b" throws ArgumentException.
            if (string.IsNullOrEmpty(key) || key.IndexOfAny(new char[] { '/', '\\', ':' }) >= 0 || key.Contains(".."))
                throw new ArgumentException("Invalid save key.", nameof(key));
            return Path.Combine(directory, key);
        }

        public string Read(string key)
        {
            var path = Resolve(key);
            // A missing file reads as null, which MvpSaveStore treats as absent data rather than
            // an error.
            return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : null;
        }

        public void Write(string key, string value)
        {
            var path = Resolve(key);
            var temporary = path + ".tmp";
            DesktopCampaignRawMigration060.CheckPath(path);
            DesktopCampaignRawMigration060.CheckPath(temporary);
            lock (writerGate)
            {
                if (migrationActive)
                    throw new IOException("Ordinary write refused during owned migration.");
                DesktopCampaignRawMigration060.CheckPath(directory);
                Directory.CreateDirectory(directory);
                // The writer stays open for the whole temp-write-and-swap sequence; it is the same
                // writer AcquireMigrationWriter060 takes.
                using (DesktopCampaignRawMigration060.OpenWriter(directory))
                {
                    DesktopCampaignRawMigration060.CheckPath(path);
                    DesktopCampaignRawMigration060.CheckPath(temporary);
                    using (var stream = new FileStream(temporary, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        var data = Encoding.UTF8.GetBytes(value);
                        stream.Write(data, 0, data.Length);
                        // Flush(true) pushes the bytes past OS buffers to disk before the swap
                        // publishes them under the real name.
                        stream.Flush(true);
                    }
                    // File.Replace needs an existing destination, so a first write uses Move
                    // instead; the null backup argument keeps no copy here, as MvpSaveStore
                    // manages its own .bak keys.
                    if (File.Exists(path)) File.Replace(temporary, path, null);
                    else File.Move(temporary, path);
                }
            }
        }

        public void Delete(string key)
        {
            lock (writerGate)
            {
                if (migrationActive)
                    throw new IOException("Ordinary delete refused during owned migration.");
                // With no directory there is nothing to delete, so no writer is opened.
                if (!Directory.Exists(directory)) return;
                using (DesktopCampaignRawMigration060.OpenWriter(directory))
                {
                    var path = Resolve(key);
                    DesktopCampaignRawMigration060.CheckPath(path);
                    DesktopCampaignRawMigration060.CheckPath(path + ".tmp");
                    // Any leftover .tmp from an interrupted Write is removed along with the main
                    // file.
                    if (File.Exists(path)) File.Delete(path);
                    var temporary = path + ".tmp";
                    if (File.Exists(temporary)) File.Delete(temporary);
                }
            }
        }

        internal string RawDirectory060 { get { return directory; } }

        /// <summary>
        /// The writer is opened before the flag is set, so if OpenWriter throws, ordinary writes
        /// stay allowed.
        /// </summary>
        internal IDisposable AcquireMigrationWriter060()
        {
            lock (writerGate)
            {
                if (migrationActive)
                    throw new IOException("Migration writer already owned.");
                var writer = DesktopCampaignRawMigration060.OpenWriter(directory);
                migrationActive = true;
                return new MigrationWriter060(this, writer);
            }
        }

        /// <summary>
        /// Disposing closes the writer and clears migrationActive under the owner's lock; owner is
        /// nulled, so a second Dispose does nothing.
        /// </summary>
        private sealed class MigrationWriter060 : IDisposable
        {
            private DesktopFileSaveBackend owner;
            private FileStream writer;
            internal MigrationWriter060(DesktopFileSaveBackend owner, FileStream writer)
            {
                this.owner = owner;
                this.writer = writer;
            }
            public void Dispose()
            {
                if (owner == null) return;
                lock (owner.writerGate)
                {
                    writer.Dispose();
                    owner.migrationActive = false;
                    owner = null;
                    writer = null;
                }
            }
        }
    }
}
