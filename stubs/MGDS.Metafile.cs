// A plain stand-in for MicroGDS's .NET API (Dravarel.MGDS) for running under Mono.
// This file: the thumbnail metafile of an object's figure, for CF.GetObjectMetaFile.
// libgdiplus (Mono) records nothing that is drawn into a Metafile through Graphics, and does not
// play EMR_POLYLINE back, so the enhanced metafile's records are written here directly: a white
// background polygon, then the polyline in pixels as MoveTo/LineTo.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Dravarel.MGDS
{
    internal static class FigureMetafile
    {
        // Enhanced metafile record types and stock objects.
        private const int EmrHeader = 1;
        private const int EmrPolygon = 3;
        private const int EmrEof = 14;
        private const int EmrMoveToEx = 27;
        private const int EmrSelectObject = 37;
        private const int EmrLineTo = 54;
        private const int WhiteBrush = unchecked((int)0x80000000);
        private const int BlackPen = unchecked((int)0x80000007);
        private const int NullPen = unchecked((int)0x80000008);

        // A metafile of w x h pixels with the polyline drawn in black on white, scaled to fit with
        // a small margin.
        public static Metafile Make(PointF[] figure, int w, int h)
        {
            Point[] pts = Fit(figure, w, h);
            List<int[]> records = new List<int[]>();
            records.Add(new int[] { EmrSelectObject, WhiteBrush });
            records.Add(new int[] { EmrSelectObject, NullPen });
            records.Add(new int[] { EmrPolygon, 0, 0, w, h, 4, 0, 0, w, 0, w, h, 0, h });
            records.Add(new int[] { EmrSelectObject, BlackPen });
            records.Add(new int[] { EmrMoveToEx, pts[0].X, pts[0].Y });
            for (int i = 1; i < pts.Length; i++)
            {
                records.Add(new int[] { EmrLineTo, pts[i].X, pts[i].Y });
            }
            if (pts.Length == 1)
            {
                records.Add(new int[] { EmrLineTo, pts[0].X + 1, pts[0].Y });
            }
            records.Add(new int[] { EmrEof, 0, 16, 20 });

            // The header: bounds in pixels and frame in 0.01 mm (both inclusive), the signature
            // " EMF", the version, the size in bytes, the record count, one handle, and a 96 dpi
            // reference device (3780 pixels to 1000 mm).
            int size = 88;
            foreach (int[] record in records)
            {
                size += 4 + 4 * record.Length;
            }
            records.Insert(0, new int[] { EmrHeader, 0, 0, w - 1, h - 1, 0, 0, (w - 1) * 2540 / 96, (h - 1) * 2540 / 96,
                0x464D4520, 0x10000, size, records.Count + 1, 1, 0, 0, 0, 3780, 3780, 1000, 1000 });

            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            foreach (int[] record in records)
            {
                writer.Write(record[0]);
                writer.Write(4 + 4 * record.Length);
                for (int i = 1; i < record.Length; i++)
                {
                    writer.Write(record[i]);
                }
            }
            writer.Flush();
            stream.Position = 0;
            return new Metafile(stream);
        }

        // The figure scaled to fit w x h with a margin, centred, with y turned to point down.
        private static Point[] Fit(PointF[] figure, int w, int h)
        {
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (PointF pt in figure)
            {
                minX = Math.Min(minX, pt.X);
                minY = Math.Min(minY, pt.Y);
                maxX = Math.Max(maxX, pt.X);
                maxY = Math.Max(maxY, pt.Y);
            }
            float margin = Math.Max(2f, Math.Min(w, h) / 16f);
            float spanX = maxX - minX;
            float spanY = maxY - minY;
            float scaleX = spanX > 0 ? Math.Max(w - 2 * margin, 1f) / spanX : float.MaxValue;
            float scaleY = spanY > 0 ? Math.Max(h - 2 * margin, 1f) / spanY : float.MaxValue;
            float scale = Math.Min(scaleX, scaleY) == float.MaxValue ? 1f : Math.Min(scaleX, scaleY);
            float midX = (minX + maxX) / 2;
            float midY = (minY + maxY) / 2;
            Point[] result = new Point[figure.Length];
            for (int i = 0; i < figure.Length; i++)
            {
                result[i] = Point.Round(new PointF(w / 2f + (figure[i].X - midX) * scale, h / 2f - (figure[i].Y - midY) * scale));
            }
            return result;
        }
    }
}
