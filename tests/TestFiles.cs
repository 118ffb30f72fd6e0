using System;
using System.IO;
using System.Runtime.InteropServices;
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

        [DllImport("libc")]
        private static extern int dup(int fd);
        [DllImport("libc")]
        private static extern int dup2(int fd, int fd2);
        [DllImport("libc")]
        private static extern int close(int fd);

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
            // StormLib first tries to open the new path, and on failure closes descriptor 0 that
            // Mono holds; it is put back once the archive is closed.
            int stdin = dup(0);
            string[] files = Directory.GetFiles(source, "*", SearchOption.AllDirectories);
            // No room is left for more files, as in a protected map.
            StormLib.CreateArchive(map, StormLib.CreateArchiveFlags.ARCHIVE_V1, (uint)Math.Max(files.Length, 4), ref h);
            foreach (string file in files)
            {
                string archived = file.Substring(source.Length).Replace(Path.DirectorySeparatorChar, '\\');
                if (Array.IndexOf(skip, archived) < 0)
                    StormLib.AddFile(h, file, archived, StormLib.AddFileFlags.COMPRESS, StormLib.CompressionFlags.ZLIB, StormLib.CompressionFlags.ZLIB);
            }
            StormLib.CloseArchive(h);
            dup2(stdin, 0);
            close(stdin);
            return map;
        }

        /// <summary>
        /// Creates a new empty folder and returns it, ending with a separator.
        /// </summary>
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Extracts one file of an archive into a new folder and returns that folder.
        /// </summary>
        public static string Extract(string archive, params string[] files)
        {
            string folder = NewFolder();
            IntPtr h = IntPtr.Zero;
            StormLib.OpenArchive(archive, StormLib.OpenArchiveFlags.BASE_PROVIDER_FILE, ref h);
            foreach (string file in files)
                Functions.ExtractFile(h, folder, file, true);
            StormLib.CloseArchive(h);
            return folder;
        }
    }
}
