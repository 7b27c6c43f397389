// Stand-in for the Prism/Composite extension that fetched versioned files from the web host
// (Microsoft.Practices.Composite.FileVersion.FileVersionManager), which is not to be had here:
// the relative file URI is opened under the application's base directory.
using System;
using System.IO;

namespace Microsoft.Practices.Composite.FileVersion
{
    public class FileVersionManager
    {
        public Stream RetriveFile(string fileUri)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                fileUri.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
            return File.OpenRead(path);
        }
    }
}
