/*
 * Lets the user choose between sending images to a server and saving them to a file. The caller
 * first loads the current choice and path with mSetSaveToParams, shows the form modally, and then
 * reads the edited values back with mGetNewSaveToParam. The chosen path lives only in the label's
 * text. The file panel is enabled only while the file option is checked.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace HtmlImageOut
{
    public partial class W_SelectSaveTo : Form
    {
        public W_SelectSaveTo()
        {
            InitializeComponent();

            _mInitialize();
        }
        private void _mInitialize()
        {
        }
        private void _mFinalize()
        {
        }

        /// <summary>
        /// The browse and clear buttons sit inside the panel, so disabling it locks the path while
        /// the server option is chosen.
        /// </summary>
        private int _mSetControlCondition()
        {
            if( rbSaveToFile.Checked ){
                pnFileSettings.Enabled = true;
            }else{
                pnFileSettings.Enabled = false;
            }
            return 0;
        }

        public int mSetSaveToParams(bool bInSendToServer, string strInSavingFilePath )
        {
            if( bInSendToServer ){
                rbUseServer.Checked = true;
            }else{
                rbSaveToFile.Checked = true;
            }
            this.lbSavingFilePath.Text = strInSavingFilePath;

            // A change event fires only when a radio actually changes, so this explicit call also
            // covers a radio that was already checked.
            _mSetControlCondition();

            return 0;
        }
        public int mGetNewSaveToParam(ref bool bOutSendToServer, ref string strOutSavingFilePath)
        {
            // Returns false when neither radio is checked. The path is returned whatever option is
            // chosen.
            if( rbUseServer.Checked ){
                bOutSendToServer = true;
            }else{
                bOutSendToServer = false;
            }

            strOutSavingFilePath = lbSavingFilePath.Text;
            return 0;
        }



        private void rbSaveToFile_CheckedChanged(object sender, EventArgs e)
        {
            _mSetControlCondition();
        }

        private void rbUseServer_CheckedChanged(object sender, EventArgs e)
        {
            _mSetControlCondition();
        }

        private void btSetSavingFilePath_Click(object sender, EventArgs e)
        {
            String strCurFilePath = lbSavingFilePath.Text;

            String strCurFileName = "";
            String strCurDirPath = "";
            String strDetExtension = "";

            // Each part falls back to an empty string when its Path call throws, so the dialog
            // still opens with nothing filled in.
            try
            {
                strCurFileName = Path.GetFileName(strCurFilePath);
            }
            catch (Exception)
            {
                strCurFileName = "";
            }
            try
            {
                strCurDirPath = Path.GetDirectoryName(strCurFilePath);
            }
            catch (Exception)
            {
                strCurDirPath = "";
            }
            try
            {
                strDetExtension = Path.GetExtension(strCurFilePath).ToLowerInvariant();
            }
            catch (Exception)
            {
                strDetExtension = "";
            }

            SaveFileDialog sfd = new SaveFileDialog();

            sfd.Filter = "Nomoadリアルタイム画像ファイル( *.nadri )|*.nadri|" +
                                     "全てのファイル( *.* )|*.*";

            // FilterIndex is 1-based. For example, "a.NADRI" lowercases to ".nadri", which selects
            // the first filter; any other extension selects all files.
            if( strDetExtension == ".nadri" ){
                sfd.FilterIndex = 1;
            }else{
                sfd.FilterIndex = 2;
            }

            sfd.FileName = strCurFileName;
            sfd.InitialDirectory = strCurDirPath;

            if( sfd.ShowDialog() == DialogResult.OK ){
                String strSelPath = sfd.FileName;
                if( strSelPath != "" ){
                    lbSavingFilePath.Text = strSelPath;
                }
            }

            sfd.Dispose();
        }

        private void btClearSavingFilePath_Click(object sender, EventArgs e)
        {
            lbSavingFilePath.Text = "";
        }



        /// <summary>
        /// Setting DialogResult closes the modal dialog, and the caller sees OK.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}
