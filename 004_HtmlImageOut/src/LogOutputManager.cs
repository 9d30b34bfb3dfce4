/*
 * Collects log messages in a locked in-memory list and later writes them into a RichTextBox.
 * mOutputLog stamps each message with month, day and time and queues it without touching the box.
 * Queued entries only appear when mControlLoop runs. It shows the Error, Warning and Communication
 * entries in colour, drops the rest, trims old lines and then empties the list. After Dispose the
 * fields are null, so the instance must not be used again.
 */
#define DEBUG

using System;
using System.Windows.Forms;

using Lorrabex;
using Lorrabex.Tools;
using System.Drawing;

namespace HtmlImageOut
{
    class LogOutputManager : ILogingTool, IDisposable
    {
        /// <summary>
        /// Before each shown entry is appended, the oldest lines beyond this count are deleted from
        /// the box.
        /// </summary>
        private const int LOG_MAX_LINE_LENGTH = 1000;
        private const Boolean LOG_SHOW_ONLY_COMM_WARN_ERR = true;

        //'-- 参照
        System.Windows.Forms.RichTextBox rtbLogTextBox;

        //'-- ローカル変数
        DataStructure LogBuffer;
        /// <summary>
        /// Guards LogBuffer. Reset, queueing and flushing each hold it through
        /// MemoryResourceAutoLock for their whole body.
        /// </summary>
        MemoryResourceManager mrLogMan;

        //'-- Constructor
        public LogOutputManager(System.Windows.Forms.RichTextBox InTextBox)
        {
            rtbLogTextBox = InTextBox;
            LogBuffer = new DataStructure();
            mrLogMan = new MemoryResourceManager(1);
            // Starts from an empty list and an empty box, so any text already in the control is
            // discarded.
            _mResetLog();
        }
        //'---
        public void Dispose()
        {
            Dispose(true);
        }
        protected void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                // After this the reference fields are null, so any later call into this object
                // fails on them.
                LogBuffer.Dispose();
                LogBuffer = null;
                mrLogMan = null;
                rtbLogTextBox = null;
            }
        }

        //'-- プライベート関数
        int _mResetLog()
        {
            using (new MemoryResourceAutoLock(mrLogMan))
            {
                LogBuffer.mDeleteAllData();
                rtbLogTextBox.Clear();
                return 0;
            }
        }

        /// <summary>
        /// Walks the list from its head and appends each shown entry, then deletes every entry,
        /// including the ones that were skipped. When the list is empty, the box is left unchanged.
        /// </summary>
        int _mAppendLog()
        {
            using (new MemoryResourceAutoLock(mrLogMan))
            {
                DataIndex sr_RetDataIdx = null;
                LogBuffer.mGetListHeadHdr(ref sr_RetDataIdx);
                if (sr_RetDataIdx != null)
                {
                    // The box is made writable only for the flush, and its earlier ReadOnly value
                    // is put back afterwards.
                    Boolean bReadOnly_Org = rtbLogTextBox.ReadOnly;
                    rtbLogTextBox.ReadOnly = false;

                    while (sr_RetDataIdx != null)
                    {
                        LogBufferData sr_DataHdr = (LogBufferData)sr_RetDataIdx.Data;
                        LogingSpace OutputSpace = sr_DataHdr.OutputSpace;
                        String strOutputText = sr_DataHdr.strOutputText;

                        Boolean bOutputSw = true;
                        // Only these three spaces are written. Entries of any other space are
                        // skipped here and still removed at the end.
                        if (OutputSpace == LogingSpace.Error || OutputSpace == LogingSpace.Warning || OutputSpace == LogingSpace.Communication)
                        {
                            bOutputSw = true;
                        }
                        else
                        {
                            bOutputSw = false;
                        }

                        if (bOutputSw)
                        {
                            //-- 行数が多すぎるなら削除
                            int iLinesNumOver = rtbLogTextBox.Lines.Length - LOG_MAX_LINE_LENGTH;
                            if (0 < iLinesNumOver)
                            {
                                rtbLogTextBox.Select(0, rtbLogTextBox.GetFirstCharIndexFromLine(iLinesNumOver));
                                rtbLogTextBox.SelectedText = "";
                            }

                            //-- 出力
                            rtbLogTextBox.Select(rtbLogTextBox.Text.Length, 0);
                            // The caret was just moved to the end with an empty selection, so the
                            // colour chosen here applies to the text appended next: red for
                            // Warning and Error, black for Communication.
                            if (OutputSpace == LogingSpace.Warning || OutputSpace == LogingSpace.Error)
                            {
                                rtbLogTextBox.SelectionColor = Color.FromArgb(0xFF, 0xFF, 0, 0);
                            }
                            else if (OutputSpace == LogingSpace.Communication)
                            {
                                rtbLogTextBox.SelectionColor = Color.FromArgb(0xFF, 0, 0, 0);
                            }
                            else
                            {
                                rtbLogTextBox.SelectionColor = Color.FromArgb(0xFF, 0xA0, 0xA0, 0xA0);
                            }
                            rtbLogTextBox.AppendText(">" + strOutputText);
                            rtbLogTextBox.AppendText("\r\n");

                            //-- View更新
                            rtbLogTextBox.Select(rtbLogTextBox.Text.Length, 0);
                            // Moving the caret to the new end and scrolling keeps the latest entry
                            // in view.
                            rtbLogTextBox.ScrollToCaret();
                        }
                        sr_RetDataIdx.mGetNext(ref sr_RetDataIdx);
                    }
                    LogBuffer.mDeleteAllData();
                    rtbLogTextBox.ReadOnly = bReadOnly_Org;
                }
                return 0;
            }
        }

        /// <summary>
        /// Appends to the tail, so entries are flushed in the order they were logged.
        /// </summary>
        int _mAddToLogBuffer(LogingSpace OutputSpace, String strOutputText)
        {
            using (new MemoryResourceAutoLock(mrLogMan))
            {
                LogBufferData sr_Data = new LogBufferData();
                sr_Data.OutputSpace = OutputSpace;
                sr_Data.strOutputText = strOutputText;
                LogBuffer.mAddDataToTail(sr_Data);
                // LogBufferData.Dispose does nothing, so disposing the local here leaves its
                // fields unchanged.
                sr_Data.Dispose();
                sr_Data = null;
                return 0;
            }
        }
        //'-- logingToolの実装
        public int mOutputLog(LogingSpace OutputSpace, String strOutputText)
        {
            DateTime dTime = DateTime.Now;
            // Builds a prefix such as "03/07 09:05:02>> " from zero-padded two-digit fields,
            // without the year.
            String strTime = dTime.Month.ToString("D2") + "/" + dTime.Day.ToString("D2") + " " + dTime.Hour.ToString("D2") + ":" + dTime.Minute.ToString("D2") + ":" + dTime.Second.ToString("D2") + ">> ";
            _mAddToLogBuffer(OutputSpace, strTime + strOutputText);
            return 0;
        }

        //'-- IlogingToolで定義されないパブリック関数

        public int mResetLog()
        {
            _mResetLog();
            return 0;
        }
        public int mControlLoop()
        {
            // Must be called repeatedly; without it, queued messages never reach the box and the
            // list keeps growing.
            _mAppendLog();
            return 0;
        }

        /// <summary>
        /// One queued entry holding its space and its full text. mCompareIndex reports every pair
        /// as equal, mCreateNewInstance gives a defaulted entry and mCopyInstance a field-by-field
        /// copy.
        /// </summary>
        private class LogBufferData : IDataNode, IDisposable
        {
            //'-- パラメータ
            public LogingSpace OutputSpace;
            public String strOutputText;

            //'-- Constructor/Destructor
            public LogBufferData()
            {
                mInitialize();
            }
            //'---
            public void Dispose()
            {
                Dispose(true);
            }
            protected void Dispose(bool bDisposing)
            {
            }

            //'---
            public LogBufferData(LogBufferData Object)
            {
                mCopy(Object);
            }


            //'-- public functions

            //'--- コピー
            public void mCopy(LogBufferData Object)
            {
                OutputSpace = Object.OutputSpace;
                strOutputText = Object.strOutputText;
            }

            //'--- 初期化
            public void mInitialize()
            {
                OutputSpace = LogingSpace.Communication;
                strOutputText = "";
            }


            //'--- IDataNodeの実装
            public int mCompareIndex(IDataNode CompareTo)
            {
                return 0;
            }
            public void mCopyData(IDataNode Original)
            {
                mCopy((LogBufferData)Original);
            }
            public Object mCreateNewInstance()
            {
                return new LogBufferData();
            }
            public Object mCopyInstance()
            {
                return new LogBufferData(this);
            }
        };
    };
}
