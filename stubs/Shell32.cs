// A plain stand-in for the Windows shell's folder automation (Shell32 / "Shell.Application")
// over the real file system, for running under Mono. It has only the members MgTreeView uses.

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Shell32
{
    /// <summary>The special folders NameSpace accepts.</summary>
    public enum ShellSpecialFolderConstants
    {
        /// <summary>The desktop namespace: the desktop directory's entries and the computer.</summary>
        ssfDESKTOP = 0,
        /// <summary>The desktop directory on disk.</summary>
        ssfDESKTOPDIRECTORY = 0x10,
    }

    /// <summary>The shell object that MgTreeView creates from its ProgID.</summary>
    [ProgId("Shell.Application")]
    public class Shell
    {
        public Shell()
        {
        }

        /// <summary>
        /// Returns the folder for a special folder constant, given as the enum or as an int of the
        /// same value, or null for any other value.
        /// </summary>
        public Folder NameSpace(object vDir)
        {
            int id;
            if (vDir is ShellSpecialFolderConstants)
            {
                id = (int)(ShellSpecialFolderConstants)vDir;
            }
            else if (vDir is int)
            {
                id = (int)vDir;
            }
            else
            {
                return null;
            }

            if (id == (int)ShellSpecialFolderConstants.ssfDESKTOP)
            {
                return Folder.Desktop();
            }
            if (id == (int)ShellSpecialFolderConstants.ssfDESKTOPDIRECTORY)
            {
                string dir = Folder.DesktopDirectory();
                return dir == string.Empty ? null : Folder.FromDirectory(dir);
            }
            return null;
        }
    }

    /// <summary>A folder: a directory on disk, or one of the two virtual folders (desktop, computer).</summary>
    public class Folder
    {
        internal const string ComputerPath = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";

        private enum FolderKind
        {
            Desktop,
            Computer,
            Directory,
        }

        private readonly FolderKind kind;
        private readonly string path;

        private Folder(FolderKind kind, string path, string title)
        {
            this.kind = kind;
            this.path = path;
            Title = title;
        }

        internal static Folder Desktop()
        {
            return new Folder(FolderKind.Desktop, string.Empty, "デスクトップ");
        }

        internal static Folder Computer()
        {
            return new Folder(FolderKind.Computer, ComputerPath, FolderItem.ComputerName);
        }

        internal static Folder FromDirectory(string dir)
        {
            string full = FolderItem.NormalizePath(dir);
            return new Folder(FolderKind.Directory, full, FolderItem.NameOf(full));
        }

        /// <summary>The user's desktop directory, or an empty string when there is none.</summary>
        internal static string DesktopDirectory()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }

        public string Title { get; private set; }

        /// <summary>
        /// The folder above this one: the desktop for the computer, the parent directory for a
        /// directory, and null for the desktop and for a file-system root.
        /// </summary>
        public Folder ParentFolder
        {
            get
            {
                switch (kind)
                {
                    case FolderKind.Computer:
                        return Desktop();
                    case FolderKind.Directory:
                        string parent = System.IO.Path.GetDirectoryName(path);
                        return string.IsNullOrEmpty(parent) ? null : FromDirectory(parent);
                    default:
                        return null;
                }
            }
        }

        public FolderItems Items()
        {
            return new FolderItems(Enumerate());
        }

        private IEnumerable<FolderItem> Enumerate()
        {
            switch (kind)
            {
                case FolderKind.Desktop:
                    yield return FolderItem.Computer();
                    string desktop = DesktopDirectory();
                    if (desktop != string.Empty)
                    {
                        foreach (FolderItem item in EnumerateDirectory(desktop))
                        {
                            yield return item;
                        }
                    }
                    break;
                case FolderKind.Computer:
                    string[] roots;
                    try
                    {
                        roots = Directory.GetLogicalDrives();
                    }
                    catch (Exception)
                    {
                        roots = new string[0];
                    }
                    foreach (string root in roots)
                    {
                        yield return FolderItem.FromPath(root);
                    }
                    break;
                default:
                    foreach (FolderItem item in EnumerateDirectory(path))
                    {
                        yield return item;
                    }
                    break;
            }
        }

        /// <summary>
        /// Lists a directory one entry at a time, so a caller that stops early reads no further. A
        /// directory that is missing or cannot be read simply ends the list.
        /// </summary>
        private static IEnumerable<FolderItem> EnumerateDirectory(string dir)
        {
            IEnumerator<string> entries;
            try
            {
                entries = Directory.EnumerateFileSystemEntries(dir).GetEnumerator();
            }
            catch (Exception)
            {
                entries = null;
            }
            if (entries == null)
            {
                yield break;
            }

            using (entries)
            {
                string entry;
                while (TryMoveNext(entries, out entry))
                {
                    yield return FolderItem.FromPath(entry);
                }
            }
        }

        private static bool TryMoveNext(IEnumerator<string> entries, out string entry)
        {
            entry = null;
            try
            {
                if (entries.MoveNext())
                {
                    entry = entries.Current;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
    }

    /// <summary>The items of a folder, read lazily as they are enumerated.</summary>
    public class FolderItems : IEnumerable<FolderItem>
    {
        private readonly IEnumerable<FolderItem> items;

        internal FolderItems(IEnumerable<FolderItem> items)
        {
            this.items = items;
        }

        public IEnumerator<FolderItem> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>One entry of a folder: a directory, a file, or the virtual computer folder.</summary>
    public class FolderItem
    {
        internal const string ComputerName = "コンピュータ";
        private const string SystemFolderType = "システム フォルダ";
        private const string FileFolderType = "ファイル フォルダー";
        private const string ManType = "MicroGDS Document";

        private FolderItem()
        {
        }

        internal static FolderItem Computer()
        {
            FolderItem item = new FolderItem();
            item.Name = ComputerName;
            item.Path = Folder.ComputerPath;
            item.Type = SystemFolderType;
            item.IsFolder = true;
            item.IsFileSystem = false;
            return item;
        }

        /// <summary>An item for a path on disk; anything that is not a directory counts as a file.</summary>
        internal static FolderItem FromPath(string path)
        {
            FolderItem item = new FolderItem();
            item.Path = NormalizePath(path);
            item.Name = NameOf(item.Path);
            item.IsFileSystem = true;
            item.IsFolder = Directory.Exists(item.Path);
            item.Type = item.IsFolder ? FileFolderType : FileType(item.Path);
            return item;
        }

        /// <summary>The full path, without a trailing separator unless it is a root.</summary>
        internal static string NormalizePath(string path)
        {
            string full = System.IO.Path.GetFullPath(path);
            string root = System.IO.Path.GetPathRoot(full);
            if (full.Length > root.Length)
            {
                full = full.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
            }
            return full;
        }

        /// <summary>The last part of a path; a root is named by the whole path.</summary>
        internal static string NameOf(string fullPath)
        {
            string name = System.IO.Path.GetFileName(fullPath);
            return name == string.Empty ? fullPath : name;
        }

        private static string FileType(string path)
        {
            if (path.EndsWith(".man", StringComparison.OrdinalIgnoreCase))
            {
                return ManType;
            }
            string ext = System.IO.Path.GetExtension(path).TrimStart('.');
            return ext == string.Empty ? "ファイル" : ext.ToUpperInvariant() + " ファイル";
        }

        public string Name { get; private set; }

        public string Path { get; private set; }

        public string Type { get; private set; }

        /// <summary>Always false: the stand-in has no shortcuts.</summary>
        public bool IsLink
        {
            get { return false; }
        }

        public bool IsFolder { get; private set; }

        public bool IsFileSystem { get; private set; }

        /// <summary>Always false: no item is a browsable file such as an archive.</summary>
        public bool IsBrowsable
        {
            get { return false; }
        }

        /// <summary>The Folder of a folder item, or null for a file.</summary>
        public object GetFolder
        {
            get
            {
                if (!IsFolder)
                {
                    return null;
                }
                return IsFileSystem ? Folder.FromDirectory(Path) : Folder.Computer();
            }
        }
    }
}
