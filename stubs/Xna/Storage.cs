// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage, which MonoGame does not have.
// A container is a folder and its files are real files, under the folder named by the
// environment variable MASTERPIECE_STORAGE (default: the user's local data folder).
// The selector and the container open at once and call back before Begin* returns.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        /// <summary>
        /// Fixed at true here; XNA's device reports false once its storage has been removed.
        /// </summary>
        public bool IsConnected
        {
            get { return true; }
        }

        public static string RootFolder
        {
            get
            {
                return Environment.GetEnvironmentVariable("MASTERPIECE_STORAGE") ??
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MasterPiece");
            }
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return Complete(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((Result)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return Complete(new StorageContainer(Path.Combine(RootFolder, displayName)), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((Result)result).Value;
        }

        static IAsyncResult Complete(object value, AsyncCallback callback, object state)
        {
            Result result = new Result { Value = value, AsyncState = state };
            if (callback != null)
                callback(result);
            return result;
        }

        sealed class Result : IAsyncResult
        {
            public object Value;
            public object AsyncState { get; set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(folder, file), mode);
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(folder, file));
        }

        /// <summary>
        /// Does nothing here, since each stream from OpenFile or CreateFile writes to its own file
        /// on disk; in XNA 4.0, changes to a container are committed only when it is disposed.
        /// </summary>
        public void Dispose() { }
    }
}
