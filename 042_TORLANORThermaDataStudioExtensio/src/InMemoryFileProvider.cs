using System;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Primitives;

namespace TORLANOR.ThermaDataStudio.Extension
{
    /// <summary>
    /// A file provider whose every path is one JSON text held in memory, so a writable JSON
    /// configuration can live inside a document instead of on disk. Empty contents count as no
    /// file. Loading new contents signals Watch, so a source with ReloadOnChange reloads.
    /// </summary>
    public class InMemoryFileProvider : IFileProvider
    {
        private string contents;
        private CancellationTokenSource changeTokenSource = new CancellationTokenSource();

        public InMemoryFileProvider(string contents)
        {
            this.contents = contents;
        }

        public IFileInfo GetFileInfo(string subpath)
        {
            return new InMemoryFileInfo(Path.GetFileName(subpath), contents);
        }

        public IDirectoryContents GetDirectoryContents(string subpath)
        {
            return NotFoundDirectoryContents.Singleton;
        }

        public IChangeToken Watch(string filter)
        {
            return new CancellationChangeToken(changeTokenSource.Token);
        }

        /// <summary>
        /// Replaces the contents; unless suppressChangeNotification is set, watchers are told.
        /// </summary>
        public void LoadNewContents(string newContents, bool suppressChangeNotification)
        {
            contents = newContents;
            if (!suppressChangeNotification)
            {
                Interlocked.Exchange(ref changeTokenSource, new CancellationTokenSource()).Cancel();
            }
        }

        public string GetStreamContents()
        {
            return contents;
        }

        private class InMemoryFileInfo : IFileInfo
        {
            private readonly byte[] data;

            public InMemoryFileInfo(string name, string contents)
            {
                Name = name;
                Exists = !string.IsNullOrEmpty(contents);
                data = Encoding.UTF8.GetBytes(contents ?? string.Empty);
            }

            public bool Exists { get; }
            public long Length => data.Length;
            public string PhysicalPath => null;
            public string Name { get; }
            public DateTimeOffset LastModified => DateTimeOffset.Now;
            public bool IsDirectory => false;

            public Stream CreateReadStream()
            {
                return new MemoryStream(data, false);
            }
        }
    }
}
