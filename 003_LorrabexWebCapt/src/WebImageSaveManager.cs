/*
 * Runs a background thread that polls a web-page capture object about every 100 ms. It copies each
 * new capture into a trimmed buffer that also serves as the preview image. While saving is started
 * and the interval has passed, it encodes that buffer into a memory stream and either writes it to
 * a file (optionally with an MD5 text file) or hands it to an external connection pool. mPrepare
 * stores the settings, creates and prepares the capture object and starts the thread; the
 * capture-related public methods do nothing until it has succeeded. The thread and UI-side callers
 * share the bitmaps, preview flag and settings under mrImageAndParamLock, while an optional
 * caller-supplied lock serializes the actual write or send. Dispose stops the thread by flag and
 * join before releasing the bitmaps and the capture object.
 */
using ExtMediaServerLib;
using Microsoft.Web.WebView2.WinForms;
using Lorrabex.RtImageFile;
using Lorrabex.Tools;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Lorrabex.WebCapt
{

    /// <summary>
    /// WEBキャプチャクラスの画像ファイル出力管理クラス
    /// </summary>
    public class WebImageSaveManager : IDisposable
    {
        /// <summary>
        /// デバッグモードを有効にするか
        /// </summary>
        private const bool bDEBUG_SHOW_IF_SAVED = true;

        // 画像保存機能設定
        /// <summary>
        /// 画像保存モード
        /// </summary>
        private SaveMode smMode;
        /// <summary>
        /// 画像保存ファイルパス
        /// </summary>
        private string strSavingImageFilePath;
        /// <summary>
        /// 画像保存間隔(ms)
        /// </summary>
        private int iImageSaveInterval;
        /// <summary>
        /// MD5ハッシュファイルを作成するか
        /// </summary>
        private bool bCreateMD5HashFile;
        /// <summary>
        /// 画像にタイムスタンプを書き込むか
        /// </summary>
        private bool bWriteTimestamp;
        /// <summary>
        /// トリミングパラメータ
        /// </summary>
        private WebImageTrimmingParams tpTrimmingParams;
        /// <summary>
        /// ログインターフェイス
        /// </summary>
        private ILogingTool? Log;
        /// <summary>
        /// 保存ファイル前の排他ロックのためのメモリー資源管理インスタンスへのハンドル
        /// </summary>
        private MemoryResourceManager? mrImageSaveLockHdr;

        // 画像制御
        /// <summary>
        /// WEBキャプチャインスタンス
        /// </summary>
        private WebHtmlCapture2? Capture;
        /// <summary>
        /// 定期画像ファイル出力中フラグ
        /// </summary>
        private bool bImageSaveStart;
        /// <summary>
        /// 前回定期画像ファイル出力開始日時
        /// </summary>
        private DateTime dtLastImageSaveStart;
        /// <summary>
        /// 定期画像ファイル出力開始後の出力回数
        /// </summary>
        private int iSaveCountFromLastSaveStart;

        // プレビュー用
        /// <summary>
        /// 新しいプレビュー画像が準備されたか
        /// </summary> 
        private bool bNewPreviewImagePrepared;
        /// <summary>
        /// 保存に使用する画像
        /// </summary>
        private Bitmap? bmpSavingImage;
        /// <summary>
        /// プレビュー画像へのハンドル
        /// </summary>
        private Bitmap? bmpPreviewImageHdr;

        // 外部画像送信用
        /// <summary>
        /// 外部画像送信用タイムスタンプ作成インスタンス
        /// </summary>
        private ExtFileDataTimestampCreator extTimestampCreator;
        /// <summary>
        /// 外部画像送信用コネクションインスタンスプールへのハンドル
        /// </summary>
        private FileDataSendConnectionPool? extConnectionPoolHdr;

        /// <summary>
        /// スレッド間排他メモリー資源管理インスタンス
        /// </summary>
        private MemoryResourceManager mrImageAndParamLock;
        /// <summary>
        /// 画像保存スレッド
        /// </summary>
        private Thread? threadSavingThread;
        /// <summary>
        /// スレッド終了要求フラグ
        /// </summary>
        private bool bForceFinishFlag;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WebImageSaveManager()
        {
            // These are defaults only: file mode, a 10000 ms interval, no MD5 file and no
            // timestamp. mPrepare replaces them and also creates Capture, so Capture stays null
            // until then and the methods that test it bail out early.
            Log = null;
            mrImageSaveLockHdr = null;
            smMode = SaveMode.ToFile;
            strSavingImageFilePath = "";
            iImageSaveInterval = 10000;
            bCreateMD5HashFile = false;
            bWriteTimestamp = false;
            tpTrimmingParams = new WebImageTrimmingParams();

            Capture = null;
            bImageSaveStart = false;
            // Only read while bImageSaveStart is true, and mStartSave sets both together, so this
            // initial value never decides whether a frame is saved.
            dtLastImageSaveStart = DateTime.Now;
            iSaveCountFromLastSaveStart = 0;
            bNewPreviewImagePrepared = false;
            bmpSavingImage = null;
            bmpPreviewImageHdr = null;
            extTimestampCreator = new ExtFileDataTimestampCreator();
            extConnectionPoolHdr = null;

            // Built with 1 and used through mGetPermission/mReturnPermission or
            // MemoryResourceAutoLock as the mutual-exclusion lock for everything the saving thread
            // and the public methods share: both bitmap fields, the new-preview flag, the save
            // settings and the start bookkeeping.
            mrImageAndParamLock = new MemoryResourceManager(1);
            threadSavingThread = null;
            bForceFinishFlag = false;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~WebImageSaveManager()
        {
            // Dispose(false) does nothing, because every release step sits inside the bDisposing
            // branch; managed fields are not touched from the finalizer.
            Dispose(false);
        }

        /// <summary>
        /// リソースを破棄する
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because Dispose(true) has already stopped the thread and
            // released the bitmaps.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// リソースの破棄
        /// </summary>
        /// <param name="bDisposing"></param>
        protected void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                if (threadSavingThread != null)
                {
                    // The saving loop tests this flag at the end of each pass, so Join returns
                    // after at most one more pass and sleep. The thread must be stopped before the
                    // bitmaps are released below, because it reads and replaces them on every
                    // pass.
                    bForceFinishFlag = true;
                    threadSavingThread.Join();
                    threadSavingThread = null;
                    // The flag is cleared and the thread reference nulled, so a second Dispose
                    // call skips this block instead of joining a finished thread.
                    bForceFinishFlag = false;
                }

                // The lock keeps a concurrent mDrawPreviewImage from drawing a bitmap while it is
                // being disposed. The preview handle only aliases bmpSavingImage, so it is just
                // cleared, and disposing bmpSavingImage releases the single underlying bitmap.
                mrImageAndParamLock.mGetPermission();
                bmpPreviewImageHdr = null;
                if (bmpSavingImage != null)
                {
                    bmpSavingImage.Dispose();
                    bmpSavingImage = null;
                }
                mrImageAndParamLock.mReturnPermission();


                // The capture object is disposed only after the thread has stopped, since the loop
                // calls into it on every pass.
                if (Capture != null)
                {
                    Capture.Dispose();
                }

                // The pool and the log come from the caller through mPrepare, so they are only
                // dropped here, not disposed.
                extConnectionPoolHdr = null;
                Log = null;
            }
        }

        /// <summary>
        /// ログを追加する
        /// </summary>
        /// <param name="lsSpace">ログ空間</param>
        /// <param name="strText">ログテキスト</param>
        /// <returns></returns>
        private int _mAddLog(LogingSpace lsSpace, string strText)
        {
            // ログ追加
            if (Log != null)
            {
                // Before mPrepare, or after Dispose has cleared Log, the text is silently
                // discarded; the return value is always 0.
                Log.mOutputLog(lsSpace, strText);
            }

            return 0;
        }

        /// <summary>
        /// プレビュー用画像の更新を行う
        /// </summary>
        /// <returns>0:キャプチャ実行中 1:キャプチャ一時停止中</returns>
        private int _mWebOperationModePreviewImageUpdate()
        {
            // Called once per loop pass without the lock, because it only queries Capture. When
            // the capture reports Paused, the preview handle is cleared once and the flag raised
            // so the UI redraws its placeholder. Later paused passes find the handle already null
            // and change nothing. bmpSavingImage itself is kept, so the buffer can be reused when
            // capturing resumes. Returning 1 tells the loop to skip image creation for this pass.
            if (Capture.mGetExecuteResult() == WebHtmlCaptureExecuteResult.Paused)
            {
                // スレッド間排他開始
                using (new MemoryResourceAutoLock(mrImageAndParamLock))
                {
                    // 【WEB表示モード】プレビュー画像が残っていれば
                    if (bmpPreviewImageHdr != null)
                    {
                        // 画像を無効化し、プレビュー中断遷移を外部に知らせる
                        bmpPreviewImageHdr = null;
                        bNewPreviewImagePrepared = true;
                    }
                }

                return 1;
            }

            return 0;
        }

        /// <summary>
        /// 画像の複写(コピー)する
        /// </summary>
        /// <param name="bmpSrc">複写元</param>
        /// <param name="tpTrimParams">複写トリミング情報</param>
        /// <param name="bmpDest">複写先</param>
        /// <returns></returns>
        private static int _mCreateAndCopyImage(Bitmap? bmpSrc, WebImageTrimmingParams tpTrimParams, ref Bitmap? bmpDest)
        {
            // With no source, the destination is disposed and set to null through the ref
            // parameter, and 0 is returned, so the caller's buffer field ends up null.
            if (bmpSrc == null)
            {
                if (bmpDest != null)
                {
                    bmpDest.Dispose();
                    bmpDest = null;
                }
                return 0;
            }


            // The trimming parameters turn the source size into the rectangle to copy; the
            // destination bitmap always takes exactly that rectangle's size.
            Rectangle rectTrimRect = tpTrimParams.mGetImageRectSize(bmpSrc.Size);

            // The destination is reused from frame to frame and rebuilt only when the trim size
            // changes. For example, if consecutive frames give an 800x600 trim rectangle, the same
            // 800x600 bitmap is redrawn each time; if the next frame gives 640x480, the old bitmap
            // is disposed and a new one is allocated.
            if (bmpDest == null)
            {
                try
                {
                    bmpDest = new Bitmap(rectTrimRect.Width, rectTrimRect.Height);
                }
                catch (Exception ex)
                {
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mCreateImageStream " + "bmpSrc is not copied. -> " + ex.Message);
                    return 1;
                }
            }
            else if (rectTrimRect.Size != bmpDest.Size)
            {
                // The old buffer is released before the new allocation, so if the allocation
                // throws, the caller's field is left null and 1 is returned.
                bmpDest.Dispose();
                bmpDest = null;
                try
                {
                    bmpDest = new Bitmap(rectTrimRect.Width, rectTrimRect.Height);
                }
                catch (Exception ex)
                {
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mCreateImageStream " + "bmpSrc is not copied. -> " + ex.Message);
                    return 1;
                }
            }

            Graphics? graDest = null;
            try
            {
                // Source and destination rectangles have the same size by construction, so
                // DrawImage copies the trimmed region pixel for pixel into the whole destination.
                Rectangle rectDest = new Rectangle(new Point(0, 0), bmpDest.Size);
                graDest = Graphics.FromImage(bmpDest);
                graDest.DrawImage(bmpSrc, rectDest, rectTrimRect, GraphicsUnit.Pixel);
            }
            catch (Exception ex)
            {
                Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mCreateImageStream " + "gra error. -> " + ex.Message);
                return 1;
            }
            finally
            {
                if (graDest != null)
                {
                    // The Graphics object is released on both paths. After a drawing error the
                    // destination keeps its previous content and 1 is returned.
                    graDest.Dispose();
                    graDest = null;
                }
            }

            return 0;
        }

        /// <summary>
        /// 画像ストリームを作成する
        /// </summary>
        /// <param name="strImageFilePath">保存ファイルパス</param>
        /// <param name="bmpSource">保存元画像</param>
        /// <param name="dtTimestamp">タイムスタンプに書き込む時刻</param>
        /// <param name="bWriteTimestamp">画像にタイムスタンプを書き込むか</param>
        /// <returns>画像のストリーム</returns>
        private static MemoryStream? _mCreateImageStream(string strImageFilePath, Bitmap bmpSource, DateTime dtTimestamp, bool bWriteTimestamp)
        {
            // 削除系
            if (bmpSource == null)
            {
                // The caller treats a null return as "stream could not be prepared" and logs a
                // failed save.
                Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mCreateImageStream " + "bmpSource is null.");
                return null;
            }

            // When a timestamp is wanted, it is drawn on a fresh copy, so the shared buffer that
            // the preview displays never carries the stamp; without a timestamp, bmpEdited stays
            // null and the source is encoded directly.
            Bitmap? bmpEdited = null;
            if (bWriteTimestamp)
            {
                // タイムスタンプの画像描画
                Graphics? graMaster = null;
                Font? txtDrawFont = null;
                StringFormat? sfmtMaster = null;
                Brush? bshEmptyRect = null;
                try
                {
                    bmpEdited = new Bitmap(bmpSource);

                    // The text is built from fixed-width fields: a four-digit year, two-digit
                    // month, day, hour, minute and second, with the hour in 24-hour form as
                    // DateTime.Hour gives it.
                    string strWriteTimestamp = "Last capture : "
                        + dtTimestamp.Year.ToString("D4") + "-"
                        + dtTimestamp.Month.ToString("D2") + "-"
                        + dtTimestamp.Day.ToString("D2") + " "
                        + dtTimestamp.Hour.ToString("D2") + ":"
                        + dtTimestamp.Minute.ToString("D2") + ":"
                        + dtTimestamp.Second.ToString("D2");

                    // The size is given in pixels, so the text is 20 px tall regardless of the
                    // display DPI or the image resolution.
                    txtDrawFont = new Font(SystemFonts.DefaultFont.Name, 20, FontStyle.Regular, GraphicsUnit.Pixel);

                    sfmtMaster = new StringFormat(StringFormat.GenericDefault);
                    // Far alignment on both axes places the text at the bottom-right corner of a
                    // layout rectangle that covers the whole image.
                    sfmtMaster.Alignment = StringAlignment.Far;
                    sfmtMaster.LineAlignment = StringAlignment.Far;

                    graMaster = Graphics.FromImage(bmpEdited);

                    // The text is measured with the same format and bounds used for drawing, so
                    // the backing box exactly fits it. For an 800x600 image with a measured size
                    // of 300x23, the box spans from (500,577) to the bottom-right corner.
                    SizeF szWriteTimestamp = graMaster.MeasureString(strWriteTimestamp, txtDrawFont,
                        new SizeF(bmpEdited.Width, bmpEdited.Height), sfmtMaster);

                    // Alpha 192 out of 255 makes the light gray backing about 75 percent opaque,
                    // so the black text stays readable over any page content.
                    bshEmptyRect = new SolidBrush(Color.FromArgb(192, 244, 244, 244));
                    graMaster.FillRectangle(bshEmptyRect, bmpEdited.Width - szWriteTimestamp.Width, bmpEdited.Height - szWriteTimestamp.Height, szWriteTimestamp.Width, szWriteTimestamp.Height);
                    graMaster.DrawString(strWriteTimestamp, txtDrawFont, Brushes.Black, new RectangleF(0.0f, 0.0f, bmpEdited.Width, bmpEdited.Height), sfmtMaster);
                }
                catch (Exception)
                {
                    // A drawing failure is only logged. If the copy already exists, it is encoded
                    // with whatever was drawn; if the copy itself failed, bmpEdited is null and
                    // the unstamped source is encoded instead.
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mCreateImageStream " + "bmpEdited is not draw.");
                }
                finally
                {
                    if (bshEmptyRect != null)
                    {
                        bshEmptyRect.Dispose();
                        bshEmptyRect = null;
                    }
                    if (sfmtMaster != null)
                    {
                        sfmtMaster.Dispose();
                        sfmtMaster = null;
                    }
                    if (txtDrawFont != null)
                    {
                        txtDrawFont.Dispose();
                        txtDrawFont = null;
                    }
                    if (graMaster != null)
                    {
                        graMaster.Dispose();
                        graMaster = null;
                    }
                }
            }

            bool bError = false;
            MemoryStream? ms = null;
            // The extension is reduced to lowercase text without the dot, so a path ending in
            // "Shot.PNG" gives "png" and a path with no extension gives an empty string.
            string strExtension = Path.GetExtension(strImageFilePath).Replace(".", "").ToLowerInvariant();
            // The "nadri" extension is encoded by NADRealtimeFileTools_Image; every other
            // extension goes through a GDI+ encoder.
            if (strExtension == "nadri")
            {
                // ファイルへの書き込みストリームを取得する
                try
                {
                    if (bmpEdited != null)
                    {
                        ms = NADRealtimeFileTools_Image.GetMemoryStreamInnerPngPriority(bmpEdited, false);
                    }
                    else
                    {
                        ms = NADRealtimeFileTools_Image.GetMemoryStreamInnerPngPriority(bmpSource, false);
                    }
                    // The stream is rewound so that the file writer, the hash and the sender all
                    // start reading at byte 0.
                    ms.Seek(0, SeekOrigin.Begin);
                }
                catch (Exception ex)
                {
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mCreateImageStream " + "Image The image file is not written. -> " + ex.Message);
                    bError = true;
                }
            }
            else
            {
                //画像の種類
                ImageFormat imgft = ImageFormat.Jpeg;
                // Extensions not listed here, including an empty one or "gif", fall through to
                // JPEG, while the output file keeps the name it was given.
                switch (strExtension)
                {
                    case "bmp":
                        imgft = ImageFormat.Bmp;
                        break;
                    case "png":
                        imgft = ImageFormat.Png;
                        break;
                    case "jpg":
                    case "jpeg":
                    case "jpe":
                        imgft = ImageFormat.Jpeg;
                        break;
                    case "tif":
                    case "tiff":
                        imgft = ImageFormat.Tiff;
                        break;
                    default:
                        break;
                }

                // ファイルへの書き込みストリームを取得する
                try
                {
                    ms = new MemoryStream();
                    if (bmpEdited != null)
                    {
                        bmpEdited.Save(ms, imgft);
                    }
                    else
                    {
                        bmpSource.Save(ms, imgft);
                    }
                    ms.Seek(0, SeekOrigin.Begin);
                }
                catch (Exception ex)
                {
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mCreateImageStream " + "Image The image file is not written. -> " + ex.Message);
                    bError = true;
                }
            }

            // The encoded bytes are already in the stream at this point, so the temporary stamped
            // copy is released on every path, success or error.
            if (bmpEdited != null)
            {
                bmpEdited.Dispose();
                bmpEdited = null;
            }

            // 戻す
            if (bError)
            {
                // On error, a partially filled stream is closed and null is returned, so the
                // caller never receives incomplete data.
                if (ms != null)
                {
                    ms.Close();
                    ms.Dispose();
                    ms = null;
                }
                return null;
            }

            return ms;
        }

        /// <summary>
        /// 画像ファイルを保存する
        /// </summary>
        /// <param name="strImageFilePath">保存ファイルパス</param>
        /// <param name="msImageSource">保存ファイルストリーム</param>
        /// <param name="bCreateMD5File">MD5ハッシュファイルを作成するか</param>
        /// <returns>0:成功 other:失敗</returns>
        private static int _mSaveImageToFile(string strImageFilePath, MemoryStream msImageSource, bool bCreateMD5File, ref string strOutErrorText)
        {
            // 削除系
            if (msImageSource == null)
            {
                // The ref text is what the caller puts into its failure log line, next to the
                // path.
                strOutErrorText = "msImageSource null";
                Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mSaveImageToFile " + "msImageSource is null.");
                return 1;
            }

            //ファイルへの書き込みストリームを取得する
            FileStream fs = null;
            bool bError = false;
            // ファイルへの書き込み処理
            int iLength = 0;
            byte[]? buff = null;
            try
            {
                // The copy buffer is one fifth of the stream length, clamped to between 1 and 8192
                // bytes. A 20000-byte image gives 4000, a 100000-byte image gives 8192, and a
                // 3-byte stream gives 0, which is raised to 1. Reading starts at the stream's
                // current position, so the caller must pass a rewound stream.
                int iBufferSize = (int)msImageSource.Length / 5;
                if (iBufferSize < 1)
                {
                    iBufferSize = 1;
                }
                if (iBufferSize > 8192)
                {
                    iBufferSize = 8192;
                }
                buff = new byte[iBufferSize];
                // FileMode.Create truncates any existing file, so each save replaces the previous
                // image at the same path. FileShare.None keeps other openers out until the file is
                // closed below.
                fs = new FileStream(strImageFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                while (true)
                {
                    int iNowRead = 0;
                    iNowRead = msImageSource.Read(buff, 0, iBufferSize);
                    if (iNowRead == 0)
                    {
                        // After FileMode.Create the file starts empty, so setting the length to
                        // the byte count written leaves it holding exactly the stream's bytes.
                        fs.SetLength(iLength);
                        break;
                    }
                    else
                    {
                        fs.Write(buff, 0, iNowRead);
                        iLength += iNowRead;
                    }
                }
            }
            catch (Exception ex)
            {
                strOutErrorText = ex.Message;

                Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mSaveImageToFile " + "Image The image file is not written. -> " + ex.Message);
                bError = true;
            }
            buff = null;
            // The file is closed on both paths before the result is decided, so a failed write
            // does not leave the handle open.
            if (fs != null)
            {
                fs.Close();
                fs.Dispose();
                fs = null;
            }

            // ハッシュ生成(指定時)
            if (bError)
            {
                // A failed image write returns 1 at once, so the MD5 file is neither rewritten nor
                // removed and may still describe an earlier image.
                return 1;
            }
            // The sidecar name is the full image path plus ".md5.txt"; for example, "shot.png"
            // gets "shot.png.md5.txt".
            string strMD5FilePath = strImageFilePath + ".md5.txt";
            if (bCreateMD5File)
            {
                FileStream? fsMD5 = null;
                try
                {
                    // The copy loop left the stream at its end, so it is rewound; the hash then
                    // covers exactly the bytes just written to the image file.
                    msImageSource.Seek(0, SeekOrigin.Begin);
                    string? strMD5ImageData = FileHelper.mGetStreamHashMD5HexString(msImageSource);
                    byte[] bytAllData = null;
                    // If the helper returns null, Encoding.GetBytes throws ArgumentNullException,
                    // which is caught below and reported as a failed save.
                    bytAllData = Encoding.ASCII.GetBytes(strMD5ImageData);
                    fsMD5 = new FileStream(strMD5FilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                    fsMD5.Write(bytAllData, 0, bytAllData.Length);
                    fsMD5.SetLength(bytAllData.Length);
                }
                catch (Exception ex)
                {
                    strOutErrorText = ex.Message;

                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mSaveImageToFile " + "A MD5 file is not written. -> " + ex.Message);
                    bError = true;
                }
                finally
                {
                    if (fsMD5 != null)
                    {
                        fsMD5.Close();
                        fsMD5.Dispose();
                        fsMD5 = null;
                    }
                }
            }
            else
            {
                // 不要なら削除
                if (FileHelper.mGetIsFileExists(strMD5FilePath) == true)
                {
                    // With hashing switched off, a sidecar left at this path no longer matches the
                    // image just written, so it is deleted. If the delete fails, the save reports
                    // 1 even though the image itself was written.
                    try
                    {
                        FileInfo fi = new FileInfo(strMD5FilePath);
                        fi.Delete();
                    }
                    catch (Exception ex)
                    {
                        strOutErrorText = "MD5ハッシュファイルが存在します。手動で削除してください。-> " + strMD5FilePath;
                        Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mSaveImageToFile " + "settings specified to not create hash, nevertheless a strMD5FilePath is exist. -> " + ex.Message);
                        bError = true;
                    }
                }
            }

            // A failure here means the image file was written but its MD5 step failed; the caller
            // still treats the whole save as failed.
            if (bError)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// 画像を外部に送信する
        /// </summary>
        /// <param name="strImageFilePath">ファイルパス</param>
        /// <param name="msImageSource">ファイルストリーム</param>
        /// <returns>0:成功(未接続時含む) 1:失敗 2:送信できなかった</returns>
        private int _mSendImageToExtConnection(string strImageFilePath, MemoryStream? msImageSource)
        {
            // The single-pass do/while(false) lets the no-pool case break out to the common
            // success return.
            do
            {
                // 削除系
                if (msImageSource == null)
                {
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mSendImageToExtConnection " + "msImageSource is null.");
                    return 1;
                }

                // 未接続時は正常終了
                if (extConnectionPoolHdr == null)
                {
                    // Without a pool, nothing is sent and 0 is returned, so the caller logs the
                    // pass as a success.
                    break;
                }

                // ファイル名を取得する
                string strFileName = FilePath.mGetFileName(strImageFilePath);

                // 画像送信
                bool bResultSendSuccess = false;
                // Only the file name taken from the configured path is sent along with the data,
                // not the directory part.
                ExtFileData edSingleSendData = new ExtFileData();
                try
                {
                    // ファイルデータに詰める
                    edSingleSendData.Create(msImageSource, msImageSource.Length, strFileName, "", extTimestampCreator);

                    // The pool may replace the object through the ref parameter. A false result
                    // becomes return value 2, which the caller logs as "could not send" without
                    // treating it as a failure.
                    bResultSendSuccess = extConnectionPoolHdr.SendFileData(ref edSingleSendData);
                }
                catch (Exception ex)
                {
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mSendImageToExtConnection " + "send failed. -> " + ex.Message);
                    return 1;
                }
                finally
                {
                    // The send wrapper is released whatever the outcome; the memory stream itself
                    // stays with the caller, which disposes it after this returns.
                    if (edSingleSendData != null)
                    {
                        edSingleSendData.Dispose();
                        edSingleSendData = null;
                    }
                }

                if (bResultSendSuccess == false)
                {
                    return 2;
                }
            } while (false);

            return 0;
        }

        /// <summary>
        /// 画像ファイルの保存・プレビューを作成する
        /// </summary>
        /// <param name="swSaveIntervalTimer">保存インターバルタイマー</param>
        /// <returns>0:成功 1:画像未更新 2:失敗 4:保存間隔未到達 128:保存モード異常</returns>
        private int _mCreateCaptureImage(StopWatch swSaveIntervalTimer)
        {
            /* スレッド間排他開始 */
            int iResult = 0;
            // The path and the stream are set inside the locked block and used after it, so the
            // save uses one consistent snapshot of the path even if mSetNewParams changes it in
            // the meantime.
            string strFilePath = "";
            MemoryStream? msSavingStream = null;
            // The lock covers the capture check, the copy, the preview update and the encoding.
            // The slower file write or network send runs after it is released, so
            // mDrawPreviewImage is not held up by disk or network.
            using (new MemoryResourceAutoLock(mrImageAndParamLock))
            {
                // キャプチャ画像が更新されていなければ何もしない
                if (Capture.mGetIsCaptBitmapUpdated() == false) {
                    // Returning from inside the using block still releases the lock through
                    // MemoryResourceAutoLock's disposal.
                    return 1;
                }

                /* ここから画像が最新であることが保障される */
                DateTime dtCapted = new DateTime();
                // The capture's bitmap stays locked by Capture until mUnlockCaptBitmap; dtCapted
                // receives the capture time through the ref parameter.
                Bitmap? bmpCapImage = Capture.mLockAndGetCaptBitmap(ref dtCapted);
                if (bmpCapImage == null)
                {
                    _mAddLog(LogingSpace.s_fail, "画像保存失敗 (" + strSavingImageFilePath + " : 画像データロック失敗)");
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mCreateCaptureImage " + "bmpCapImage is not prepared.");
                    return 2;
                }

                // トリミングと画像生成
                iResult = _mCreateAndCopyImage(bmpCapImage, tpTrimmingParams, ref bmpSavingImage);
                // The capture bitmap is unlocked immediately after the copy, whether or not the
                // copy succeeded, so the capture side can publish its next frame.
                Capture.mUnlockCaptBitmap();
                bmpCapImage = null;
                if (iResult != 0)
                {
                    // The copy may have released bmpSavingImage, which the preview shares.
                    bmpPreviewImageHdr = bmpSavingImage;
                    _mAddLog(LogingSpace.s_fail, "画像保存失敗 (" + strSavingImageFilePath + " : 画像データアンロック失敗)");
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mCreateCaptureImage " + "bmpCapImage is not prepared.");
                    return 2;
                }

                // プレビュー変数更新
                bmpPreviewImageHdr = bmpSavingImage;
                bNewPreviewImagePrepared = true;

                // 保存開始後の初回で、開始後にキャプチャされた画像なら直ちに保存する
                bool bSaveIntervalOkNow = false;
                // The first frame captured after mStartSave is saved at once, without waiting for
                // the interval. For example, with a 10000 ms interval and a frame 300 ms after the
                // start, that frame is written immediately and the count becomes 1; from then on,
                // the interval applies.
                if (bImageSaveStart == true && iSaveCountFromLastSaveStart == 0 && dtLastImageSaveStart < dtCapted)
                {
                    bSaveIntervalOkNow = true;
                }

                // 【定時キャプチャモード】最後の保存から指定時間以上経過していたら保存を実施する(指定されてない場合は抜け)
                if (bSaveIntervalOkNow == false && swSaveIntervalTimer.mGetTime() < iImageSaveInterval)
                {
                    return 4;
                }
                // The timer restarts whenever the interval is reached, even while saving is off.
                // Timing therefore continues across mStartSave calls, and the immediate first save
                // above covers the start of saving.
                swSaveIntervalTimer.mStart();    // 次の処理のために、最終処理時刻を更新する

                // 【定時キャプチャモード】画像保存開始中であれば
                if (bImageSaveStart)
                {
                    // キャプチャカウントアップ
                    iSaveCountFromLastSaveStart++;

                    // 画像出力を実施するので、ファイル名を生成して情報を取得しておく
                    strFilePath = strSavingImageFilePath;

                    // ファイルへの書き込みストリームを取得する
                    msSavingStream = _mCreateImageStream(strFilePath, bmpSavingImage, dtCapted, bWriteTimestamp);
                    if (msSavingStream == null)
                    {
                        _mAddLog(LogingSpace.s_fail, "画像保存失敗 (" + strSavingImageFilePath + " : 画像ストリーム取得失敗)");
                        Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mCreateCaptureImage " + "msSavingStream is not prepared.");
                        return 2;
                    }
                }
            /* スレッド間排他終了 */
            }

            // モードに合わせて画像保存処理を行う
            if (msSavingStream != null)
            {
                // The mode decides where the stream goes. In both branches, the optional lock
                // handed to mPrepare brackets only the I/O call and is returned before the result
                // is checked.
                if (smMode == SaveMode.ToFile)
                {
                    bool bLockRequired = false;
                    if (mrImageSaveLockHdr != null)
                    {
                        // This lock belongs to the caller, so other holders of the same
                        // MemoryResourceManager are kept from touching saved files while this
                        // write runs.
                        mrImageSaveLockHdr.mGetPermission();
                        bLockRequired = true;
                    }
                    string strOutErrorText = "";
                    iResult = _mSaveImageToFile(strFilePath, msSavingStream, bCreateMD5HashFile, ref strOutErrorText);
                    if (bLockRequired == true)
                    {
                        mrImageSaveLockHdr.mReturnPermission();
                    }

                    // The stream is disposed in this branch whatever the write returned.
                    msSavingStream.Dispose();
                    msSavingStream = null;
                    if (iResult != 0)
                    {
                        _mAddLog(LogingSpace.s_fail, "画像保存失敗 (" + strSavingImageFilePath + " : " + strOutErrorText + ")");
                        Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mCreateCaptureImage " + "msSavingStream is not prepared.");
                        return 2;
                    }

                    // 保存時間、保存実施を伝える
                    _mAddLog(LogingSpace.s_success, "画像保存成功 (" + strSavingImageFilePath + ")");
                    Debug.mWriteComment(Debug.enSpace.s_system, "WebImageSaveManager._mCreateCaptureImage " + "msSavingStream is saved. -> " + strFilePath);
                }
                else if (smMode == SaveMode.ToExtClient)
                {
                    bool bLockRequired = false;
                    if (mrImageSaveLockHdr != null)
                    {
                        mrImageSaveLockHdr.mGetPermission();
                        bLockRequired = true;
                    }
                    iResult = _mSendImageToExtConnection(strFilePath, msSavingStream);
                    if (bLockRequired == true)
                    {
                        mrImageSaveLockHdr.mReturnPermission();
                    }

                    msSavingStream.Dispose();
                    msSavingStream = null;
                    // Send result 1 is a failure and makes this method return 2. Result 2 (the
                    // pool did not take the image) is only logged, and the method still returns 0.
                    if (iResult == 1)
                    {
                        _mAddLog(LogingSpace.s_fail, "送信準備失敗");
                        Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager._mCreateCaptureImage " + "msSavingStream is not prepared.");
                        return 2;
                    }
                    if (iResult == 2)
                    {
                        _mAddLog(LogingSpace.s_success, "画像送信中のため、新しい画像を準備できませんでした");
                        Debug.mWriteComment(Debug.enSpace.s_system, "WebImageSaveManager._mCreateCaptureImage " + "msSavingStream is not sent. -> " + strFilePath);
                    }
                    else
                    {
                        Debug.mWriteComment(Debug.enSpace.s_system, "WebImageSaveManager._mCreateCaptureImage " + "msSavingStream is sent. -> " + strFilePath);
                    }
                    
                }
                else
                {
                    // A mode value other than ToFile or ToExtClient gives return code 128.
                    Debug.mWriteComment(Debug.enSpace.s_postcall, "WebImageSaveManager._mCreateCaptureImage " + "fatal error.");
                    return 128;
                }
            }

            return 0;
        }

        /// <summary>
        /// 画像ファイルの保存ループ
        /// </summary>
        private void _mImageSavingLoop()
        {
            // One stopwatch is kept for the whole life of the thread and passed to every pass, so
            // elapsed time carries over between passes; its threshold is iImageSaveInterval.
            StopWatch swControl1MinuteTimer = new StopWatch();
            swControl1MinuteTimer.mStart();

            while (true)
            {
                do
                {
                    // When the capture is paused, the pass ends after the preview handling and no
                    // image is created.
                    bool bThroughMain = false;
                    
                    // 【WEB表示モード】
                    if (_mWebOperationModePreviewImageUpdate() != 0)
                    {
                        bThroughMain = true;
                    }

                    // キャプチャ一時停止中は画像作成を行わない
                    if (bThroughMain == true)
                    {
                        break;
                    }

                    // The result code is not used here; every failure path inside has already been
                    // logged. After each pass the thread sleeps 100 ms before polling again.
                    _mCreateCaptureImage(swControl1MinuteTimer);
                } while (false);

                // スレッド終了要求があれば抜ける
                if (bForceFinishFlag)
                {
                    // The finish flag is checked only after a complete pass, so a pass already
                    // started always finishes, including any file write or send.
                    break;
                }

                // 休止
                Thread.Sleep(100);
            }

            // Reached only once Dispose has set bForceFinishFlag; the thread ends when this method
            // returns.
            swControl1MinuteTimer = null;
        }



        /// <summary>
        /// Webブラウザ制御を準備する
        /// </summary>
        /// <param name="smInSaveMode">画像保存モード</param>
        /// <param name="extInConnectionPoolHdr">外部送信時のコネクション情報プールのハンドル</param>
        /// <param name="strInSavingFilePath">画像保存ファイルパス</param>
        /// <param name="iInSavingInterval">定期保存間隔(ms)</param>
        /// <param name="bInWriteTimestamp">画像にタイムスタンプを書き込むか</param>
        /// <param name="tpInTrimmingParams">トリミング設定</param>
        /// <param name="bInCreateMD5HashFile">保存時、MD5ハッシュファイルを作成するか</param>
        /// <param name="InView">webView2インスタンス</param>
        /// <param name="strInHtmlFilePath">webView2で開くファイルのパス</param>
        /// <param name="bInTryHideScrollBar">スクロールバーを非表示にするか</param>
        /// <param name="cpInCaptParams">キャプチャパラメータ</param>
        /// <param name="InLog">ログインスタンス</param>
        /// <param name="OperationModeChangeRequired">運用モード変更を命令するイベント</param>
        /// <param name="mrInImageSaveLockHdr">保存ファイル排他用ハンドル</param>
        /// <returns>0:成功, other:error</returns>
        public int mPrepare(SaveMode smInSaveMode, FileDataSendConnectionPool? extInConnectionPoolHdr,
            string strInSavingFilePath, int iInSavingInterval, bool bInWriteTimestamp, WebImageTrimmingParams tpInTrimmingParams, bool bInCreateMD5HashFile,
            WebView2 InView, string strInHtmlFilePath, bool bInTryHideScrollBar, WebHtmlCaptureParams cpInCaptParams,
            ILogingTool InLog, deleWebPageOperationModeChange? OperationModeChangeRequired, MemoryResourceManager? mrInImageSaveLockHdr)
        {
            // The single-pass do/while(false) structure follows the file's pattern, with early
            // returns for each failure.
            do
            {
                // 初期化済チェック
                if (Capture != null)
                {
                    // A successful preparation is accepted only once per instance; any later call
                    // is rejected.
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager.mPrepare " + "The Capture is already prepared.");
                    return 1;
                }

                // 引数を取得
                Log = InLog;
                // With no lock handle, saves and sends run without any serialization against other
                // users of the same files.
                if (mrInImageSaveLockHdr != null)
                {
                    mrImageSaveLockHdr = mrInImageSaveLockHdr;
                }
                else
                {
                    mrImageSaveLockHdr = null;
                }
                // A null pool is accepted; in ToExtClient mode every send then returns success
                // without sending anything.
                extConnectionPoolHdr = extInConnectionPoolHdr;
                smMode = smInSaveMode;
                strSavingImageFilePath = strInSavingFilePath;
                iImageSaveInterval = iInSavingInterval;
                bWriteTimestamp = bInWriteTimestamp;
                // mCopy fills the trimming instance created in the constructor, so the field is
                // never replaced by the caller's object.
                tpTrimmingParams.mCopy(tpInTrimmingParams);
                bCreateMD5HashFile = bInCreateMD5HashFile;
                // Capture is set before its own preparation and reset to null if that fails, so a
                // failed mPrepare leaves the instance unprepared and can be retried.
                Capture = new WebHtmlCapture2();
                if (OperationModeChangeRequired != null)
                {
                    // The handler is attached before Capture.mPrepare, so it is already in place
                    // for any operation-mode change raised from that point on.
                    Capture.eOperationModeChanged += OperationModeChangeRequired;
                }

                // ブラウザ制御を準備する
                if (Capture.mPrepare(InView, InLog, strInHtmlFilePath, bInTryHideScrollBar, cpInCaptParams) != 0)
                {
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager.mPrepare " + "The Capture is not prepared.");
                    // The failed capture object is released here, and the saving thread is never
                    // started for it.
                    Capture.Dispose();
                    Capture = null;
                    return 1;
                }

                // 画像保存ループスレッドを開始する
                threadSavingThread = new Thread(_mImageSavingLoop);
                threadSavingThread.Name = "image saving thread";
                threadSavingThread.Start();
            } while (false);

            return 0;
        }

        /// <summary>
        /// 新しいパラメータを設定する
        /// </summary>
        /// <remarks>
        ///  インターバル、タイムスタンプの設定、オペレーションモードだけ変更して、
        ///  このメソッドを呼び出すと、途絶なくパラメータの設定を変更できる
        /// </remarks>
        /// <param name="smInSaveMode"></param>
        /// <param name="strInSavingFilePath"></param>
        /// <param name="iInSavingInterval"></param>
        /// <param name="bInWriteTimestamp"></param>
        /// <param name="tpInTrimmingParams"></param>
        /// <param name="cpInCaptParams"></param>
        /// <returns></returns>
        public int mSetNewParams(SaveMode smInSaveMode, string strInSavingFilePath, 
            int iInSavingInterval, bool bInWriteTimestamp, WebImageTrimmingParams tpInTrimmingParams, WebHtmlCaptureParams cpInCaptParams)
        {
            // Only the mode, path, interval, timestamp flag, trimming and capture parameters can
            // change here; the MD5 flag, the pool and the save lock stay as set by mPrepare.
            do
            {
                // 準備ができてなければ抜け
                if (Capture == null)
                {
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager.mSetNewParams " + "The Capture is not prepared.");
                    return 1;
                }

                // スレッド間排他開始
                using (new MemoryResourceAutoLock(mrImageAndParamLock))
                {
                    // These fields are replaced under the lock, so a pass already inside its
                    // locked block finishes with the old values and the next pass uses the new
                    // ones. A trim size change makes the next copy reallocate the buffer.
                    smMode = smInSaveMode;
                    strSavingImageFilePath = strInSavingFilePath;
                    iImageSaveInterval = iInSavingInterval;
                    bWriteTimestamp = bInWriteTimestamp;
                    tpTrimmingParams.mCopy(tpInTrimmingParams);
                    if (Capture.mSetNewCaptureParams(cpInCaptParams) != 0)
                    {
                        Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager.mSetNewParams " + "The Capture param is not set.");
                        // When the capture rejects its parameters, the save settings above have
                        // already been applied, yet 1 is returned.
                        return 1;
                    }
                } // スレッド間排他終了
            }
            while (false);

            return 0;
        }

        /// <summary>
        /// 新規パラメータ取得後に、直ぐに内部キャプチャ設定を更新する
        /// </summary>
        /// <remarks>
        ///  【呼び出し元スレッド】
        ///  ・メインスレッド
        ///  
        ///  新しい画像取得パラメータ設定後に呼び出します。
        ///  新規パラメータによって、キャプチャ設定を直ぐに変更します。
        /// </remarks>
        /// <returns>0:正常終了 other:なにかエラー</returns>
        public int mUpdateParamsImmediately()
        {
            do
            {
                // 準備ができてなければ抜け
                if (Capture == null)
                {
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager.mUpdateParamsImmediately " + "The Capture is not prepared.");
                    return 1;
                }
                    
                // 設定取得・設定更新を直ちに行う
                Capture.mExecutePageSetAgain();
            }
            while (false);

            // Returns 0 once mExecutePageSetAgain has been called; its result is not read.
            return 0;
        }

        /// <summary>
        /// 定期画像ファイル出力を開始する
        /// </summary>
        /// <remarks>
        ///  通常のプレビュー時に定期ファイル出力をするときに呼び出してください。
        ///  
        ///  起動時に出力までOnの場合は、プレビューなしで出力を開始できます。
        /// </remarks>
        /// <returns>0:実行成功、other:何かエラーか、既に開始中です。</returns>
        public int mStartSave()
        {
            do
            {
                // 準備ができてなければ抜け
                if (Capture == null)
                {
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager.mStartSave " + "The Capture is not prepared.");
                    return 1;
                }

                // 開始中なら抜け
                if (bImageSaveStart)
                {
                    // A second start while saving is running returns 1 and keeps the original
                    // start time and count.
                    return 1;
                }

                // プレビューは再開で起動(念のため)
                Capture.mStartCapture();

                // スレッド間排他開始
                using (new MemoryResourceAutoLock(mrImageAndParamLock))
                {
                    // 保存の開始を記録し、保存カウントはリセットする
                    dtLastImageSaveStart = DateTime.Now;
                    // The start time and the zero count are set together under the lock so the
                    // saving thread reads a consistent pair. Only a frame captured after this
                    // moment qualifies for the immediate first save; older frames wait for the
                    // interval.
                    iSaveCountFromLastSaveStart = 0;
                    bImageSaveStart = true;
                } // スレッド間排他終了
            }
            while (false);

            return 0;
        }

        /// <summary>
        /// 定期画像ファイル出力を終了する
        /// </summary>
        /// <remarks>
        ///  通常のプレビュー時に定期ファイル出力をやめるときに呼び出してください。
        ///  
        ///  終了直前までに出力された画像は生成済みです。
        ///  一枚大保存など、直ぐに終了することはありません、ご注意ください。
        ///  
        ///  起動時に出力までOnの場合は、プレビューなしで出力を開始できるので
        ///  プレビューなしで出力をストップできます。
        /// </remarks>
        /// <returns>0:実行成功、other:何かエラーか、既に停止中です。</returns>
        public int mStopSave()
        {
            do
            {
                // 準備ができてなければ抜け
                if (Capture == null)
                {
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager.mStopSave " + "The Capture is not prepared.");
                    return 1;
                }

                // プレビューは再開で起動(念のため)
                Capture.mStartCapture();

                // 停止中なら抜け
                if (bImageSaveStart == false)
                {
                    // Capture.mStartCapture has already run at this point, so even a redundant
                    // stop call resumes capturing before returning 1.
                    return 1;
                }

                // A pass that has already built its stream still writes or sends it; later passes
                // see the flag cleared and only refresh the preview.
                bImageSaveStart = false;
            }
            while (false);

            return 0;
        }

        /// <summary>
        /// 運用状態変更(保存→WEB) 
        /// </summary>
        /// <param name="bOperationMode"></param>
        /// <returns></returns>
        public int mSetPageOperationMode(bool bOperationMode) {
            // 準備ができてなければ抜け
            if (Capture == null) {
                Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager.mSetPageOperationMode " + "The Capture is not prepared.");
                // Before mPrepare there is no capture object to switch modes on, so 1 is returned.
                return 1;
            }

            // 運用モードを設定する
            Capture.mSetPageOperationMode(bOperationMode);

            return 0;
        }

        /// <summary>
        /// 制御ループ(未使用)
        /// </summary>
        /// <remarks>
        ///  何も行わない、非推奨なメソッドです。
        /// </remarks>
        /// <returns>128:未使用</returns>
        public int mControlLoop()
        {
            Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager.mControlLoop " + "No use control loop.");
            // Always logs and returns 128; mControlLoopAsync is the method that drives the
            // capture.
            return 128;
        }

        /// <summary>
        /// キャプチャ制御を実行する
        /// </summary>
        /// <returns>0:正常終了 other:なにかエラー</returns>
        public async Task<int> mControlLoopAsync()
        {
            // 準備ができてなければ抜け
            if (Capture == null)
            {
                Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager.mControlLoop " + "The Capture is not prepared.");
                return 1;
            }

            // Awaits the capture object's own control loop; whatever it produces is ignored, and 0
            // is returned once it completes.
            await Capture.mControlLoopAsync();

            return 0;
        }

        /// <summary>
        /// プレビュー用の画像が作られたかどうかを返す
        /// </summary>
        /// <returns>true:プレビュー用画像が作成された</returns>
        public bool mGetIsNewPreviewImagePrepared()
        {
            // Read without the lock. The saving thread sets it when a new preview is built or the
            // capture pauses, and mDrawPreviewImage clears it, so a UI can poll this and redraw
            // only when it is true.
            return bNewPreviewImagePrepared;
        }

        /// <summary>
        /// プレビューイメージを描画する(成功したかを返す)
        /// </summary>
        /// <param name="graTarget">プレビュー表示対象のグラフィックス</param>
        /// <param name="rectDrawRect">プレビュー表示対象の矩形</param>
        public int mDrawPreviewImage(Graphics graTarget, Rectangle rectDrawRect)
        {
            // 準備ができてなければ抜け
            if (Capture == null)
            {
                Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager.mDrawPreviewImage " + "The Capture is not prepared.");
                return 1;
            }

            // 準備ができてなければ抜け
            if (graTarget == null)
            {
                Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager.mDrawPreviewImage " + "graTarget is not prepared.");
                return 1;
            }

            // スレッド間排他開始
            using (new MemoryResourceAutoLock(mrImageAndParamLock)) {
                try
                {
                    if (bmpPreviewImageHdr != null) {
                        // 画像と領域の縦横比を比べ、領域に収まる描画サイズと位置を求める
                        int ciDestWidth = 0;
                        int ciDestHeight = 0;
                        int ciDestX = 0;
                        int ciDestY = 0;
                        // The image is fitted inside the area with its aspect ratio kept and
                        // centered on the shorter axis. Example: an 800x600 image (ratio 1.333) in
                        // a 400x400 area (1.0) takes the else branch: width 400, height
                        // 400/1.333+0.5 truncated to 300, x 0, y (400-300)/2 = 50.
                        float cfImgAspectRatio = (float)bmpPreviewImageHdr.Width / bmpPreviewImageHdr.Height;
                        float cfAreaAspectRatio = (float)rectDrawRect.Width / rectDrawRect.Height;
                        // A narrower image fills the height instead. Example: 600x800 (ratio 0.75)
                        // in 400x400 gives height 400, width 300, x 50, y 0. Adding 0.5 before the
                        // int cast rounds to the nearest pixel.
                        if (cfImgAspectRatio < cfAreaAspectRatio) {
                            ciDestHeight = rectDrawRect.Height;
                            ciDestWidth = (int)(ciDestHeight * cfImgAspectRatio + 0.5f);
                            ciDestY = 0;
                            ciDestX = (rectDrawRect.Width - ciDestWidth) / 2;
                        }
                        else {
                            ciDestWidth = rectDrawRect.Width;
                            ciDestHeight = (int)(ciDestWidth / cfImgAspectRatio + 0.5f);
                            ciDestX = 0;
                            ciDestY = (rectDrawRect.Height - ciDestHeight) / 2;
                        }

                        graTarget.DrawImage(bmpPreviewImageHdr, ciDestX, ciDestY, ciDestWidth, ciDestHeight);
                    }
                    else
                    {
                        // プレビュー画像がまだなければ描画
                        graTarget.FillRectangle(Brushes.DarkGray, rectDrawRect);
                        // With no preview (before the first capture, while paused, or after a
                        // failed copy released the buffer) a dark gray box with a black border
                        // marks the area.
                        graTarget.DrawRectangle(Pens.Black, rectDrawRect);
                    }
                }
                catch (Exception ex)
                {
                    // Drawing errors are only logged; the flag below is still cleared and 0 is
                    // returned.
                    Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager.mDrawPreviewImage " + "a image is not drawn. -> " + ex.Message);
                }

                // Cleared under the lock after drawing, so a new preview produced by the saving
                // thread during this call is not lost.
                bNewPreviewImagePrepared = false;

            }   // スレッド間排他終了

            return 0;
        }

        /// <summary>
        /// WebView2が最後に報告した画像保存操作ステータス文字列を返す
        /// </summary>
        /// <returns></returns>
        public string? mGetBrowserStatusText()
        {
            // 準備ができてなければ抜け
            if (Capture == null)
            {
                Debug.mWriteComment(Debug.enSpace.s_process, "WebImageSaveManager.mGetBrowserStatusText " + "The Capture is not prepared.");
                // Before mPrepare an empty string is returned instead of null.
                return "";
            }

            // The text comes straight from the capture object.
            return Capture.mGetBrowserStatusText();
        }

        /// <summary>
        /// 画像保存中かどうかを取得する
        /// </summary>
        /// <returns>0:保存中 other:保存していない</returns>
        public int mGetImageSaveState() {
            // The convention is inverted: 0 means periodic saving is running and 1 means it is
            // stopped.
            if (bImageSaveStart) {
                return 0;
            }

            return 1;
        }
    }
}
