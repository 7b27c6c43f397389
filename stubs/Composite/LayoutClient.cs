// Stand-in for the Composite layout client (Microsoft.Practices.Composite.Layout) that downloaded a
// localized configuration file from the web host, which is not to be had here: the file is read from
// the application's base directory, from the culture's folder when it has the file, else from the
// base directory itself.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Practices.Composite.Layout
{
    public class LayoutClient
    {
        public string Download(string fileName, string culture, Dictionary<string, object> args)
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string path = Path.Combine(Path.Combine(baseDirectory, culture ?? string.Empty), fileName);
            if (!File.Exists(path))
            {
                path = Path.Combine(baseDirectory, fileName);
            }
            return File.ReadAllText(path);
        }
    }
}
