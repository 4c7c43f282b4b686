// A plain stand-in for MicroGDS's .NET API (Dravarel.MGDS) for running under Mono.
// This file: the library side (CF). A stand-in library file (.man) is UTF-8 text; blank lines and
// lines starting with '#' are skipped; every other line is one object:
//   layer TAB object name TAB figure
// where the figure is the points "x,y x,y ..." of a polyline (invariant culture), possibly empty.
// A layer's link is its 1-based order of first appearance, an object's link its 1-based order
// among the objects.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Dravarel.MGDS
{
    public enum FindObject
    {
        All
    }

    internal class ManObject
    {
        public string LayName;
        public int LayLink;
        public string ObjName;
        public int ObjLink;
        public PointF[] Figure;
    }

    internal class ManLibrary
    {
        public readonly List<ManObject> Objects = new List<ManObject>();

        // The search begun by FindFirstObject: its patterns and the index to look at next.
        public string SearchLay;
        public string SearchObj;
        public int SearchNext = -1;

        // Returns null when the file is missing or is not a library.
        public static ManLibrary Load(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            string[] lines = File.ReadAllLines(path, Encoding.UTF8);
            ManLibrary lib = new ManLibrary();
            List<string> layers = new List<string>();
            foreach (string line in lines)
            {
                if (line.Trim().Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                string[] fields = line.Split('\t');
                if (fields.Length != 3)
                {
                    return null;
                }
                PointF[] figure = ParseFigure(fields[2]);
                if (figure == null)
                {
                    return null;
                }
                int layIndex = layers.IndexOf(fields[0]);
                if (layIndex < 0)
                {
                    layers.Add(fields[0]);
                    layIndex = layers.Count - 1;
                }
                ManObject obj = new ManObject();
                obj.LayName = fields[0];
                obj.LayLink = layIndex + 1;
                obj.ObjName = fields[1];
                obj.ObjLink = lib.Objects.Count + 1;
                obj.Figure = figure;
                lib.Objects.Add(obj);
            }
            return lib;
        }

        // Returns null when the text is not a list of "x,y" points.
        private static PointF[] ParseFigure(string text)
        {
            List<PointF> points = new List<PointF>();
            foreach (string pair in text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] xy = pair.Split(',');
                float x;
                float y;
                if (xy.Length != 2
                    || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    || !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
                    || float.IsNaN(x) || float.IsInfinity(x) || float.IsNaN(y) || float.IsInfinity(y))
                {
                    return null;
                }
                points.Add(new PointF(x, y));
            }
            return points.ToArray();
        }

        // The object with both links, or null.
        public ManObject Find(int layLink, int objLink)
        {
            if (objLink < 1 || objLink > Objects.Count || Objects[objLink - 1].LayLink != layLink)
            {
                return null;
            }
            return Objects[objLink - 1];
        }

        // The next object from index 'from' that matches the search, or -1.
        public int Search(int from)
        {
            for (int i = Math.Max(from, 0); i < Objects.Count; i++)
            {
                if (Matches(SearchLay, Objects[i].LayName) && MatchesObject(SearchObj, Objects[i].ObjName))
                {
                    return i;
                }
            }
            return -1;
        }

        // An object pattern: "Not " negates it; parts are separated by ':'; "**" as a whole part
        // matches any run of parts; '*' and '?' match within one part.
        private static bool MatchesObject(string pattern, string name)
        {
            bool negate = false;
            if (pattern.StartsWith("Not ", StringComparison.OrdinalIgnoreCase))
            {
                negate = true;
                pattern = pattern.Substring(4);
            }
            bool result = MatchParts(pattern.Split(':'), 0, name.Split(':'), 0);
            return result != negate;
        }

        private static bool MatchParts(string[] pat, int p, string[] name, int n)
        {
            if (p == pat.Length)
            {
                return n == name.Length;
            }
            if (pat[p] == "**")
            {
                for (int k = n; k <= name.Length; k++)
                {
                    if (MatchParts(pat, p + 1, name, k))
                    {
                        return true;
                    }
                }
                return false;
            }
            return n < name.Length && Matches(pat[p], name[n]) && MatchParts(pat, p + 1, name, n + 1);
        }

        // '*' and '?' wildcards over the whole text, case-insensitively.
        public static bool Matches(string pattern, string text)
        {
            string regex = "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return Regex.IsMatch(text, regex, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Singleline);
        }
    }

    public static class CF
    {
        private static readonly Dictionary<int, ManLibrary> open = new Dictionary<int, ManLibrary>();
        private static int nextId = 0;

        // The stand-in needs no setup: libraries are read when opened.
        public static void Initialise()
        {
        }

        public static void Shutdown()
        {
            open.Clear();
        }

        // An id of 0 or more, or -1 when the file is missing or not a library.
        public static int OpenManFile(string path)
        {
            ManLibrary lib = ManLibrary.Load(path);
            if (lib == null)
            {
                return -1;
            }
            int id = nextId++;
            open[id] = lib;
            return id;
        }

        public static void CloseManFile(int id)
        {
            open.Remove(id);
        }

        public static bool FindFirstObject(int id, FindObject find, ref string layName, ref int layLink, ref string objName, ref int objLink)
        {
            ManLibrary lib = Get(id);
            lib.SearchLay = layName ?? "";
            lib.SearchObj = objName ?? "";
            lib.SearchNext = 0;
            return Next(lib, out layName, out layLink, out objName, out objLink);
        }

        public static bool FindNextObject(int id, out string layName, out int layLink, out string objName, out int objLink)
        {
            return Next(Get(id), out layName, out layLink, out objName, out objLink);
        }

        // Sets meta to a new metafile of rect's size with the object's polyline drawn in black on
        // white, scaled to fit with a small margin.
        public static void GetObjectMetaFile(int id, int layLink, int objLink, string unused, Rectangle rect, ref Metafile meta)
        {
            ManObject obj = Get(id).Find(layLink, objLink);
            if (obj == null)
            {
                throw new ApiException("No object with layer link " + layLink + " and object link " + objLink + ".");
            }
            if (obj.Figure.Length == 0)
            {
                throw new ApiException("The object '" + obj.ObjName + "' has no figure.");
            }
            int w = rect.Width;
            int h = rect.Height;
            if (w < 1 || h < 1)
            {
                throw new ApiException("The metafile size must be positive.");
            }

            meta = FigureMetafile.Make(obj.Figure, w, h);
        }

        private static ManLibrary Get(int id)
        {
            ManLibrary lib;
            if (!open.TryGetValue(id, out lib))
            {
                throw new ApiException("No library is open with id " + id + ".");
            }
            return lib;
        }

        private static bool Next(ManLibrary lib, out string layName, out int layLink, out string objName, out int objLink)
        {
            int i = lib.SearchNext < 0 ? -1 : lib.Search(lib.SearchNext);
            if (i < 0)
            {
                lib.SearchNext = -1;
                layName = "";
                layLink = 0;
                objName = "";
                objLink = 0;
                return false;
            }
            lib.SearchNext = i + 1;
            ManObject obj = lib.Objects[i];
            layName = obj.LayName;
            layLink = obj.LayLink;
            objName = obj.ObjName;
            objLink = obj.ObjLink;
            return true;
        }
    }
}
