// A plain stand-in for MicroGDS's .NET API (Dravarel.MGDS) for running under Mono.
// This file: the drawing side (Conv, Cad). The environment variable MGDS_DRAWING names a text file
// that stands for the drawing open in MicroGDS: unset or empty, MicroGDS is not running; set but
// the file is missing, MicroGDS runs with no drawing open. The file holds one line a figure:
//   kind ("object" or "instance") TAB layer name TAB object name TAB library path
// MGDS_PICKS (default 1) is how many placements the user makes in one conversation; after them
// the user presses Escape.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Dravarel.MGDS
{
    internal static class Session
    {
        public static bool Connected;
        public static bool Talking;
        public static int PicksLeft;
        // The selected figures: their line indices in the drawing file and the lines' text.
        public static readonly List<KeyValuePair<int, string>> Selection = new List<KeyValuePair<int, string>>();

        public static void CheckRunning()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MGDS_DRAWING")))
            {
                throw new ApiException("MicroGDS is not running (MGDS_DRAWING is not set).");
            }
        }

        public static void CheckTalking()
        {
            CheckRunning();
            if (!Talking)
            {
                throw new ApiException("No conversation with MicroGDS: Conv.Start was not called.");
            }
        }

        // The drawing file, in a conversation with a drawing open.
        public static string DrawingFile()
        {
            CheckTalking();
            string path = Environment.GetEnvironmentVariable("MGDS_DRAWING");
            if (!File.Exists(path))
            {
                throw new ApiException("No drawing is open in MicroGDS.");
            }
            return path;
        }

        public static int ReadPicks()
        {
            int picks;
            string text = Environment.GetEnvironmentVariable("MGDS_PICKS");
            if (string.IsNullOrEmpty(text) || !int.TryParse(text, out picks) || picks < 0)
            {
                return 1;
            }
            return picks;
        }

        public static ManObject ReadObject(string manFile, int layLink, int objLink)
        {
            ManLibrary lib = ManLibrary.Load(manFile);
            if (lib == null)
            {
                throw new ApiException("Not a library: " + manFile);
            }
            ManObject obj = lib.Find(layLink, objLink);
            if (obj == null)
            {
                throw new ApiException("No object with layer link " + layLink + " and object link " + objLink + " in " + manFile);
            }
            return obj;
        }

        // Adds the figure to the drawing file and makes it the selection.
        public static void Place(string path, string kind, ManObject obj, string manFile)
        {
            List<string> lines = new List<string>(File.ReadAllLines(path, Encoding.UTF8));
            string line = kind + "\t" + obj.LayName + "\t" + obj.ObjName + "\t" + manFile;
            lines.Add(line);
            File.WriteAllLines(path, lines, new UTF8Encoding(false));
            Selection.Clear();
            Selection.Add(new KeyValuePair<int, string>(lines.Count - 1, line));
        }
    }

    public static class Conv
    {
        public static void Connect()
        {
            Session.CheckRunning();
            Session.Connected = true;
        }

        public static void Disconnect()
        {
            Stop();
            Session.Connected = false;
        }

        public static void Start()
        {
            Session.CheckRunning();
            if (!Session.Connected)
            {
                throw new ApiException("Not connected to MicroGDS: Conv.Connect was not called.");
            }
            Session.Talking = true;
            Session.PicksLeft = Session.ReadPicks();
            Session.Selection.Clear();
        }

        public static void Stop()
        {
            Session.Talking = false;
            Session.PicksLeft = 0;
            Session.Selection.Clear();
        }

        // The stand-in has no window to restore.
        public static void RestoreWindow()
        {
            Session.CheckRunning();
        }
    }

    public static class Cad
    {
        public static void GetSetWndName(out string name)
        {
            name = Path.GetFileName(Session.DrawingFile());
        }

        public static void ExtSplatObject(string manFile, int layLink, int objLink)
        {
            Add("object", manFile, layLink, objLink, false);
        }

        // The stand-in reads the object by its links; layName and objName are not used.
        public static void ExtSplatInstance(string manFile, string layName, int layLink, string objName, int objLink)
        {
            Add("instance", manFile, layLink, objLink, false);
        }

        public static void ExtCopyObject(string manFile, int layLink, int objLink)
        {
            Add("object", manFile, layLink, objLink, true);
        }

        // The stand-in reads the object by its links; layName and objName are not used.
        public static void ExtInstanceObject(string manFile, string layName, int layLink, string objName, int objLink)
        {
            Add("instance", manFile, layLink, objLink, true);
        }

        public static void DeleteSelection()
        {
            Session.CheckTalking();
            if (Session.Selection.Count == 0)
            {
                return;
            }
            string path = Session.DrawingFile();
            List<string> lines = new List<string>(File.ReadAllLines(path, Encoding.UTF8));
            Session.Selection.Sort((a, b) => b.Key.CompareTo(a.Key));
            foreach (KeyValuePair<int, string> sel in Session.Selection)
            {
                if (sel.Key < lines.Count && lines[sel.Key] == sel.Value)
                {
                    lines.RemoveAt(sel.Key);
                }
            }
            File.WriteAllLines(path, lines, new UTF8Encoding(false));
            Session.Selection.Clear();
        }

        public static int GetNumSelObj()
        {
            Session.CheckTalking();
            return Session.Selection.Count;
        }

        // Pastes (pick false) or places at the user's next pick (pick true) the library's object.
        private static void Add(string kind, string manFile, int layLink, int objLink, bool pick)
        {
            string path = Session.DrawingFile();
            ManObject obj = Session.ReadObject(manFile, layLink, objLink);
            if (pick)
            {
                if (Session.PicksLeft <= 0)
                {
                    throw new ApiException(AppErrorType.C, AppError.NO_FIGURE_READ, "No figure read: the user pressed Escape.");
                }
                Session.PicksLeft--;
            }
            Session.Place(path, kind, obj, manFile);
        }
    }
}
