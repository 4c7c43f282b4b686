/*
 * Collects the objects of a drawing file whose layer names pass a wildcard filter, builds a large
 * and a small thumbnail of each into two image lists, and copies a chosen object or instance into
 * the open drawing editor. afuncGetObjImage opens the file through CF, walks its objects with
 * FindFirstObject and FindNextObject, and for each kept object either loads a cached .wmf from a
 * sibling directory or exports a metafile, scaling both through CreateThumbnail. Each kept object
 * becomes a cObjPack whose ImageNo points into the image lists, and afuncExtObject later drives
 * Cad with one such cObjPack inside an MgSession. Both public methods return an empty string on
 * success and error text otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Dravarel.MGDS;
using MgFuncs = Dravarel.MgFuncs;
 
namespace LibExplorer
{
    public class LibPack
    {
        /// <summary>
        /// Appends kept objects to ObjList and one image per processed object to each list, so
        /// ImageNo = i lines up with list indexes when both lists start empty. A layer is kept when
        /// its regex match result differs from IsNotLay: with CondLay "A*", IsNotLay false keeps
        /// "A1", and IsNotLay true keeps "B1" instead.
        /// </summary>
        public static string afuncGetObjImage(
            List<cObjPack> ObjList,
            string strFName,
            ImageList imlCtl,
            ImageList imlSmallCtl,
            string CondLay,
            string CondObj,
            bool IsNotLay)
        {
            // -1 marks a file that was never opened, so the catch closes only a file that
            // OpenManFile actually returned.
            int ManFileId = -1;
            try
            {
                if (!File.Exists(strFName))
                {
                    return "選択されたファイルが見つかりません。";
                }
                
                //キャッシュ・ディレクトリを初めに確認
                bool fCache = false;
                // For a drawing "dir/plan.ext" the cache directory is "dir/plan.wmf", beside the
                // drawing.
                string sDir = Path.GetDirectoryName(strFName) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(strFName) + ".wmf";
                if (Directory.Exists(sDir) == true)
                {
                    fCache = true;
                }

                //オブジェクト一覧の取得
                //画像の大きさを設定
                Rectangle recImageSize = new Rectangle(1, 1, imlCtl.ImageSize.Width, imlCtl.ImageSize.Height);
                // The lists' handles are made first, so that each list keeps its own copy of an
                // image as it is added; the thumbnails are disposed right after they are added.
                IntPtr hLarge = imlCtl.Handle;
                IntPtr hSmall = imlSmallCtl.Handle;
                // A negative id means the file could not be read; nothing has been opened yet, so
                // it returns without closing.
                ManFileId = CF.OpenManFile(strFName);
                if (ManFileId < 0)
                {
                    return "選択されたファイルから情報が取得できません。";
                }
                FindObject findObj = FindObject.All;
                // The layer name starts as "*" and the object name carries CondObj into the
                // search; the layer filter is applied below by regex on each returned layer name.
                string funcLayName = "*";
                string funcObjName = CondObj;
                // An empty CondLay stays an empty pattern, which matches every layer name.
                string funcRegLay = WildcardToRegularExpression(CondLay);
                int funcLayLink = 0;
                int funcObjLink = 0;
                bool Result = CF.FindFirstObject(
                                                    ManFileId,
                                                    findObj,
                                                    ref funcLayName,
                                                    ref funcLayLink,
                                                    ref funcObjName,
                                                    ref funcObjLink);
                // FindNextObject overwrites all four names and links through its out parameters,
                // so each pass tests and records the next object.
                while (Result)
                {
                    bool CheckResult = Regex.IsMatch(funcLayName, funcRegLay, RegexOptions.Singleline);
                    if (CheckResult != IsNotLay)
                    {
                        ObjList.Add(new cObjPack(funcLayName, funcObjName, funcLayLink, funcObjLink));
                    }
                    //次のオブジェクトを取得
                    Result = CF.FindNextObject(
                                                ManFileId,
                                                out funcLayName,
                                                out funcLayLink,
                                                out funcObjName,
                                                out funcObjLink);
                }

                //オブジェクトの数だけイメージを取得
                if(ObjList.Count > 0)
                {
                    // The progress range runs from 1 to the number of kept objects, one Increment
                    // per object.
                    cProgressBar.Init(1, ObjList.Count);
                    for (int i = 0; i < ObjList.Count; i++)
                    {
                        // Pumping messages lets the progress bar's stop flag change mid-loop;
                        // after a stop, later objects keep their default ImageNo of -1.
                        Application.DoEvents();
                        if(cProgressBar.Stop == true)
                        {
                            break;
                        }
                        cProgressBar.Increment();
                        Boolean fLoaded = false;
                        if (fCache == true)
                        {
                            // Cached images are named by layer and object link, e.g. LayLink 3 and
                            // ObjLink 12 give "3_12.wmf" in the cache directory.
                            string sFileName = sDir + Path.DirectorySeparatorChar + ObjList[i].LayLink.ToString() + "_" + ObjList[i].ObjLink.ToString() + ".wmf";

                            if (File.Exists(sFileName) == true)
                            {
                                Image image = Image.FromFile(sFileName);

                                Image newsize = CreateThumbnail(image, imlCtl.ImageSize.Width, imlCtl.ImageSize.Height);
                                imlCtl.Images.Add(newsize);
                                newsize.Dispose();
                                
                                newsize = CreateThumbnail(image, imlSmallCtl.ImageSize.Width, imlSmallCtl.ImageSize.Height);
                                imlSmallCtl.Images.Add(newsize);
                                newsize.Dispose();

                                image.Dispose();
                                // The index matches because exactly one image was just added to
                                // each list for this object.
                                ObjList[i].ImageNo = i;
                                fLoaded = true;
                            }
                        }
                        // Runs when there is no cache directory or this object's cached file is
                        // missing.
                        if (fLoaded == false)
                        {
                            Metafile m = null;
                            Boolean isExportFailed = false;
                            try
                            {
                                // The metafile is requested at the large list's size; any
                                // exception only marks the export as failed so the loop goes on.
                                CF.GetObjectMetaFile(
                                    ManFileId,
                                    ObjList[i].LayLink,
                                    ObjList[i].ObjLink,
                                    "",
                                    recImageSize,
                                    ref m);
                            }
                            catch (Exception)
                            {
                                isExportFailed = true;
                            }

                            if (isExportFailed == false)
                            {
                                Image newsize = CreateThumbnail(m, imlCtl.ImageSize.Width, imlCtl.ImageSize.Height);
                                imlCtl.Images.Add(newsize);
                                newsize.Dispose();
                                
                                newsize = CreateThumbnail(m, imlSmallCtl.ImageSize.Width, imlSmallCtl.ImageSize.Height);
                                imlSmallCtl.Images.Add(newsize);
                                newsize.Dispose();

                                m.Dispose();

                                ObjList[i].ImageNo = i;
                            }
                            else
                            {
                                // A 1x1 placeholder keeps both lists in step with the object
                                // indexes, while ImageNo -1 tells readers there is no real
                                // picture.
                                Bitmap bitmap = new Bitmap(1,1);
                                imlCtl.Images.Add(bitmap);
                                imlSmallCtl.Images.Add(bitmap);
                                ObjList[i].ImageNo = -1;
                            }
                        }
                    }
                    cProgressBar.Clear();
                    Application.DoEvents();
                }
                // Closed here on the normal path; the catch below closes it if anything throws
                // first.
                CF.CloseManFile(ManFileId);

            }
            catch (Exception e)
            {
                if (ManFileId >= 0)
                {
                    CF.CloseManFile(ManFileId);
                }
                return "システムエラーが発生しました。\n" + e.Message;
            }

            return "";
        }



        //サイズを変更
        //Microsoft Technologyの記事を参考にしました。
        //http://www.atmarkit.co.jp/fdotnet/dotnettips/002resizeimage/resizeimage.html
        private static Image CreateThumbnail(Image image, int width, int height)
        {
            // Draws the image centred on a white bitmap of the requested size, scaled by its
            // longer side; e.g. a 200x100 image into 32x32 gives factor 200, a 32x16 drawing,
            // offset (0, 8).
            Bitmap bitmap = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(bitmap);
            g.FillRectangle(Brushes.White, 0, 0, width, height);
            //縮少用の係数
            float factor = Math.Max(image.Width, image.Height);

            float newImageWidth = image.Width * width / factor;
            float newImageHeight = image.Height * height / factor;
            float newImageX = (width - newImageWidth) / 2.0f;
            float newImageY = (height - newImageHeight) / 2.0f;
            
            g.DrawImage(image, newImageX, newImageY, newImageWidth, newImageHeight);
            g.Dispose();
            return bitmap;
        }


        //ワイルドカードを正規表現に変換します。
        private static string WildcardToRegularExpression(string strTarget)
        {
            // Turns a wildcard into an anchored regex; full-width ＊ and ？ are folded to ASCII
            // first so both forms act as wildcards.
            string result = strTarget;
            if (result.Length > 0)
            {
                result = result.Replace("＊", "*");
                result = result.Replace("？", "?");
                // Everything else is escaped first, so that "(", "[", "." or "+" in a layer name
                // match themselves.
                result = Regex.Escape(result);
                // After escaping, * and ? appear as \* and \?, so they are swapped back for any
                // run of characters and any single character.
                result = result.Replace("\\*", ".*");
                result = result.Replace("\\?", ".");
                // A literal $ becomes a one-character class, which still matches only $.
                result = result.Replace("\\$", "[$]");
                result = result.Replace("\\^", ":");
                // Anchoring makes the whole layer name match; "A*" matches "A1" but not "BA1".
                result = "^" + result + "$";
            }
            return result;
        }

        /// <summary>
        /// Copies one object (blnIsObject) or instance into the current drawing; with blnIsAny it
        /// repeats the copy until Cad reports no figure to read. ManFile must be filled in by the
        /// caller, as neither afuncGetObjImage nor the cObjPack constructor sets it.
        /// </summary>
        public static string afuncExtObject(Form CurForm, cObjPack CurObj, Boolean blnIsObject, Boolean blnIsAny)
        {
            string strResult = "";

            // MicroGDSにアクセスするための初期化処理
            try
            {
                // Returns at once on failure, before ConvStart, so there is nothing to stop or
                // shut down.
                MgFuncs.MgSession.Initialize();
            }
            catch (Exception e)
            {
                strResult = e.Message;
                return strResult;
            }

            // Every failure inside is turned into the returned message, and the finally stops Conv
            // whether the copy worked or not.
            try
            {
                //Conv.exeを起動します。
                try
                {
                    MgFuncs.MgSession.ConvStart();
                }
                catch (Exception e)
                {
                    throw new Exception("MicroGDSを初期化できません。\n" + e.Message);
                }

                //図形エディタの名前を取得
                try
                {
                    string strName = "";
                    // The name is discarded; the call only serves as the check for an open
                    // drawing, whose failure becomes a readable message.
                    Cad.GetSetWndName(out strName);
                }
                catch (Exception e)
                {
                    throw new Exception("図面が開かれていません。\n" + e.Message);
                }
                
                string strExtType = "";
                //図面エディタに図形を貼り付ける
                if (blnIsObject)
                {
                    try
                    {
                        strExtType = "オブジェクト";
                        // This first paste leaves the pasted figure selected, which is why the
                        // selection is deleted right after the branch.
                        Cad.ExtSplatObject(
                                            CurObj.ManFile,
                                            CurObj.LayLink,
                                            CurObj.ObjLink);
                    }
                    catch (Exception e)
                    {
                        throw new Exception(
                                            strExtType + "のコピーに失敗しました。" +
                                            "\n（インスタンス図形はオブジェクトのコピーができません）" +
                                            "\n" + e.Message);
                    }
                }
                else
                {
                    try
                    {
                        strExtType = "インスタンス";
                        Cad.ExtSplatInstance(
                                            CurObj.ManFile,
                                            CurObj.LayName,
                                            CurObj.LayLink,
                                            CurObj.ObjName,
                                            CurObj.ObjLink);
                    }
                    catch (Exception e)
                    {
                        throw new Exception(
                                            strExtType + "のコピーに失敗しました。" +
                                            "\n" + e.Message);
                    }
                }
                //外部クリップボード貼付により図形が選択状態になっているので削除する
                Cad.DeleteSelection();
                // The MicroGDS window is restored before the copy loop so the copies go into the
                // visible editor.
                MgFuncs.MgSession.RestoreMicroGDSWindow();

                // Without blnIsAny the loop runs once; with it, copies continue until an
                // ApiException carrying NO_FIGURE_READ breaks out.
                while(true)
                {
                    // 外部図形を図面エディタに複製する
                    try
                    {
                        if (blnIsObject)
                        {
                            Cad.ExtCopyObject(
                                                CurObj.ManFile,
                                                CurObj.LayLink,
                                                CurObj.ObjLink);
                        }
                        else
                        {
                            Cad.ExtInstanceObject(
                                                CurObj.ManFile,
                                                CurObj.LayName,
                                                CurObj.LayLink,
                                                CurObj.ObjName,
                                                CurObj.ObjLink);
                        }
                    }
                    catch (Dravarel.MGDS.ApiException e)
                    {
                        // An ApiException with another error is not rethrown, so control falls
                        // through to the selected-object count check below.
                        if (e.ErrorOccurred(
                            AppErrorType.C, AppError.NO_FIGURE_READ))
                        {
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception(
                                            strExtType + "のコピーに失敗しました。" +
                                            "\n" + e.Message);
                    }

                    // A successful copy leaves the new figure selected, so a count below 1 is
                    // treated as a failed copy.
                    int nObjNum = Cad.GetNumSelObj();

                    if (nObjNum < 1)
                    {
                        throw new Exception(strExtType + "のコピーに失敗しました。");
                    }

                    if (!blnIsAny) break;
                }
            }
            catch (Exception e)
            {
                strResult = e.Message;
            }
            finally
            {
                //Conv.exeの起動を停止し、確保したリソースを解放
                MgFuncs.MgSession.ConvStop();
            }
            
            // Runs after the finally, so the form gets focus back and the session is shut down on
            // both success and failure.
            CurForm.Activate();
            MgFuncs.MgSession.Shutdown();
            return strResult;
        }
    }

    /// <summary>
    /// One object found in a drawing file, holding what afuncExtObject needs to copy it and where
    /// its thumbnail sits.
    /// </summary>
    public class cObjPack
    {
        public int LayLink = 0;
        public int ObjLink = 0;
        public string LayName = "";
        public string ObjName = "";
        /// <summary>
        /// Index into both thumbnail lists, or -1 when the object has no real image.
        /// </summary>
        public int ImageNo = -1;
        public string ManFile = "";

        public cObjPack(
            string NewLayName,
            string NewObjName,
            int NewLayLink,
            int NewObjLink)
        {
            this.LayName = NewLayName;
            this.ObjName = NewObjName;
            this.LayLink = NewLayLink;
            this.ObjLink = NewObjLink;
        }
    }
}
