using System;
using System.IO;
using w3map_Restorer;

namespace w3map_Restorer.Tests
{
    /// <summary>
    /// Files the tests share: config.ini beside the runner, the packed stand-in game, maps built
    /// from data/ through the program's StormLib wrappers.
    /// </summary>
    static class TestFiles
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string GameFolder = Folder + "war3" + Path.DirectorySeparatorChar;

        public static frmMain NewForm(string config)
        {
            File.WriteAllText(Folder + "config.ini", "[config]\r\n" + config);
            return new frmMain();
        }

        public static frmMain NewFormWithGame(string config = "")
        {
            return NewForm("InstallPath=" + GameFolder + "\r\n" + config);
        }

        /// <summary>
        /// Packs data/&lt;name&gt; into a new map, leaving out the names in skip.
        /// </summary>
        public static string BuildMap(string name, params string[] skip)
        {
            string source = Folder + "data" + Path.DirectorySeparatorChar + name + Path.DirectorySeparatorChar;
            string map = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".w3x");
            IntPtr h = IntPtr.Zero;
            StormLib.CreateArchive(map, StormLib.CreateArchiveFlags.ARCHIVE_V1, (uint)StormLib.HashTableSize.Default, ref h);
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string archived = file.Substring(source.Length).Replace(Path.DirectorySeparatorChar, '\\');
                if (Array.IndexOf(skip, archived) < 0)
                    StormLib.AddFile(h, file, archived, StormLib.AddFileFlags.COMPRESS, StormLib.CompressionFlags.ZLIB, StormLib.CompressionFlags.ZLIB);
            }
            StormLib.CloseArchive(h);
            return map;
        }

        /// <summary>
        /// Extracts one file of an archive into a new folder and returns that folder.
        /// </summary>
        public static string Extract(string archive, params string[] files)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            IntPtr h = IntPtr.Zero;
            StormLib.OpenArchive(archive, StormLib.OpenArchiveFlags.BASE_PROVIDER_FILE, ref h);
            foreach (string file in files)
                Functions.ExtractFile(h, folder, file, true);
            StormLib.CloseArchive(h);
            return folder;
        }
    }
}
