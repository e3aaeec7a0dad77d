/*
 * Wraps a FileSystemWatcher that watches one directory, without subdirectories, for files matching
 * a filter, and passes its Changed and Created notifications on through the FileChanged event. The
 * constructor puts the current directory and "*.*" in place of blank arguments, then builds and
 * enables the watcher once. Watcher errors go to a recursive walk down the exception chain.
 * Dispose stops the notifications, unhooks the handlers and releases the watcher, after which both
 * properties return empty strings.
 */
using System;
using System.IO;
using System.Security.Permissions;


namespace GCCMbSensord
{
    class MonitorConfigFileChange : IDisposable
    {
        private FileSystemWatcher m_fileWatcher;

        public string WatchFilePath
        {
            get
            {
                // Stays empty when no watcher exists, as after Dispose has set it to null.
                string wathFilePath = string.Empty;
                if (m_fileWatcher != null)
                {
                    wathFilePath = m_fileWatcher.Path;
                }
                return wathFilePath;
            }
        }

        public string FilterString
        {
            get
            {
                string filterString = string.Empty;
                if (m_fileWatcher != null)
                {
                    filterString = m_fileWatcher.Filter;
                }
                return filterString;
            }
        }

        /// <summary>
        /// Handlers may run on a thread-pool thread, since no SynchronizingObject is set on the
        /// watcher.
        /// </summary>
        public event FileSystemEventHandler FileChanged;

        public MonitorConfigFileChange()
            : this(string.Empty, string.Empty)
        {

        }

        public MonitorConfigFileChange(string watchFilePath, string filterString)
        {
            string finalFilePath = string.Empty;
            string finalFilterString = string.Empty;
            // Whitespace-only input also falls back, so a path of "  " means the current directory
            // is watched.
            if (!string.IsNullOrEmpty(watchFilePath) && !string.IsNullOrWhiteSpace(watchFilePath))
            {
                finalFilePath = watchFilePath;
            }
            else
            {
                finalFilePath = Directory.GetCurrentDirectory();
            }

            if (!string.IsNullOrEmpty(filterString) && !string.IsNullOrWhiteSpace(filterString))
            {
                finalFilterString = filterString;
            }
            else
            {
                finalFilterString = "*.*";
            }

            // Must be null here, because InitFileSystemWatcher only creates a watcher when the
            // field is null.
            m_fileWatcher = null;
            InitFileSystemWatcher(finalFilePath, finalFilterString);
        }

        private void InitFileSystemWatcher(string watchFilePath, string filterString)
        {
            var notifyFilters =
                     NotifyFilters.LastWrite
                     | NotifyFilters.CreationTime
                     | NotifyFilters.Security
                     ;

            // On a blank argument this returns silently and leaves the field null, so the
            // properties report empty strings.
            if (string.IsNullOrEmpty(watchFilePath) || string.IsNullOrWhiteSpace(watchFilePath))
            {
                return;
            }
            if (string.IsNullOrEmpty(filterString) || string.IsNullOrWhiteSpace(filterString))
            {
                return;
            }


            // A second call keeps the existing watcher instead of adding a duplicate with a second
            // set of handlers.
            if (m_fileWatcher == null)
            {
                m_fileWatcher = new FileSystemWatcher(watchFilePath);
                m_fileWatcher.NotifyFilter = notifyFilters;
                m_fileWatcher.IncludeSubdirectories = false;
                m_fileWatcher.Filter = filterString;

                // Changed and Created share one handler, so subscribers can tell them apart only
                // through e.ChangeType.
                m_fileWatcher.Changed += new FileSystemEventHandler(FileWatcher_OnChanged);
                m_fileWatcher.Created += new FileSystemEventHandler(FileWatcher_OnChanged);
                m_fileWatcher.Error += new ErrorEventHandler(FileWatcher_Error);

                // Enabled last, so events start only after the filters and handlers are in place.
                m_fileWatcher.EnableRaisingEvents = true;
            }
        }

        private void FileWatcher_OnChanged(object source, FileSystemEventArgs e)
        {
            // With no subscribers, the notification is dropped.
            if(FileChanged == null)
            {
                return;
            }

            FileChanged(source, e);
        }

        static void PrintException(Exception ex)
        {
            if (ex != null)
            {
                // Recurses down the InnerException chain and stops at the first null.
                PrintException(ex.InnerException);
            }
        }

        private void FileWatcher_Error(object sender, ErrorEventArgs e)
        {
            var ex = e.GetException();
            PrintException(ex);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && (m_fileWatcher != null))
            {
                // Events stop before the handlers are removed. Unsubscribing with new delegate
                // instances works because delegates compare equal by target and method.
                m_fileWatcher.EnableRaisingEvents = false;
                m_fileWatcher.Changed -= new FileSystemEventHandler(FileWatcher_OnChanged);
                m_fileWatcher.Created -= new FileSystemEventHandler(FileWatcher_OnChanged);
                m_fileWatcher.Error -= new ErrorEventHandler(FileWatcher_Error);
                m_fileWatcher.Dispose();
                // Setting the field to null lets a repeated Dispose call skip this block.
                m_fileWatcher = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
