/*
 * Tests LibPack.afuncGetObjImage and LibPack.afuncExtObject against small libraries written into a
 * new temporary folder. Reads go through Read and Names, which pass the layer and object filters
 * and expect an empty string on success. Copies go through Copy, which copies Door:Double on layer
 * Doors into the drawing file named by MGDS_DRAWING. Dispose clears both environment variables and
 * deletes the folder, because the variables belong to the whole process and would otherwise carry
 * into later tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LibExplorer.Tests
{
  /// <summary>
  /// Reading a library and copying its objects, through LibPack as the main window calls it.
  /// </summary>
  public class LibPackTests : IDisposable
  {
    /// <summary>
    /// xUnit builds a new instance for every test, so the random GUID gives each test its own
    /// folder and files that cannot clash.
    /// </summary>
    string dir = Path.Combine(Path.GetTempPath(), "libpack-" + Guid.NewGuid().ToString("N"));
    string library;
    StatusStrip strip = new StatusStrip();

    public LibPackTests()
    {
      Directory.CreateDirectory(dir);
      // The assertions rely on this library listing Wall:Straight on layer 1, then Door:Single,
      // Door:Double and Door:Frame on layer 2, with no figure for Door:Frame.
      library = MainWindow.Library(dir, "lib.man");
      // The stop test presses the first ToolStripButton on this strip, so the strip is set up
      // before any read.
      cProgressBar.Create(strip);
    }

    public void Dispose()
    {
      Environment.SetEnvironmentVariable("MGDS_DRAWING", null);
      Environment.SetEnvironmentVariable("MGDS_PICKS", null);
      Directory.Delete(dir, true);
    }

    /// <summary>
    /// Layer * and object ** without Not is the unfiltered read the other tests compare against. An
    /// empty string means success; any other value is the message.
    /// </summary>
    string Read(List<cObjPack> list, string file, string lay = "*", string obj = "**", bool notLay = false)
    {
      string result = null;
      Ui.Run(() => result = LibPack.afuncGetObjImage(list, file, new ImageList(), new ImageList(), lay, obj, notLay));
      return result;
    }

    List<string> Names(string lay, string obj, bool notLay)
    {
      List<cObjPack> list = new List<cObjPack>();
      // Asserting success here fails a broken read at once, instead of letting it show up as a
      // wrong list of names.
      Assert.Equal("", Read(list, library, lay, obj, notLay));
      return list.Select(o => o.ObjName).ToList();
    }

    [Fact]
    public void ListsEveryObjectWithLinksAndMarksOneWithoutFigure()
    {
      List<cObjPack> list = new List<cObjPack>();
      Assert.Equal("", Read(list, library));
      Assert.Equal(new[] { "Wall:Straight", "Door:Single", "Door:Double", "Door:Frame" }, list.Select(o => o.ObjName));
      // LayLink numbers layers and ObjLink numbers objects in file order. ImageNo counts up for
      // each object with a figure and is -1 for Door:Frame, which has none.
      Assert.Equal(new[] { 1, 2, 2, 2 }, list.Select(o => o.LayLink));
      Assert.Equal(new[] { 1, 2, 3, 4 }, list.Select(o => o.ObjLink));
      Assert.Equal(new[] { 0, 1, 2, -1 }, list.Select(o => o.ImageNo));
    }

    [Fact]
    public void LayerFilterMatchesWildcardsAndNotExcludes()
    {
      // D*r? matches Doors as D, oo for the star, r, then s for the question mark. Walls fails at
      // its first letter, so Not leaves only Wall:Straight.
      Assert.Equal(new[] { "Door:Single", "Door:Double", "Door:Frame" }, Names("D*r?", "**", false));
      Assert.Equal(new[] { "Wall:Straight" }, Names("D*r?", "**", true));
      // Brackets in a layer name match themselves.
      File.WriteAllText(library, "Wall(1)\tWall:A\t0,0 1,1\nWall1\tWall:B\t0,0 1,1\n");
      // If the parentheses were read as a regular expression group, Wall(1) would also match Wall1
      // and list Wall:B.
      Assert.Equal(new[] { "Wall:A" }, Names("Wall(1)", "**", false));
    }

    [Fact]
    public void ObjectFilterMatchesPartsAndNotExcludes()
    {
      Assert.Equal(new[] { "Door:Single", "Door:Double", "Door:Frame" }, Names("*", "Door:**", false));
      Assert.Equal(new[] { "Door:Single" }, Names("*", "*:Si?gle", false));
      // In the object filter, Not is written as a prefix of the text, while the flag stays false.
      Assert.Equal(new[] { "Wall:Straight" }, Names("*", "Not Door:**", false));
    }

    [Fact]
    public void MissingFileAndFileThatIsNoLibrarySaySo()
    {
      Assert.Equal("選択されたファイルが見つかりません。", Read(new List<cObjPack>(), Path.Combine(dir, "none.man")));
      string text = Path.Combine(dir, "text.man");
      File.WriteAllText(text, "just some text\n");
      Assert.Equal("選択されたファイルから情報が取得できません。", Read(new List<cObjPack>(), text));
    }

    [Fact]
    public void CachedPictureStandsInForTheLibrarysFigure()
    {
      string cache = Path.Combine(dir, "lib.wmf");
      Directory.CreateDirectory(cache);
      using (Bitmap picture = new Bitmap(10, 10))
      {
        // The picture is looked up under the library's name with .wmf, as layer link_object link.
        // 2_4 is Door:Frame, so its ImageNo goes from -1 to 3 even though the file holds PNG data.
        picture.Save(Path.Combine(cache, "2_4.wmf"), System.Drawing.Imaging.ImageFormat.Png);
      }
      List<cObjPack> list = new List<cObjPack>();
      Assert.Equal("", Read(list, library));
      Assert.Equal(3, list[3].ImageNo);
    }

    [Fact]
    public void StopLeavesRemainingObjectsOut()
    {
      string large = Path.Combine(dir, "large.man");
      File.WriteAllLines(large, Enumerable.Range(1, 3000).Select(i => "L\tPart:" + i + "\t0,0 " + i + ",1"));
      List<cObjPack> list = new List<cObjPack>();
      string result = null;
      Ui.Run(() =>
      {
        Timer timer = new Timer();
        timer.Interval = 50;
        // The timer stops itself before clicking, so the stop button is pressed only once.
        timer.Tick += (sender, e) => { timer.Stop(); strip.Items.OfType<ToolStripButton>().First().PerformClick(); };
        timer.Start();
        result = LibPack.afuncGetObjImage(list, large, new ImageList(), new ImageList(), "*", "**", false);
      });
      Assert.Equal("", result);
      Assert.True(cProgressBar.Stop);
      // A stop is not an error here: all 3000 objects are still listed, and the last has no image.
      Assert.Equal(3000, list.Count);
      Assert.Equal(-1, list[2999].ImageNo);
    }

    string Copy(bool asObject, bool continuous)
    {
      // Layer link 2 and object link 3 match Door:Double's place in the listed library.
      cObjPack pack = new cObjPack("Doors", "Door:Double", 2, 3);
      pack.ManFile = library;
      string result = null;
      Ui.Run(() =>
      {
        using (Form form = new Form())
        {
          result = LibPack.afuncExtObject(form, pack, asObject, continuous);
        }
      });
      return result;
    }

    /// <summary>
    /// The stand-in drawing open in MicroGDS, where the user makes three placements.
    /// </summary>
    string Drawing(string text)
    {
      // Each drawing line has tab-separated fields: object or instance, layer, object name and
      // library path. Three picks is why the continuous copy below adds exactly three lines.
      string drawing = Path.Combine(dir, "drawing.txt");
      File.WriteAllText(drawing, text);
      Environment.SetEnvironmentVariable("MGDS_DRAWING", drawing);
      Environment.SetEnvironmentVariable("MGDS_PICKS", "3");
      return drawing;
    }

    [Fact]
    public void SingleObjectCopyAddsOneObject()
    {
      string drawing = Drawing("object\tWalls\tWall:Straight\told.man\n");
      Assert.Equal("", Copy(true, false));
      // The existing line stays first, and the copy is appended with the full library path.
      Assert.Equal(new[] { "object\tWalls\tWall:Straight\told.man", "object\tDoors\tDoor:Double\t" + library }, File.ReadAllLines(drawing));
    }

    [Fact]
    public void ContinuousInstanceCopyPlacesUntilEscape()
    {
      string drawing = Drawing("");
      Assert.Equal("", Copy(false, true));
      Assert.Equal(Enumerable.Repeat("instance\tDoors\tDoor:Double\t" + library, 3), File.ReadAllLines(drawing));
    }

    [Fact]
    public void CopyWithoutDrawingOrMicroGDSSaysWhy()
    {
      // A drawing path that was never created gives the no-drawing message, and no variable at all
      // gives the not-running message. StartsWith allows for text after either message.
      Environment.SetEnvironmentVariable("MGDS_DRAWING", Path.Combine(dir, "closed.txt"));
      Assert.StartsWith("図面が開かれていません。", Copy(true, false));
      Environment.SetEnvironmentVariable("MGDS_DRAWING", null);
      Assert.StartsWith("MicroGDSが起動していません。", Copy(true, false));
    }
  }
}
