// Stand-in for the standalone file browser's save dialog: no dialog here, it answers at once with
// the proposed name, as a user who accepts it.
using System;
using System.IO;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        public static void SaveFilePanelAsync(string title, string directory, string defaultName, string extension, Action<string> cb) =>
            cb(Path.Combine(directory == "" ? Directory.GetCurrentDirectory() : directory, defaultName + "." + extension));
    }
}
