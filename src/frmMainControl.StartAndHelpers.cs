using System;
using System.Collections;
using System.IO;
using System.Resources;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace QuadeRio
{
    public partial class frmMainControl : System.Windows.Forms.Form
    {
        // The demo limit: true from the start, and nothing in the project sets it false.
        private bool blDemo = true;
        // Contacts converted in this run.
        private int iConvertedContacts;
        // 8 saves type 3 as MHTML instead of HTML; 4 saves type 2 as .eml.OLD.
        private int iSaveFormatIndex;
        private Aspose.Email.Storage.Mbox.MboxStorageWriter mbox;
        private string strSourceDirectory;
        private ArrayList srcMsgFiles = new ArrayList();
        // Cancel was clicked.
        private bool blCancel;
        // The name of the file being converted.
        private string strCurrentFileName;
        private ResourceManager resourceManager = new ResourceManager(typeof(frmMainControl));
        private string strMessageBoxCaption;

        public frmMainControl()
        {
            InitializeComponent();
            strMessageBoxCaption = this.Text;
        }

        // Lists the .msg files under the source folder and converts them to the chosen format. The
        // handlers treat only '\' as a path separator, so they get the paths in that form.
        private void btnStart_Click(object sender, EventArgs e)
        {
            string strFolder = txtSource.Text.Trim().TrimEnd('\\', '/');
            strSourceDirectory = strFolder.Replace('/', '\\');
            srcMsgFiles = new ArrayList();
            iConvertedContacts = 0;
            blCancel = false;
            iSaveFormatIndex = cmbFormat.SelectedIndex == 2 ? 8 : 0;
            try
            {
                foreach (string strFile in Directory.GetFiles(strFolder, "*.msg", SearchOption.AllDirectories))
                    srcMsgFiles.Add(strFile.Replace('/', '\\'));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            if (cmbFormat.SelectedIndex == 0)
                ConvertToMbox();
            else if (cmbFormat.SelectedIndex == 1 || cmbFormat.SelectedIndex == 2)
                ConvertToHtml();
            else if (cmbFormat.SelectedIndex == 3)
                ConvertToVcf();
            else
                ConvertToVCardText();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            blCancel = true;
        }

        // Shows the count and lets the window handle its clicks, so Cancel works during a run.
        private void ShowTransferredCount(int iCount)
        {
            lblCount.Text = "Contacts transferred: " + iCount;
            Application.DoEvents();
        }

        // The base name of an output file: the message's subject (the contact's name), else the
        // source file's name without its extension, with the characters that a file name can't hold
        // replaced by '_'.
        private string GetOutputFileName(Aspose.Email.Mapi.MapiMessage getMsg, Aspose.Email.MailMessage aspMsg, int num, string strTreePath)
        {
            string fName = aspMsg.Subject == null ? string.Empty : aspMsg.Subject.Trim();
            if (fName == string.Empty)
                fName = Path.GetFileNameWithoutExtension(strTreePath.Replace('\\', '/'));
            foreach (string strChar in new string[] { ":", "*", "?", ">", "<", "|", "\"", "\\", "/", "\t", "\n" })
                fName = fName.Replace(strChar, "_");
            return fName;
        }

        // The contact's vCard text that follows the BEGIN:VCARD line, from VERSION to END:VCARD.
        private string GetvCardInformation(Aspose.Email.Mapi.MapiContact contact)
        {
            string strTempFile = Path.GetTempPath() + "\\TEMPinfo.vcf";
            contact.Save(strTempFile, Aspose.Email.Mapi.ContactSaveFormat.VCard);
            string strCard = File.ReadAllText(strTempFile);
            File.Delete(strTempFile);
            return strCard.Substring(strCard.IndexOf("BEGIN:VCARD") + "BEGIN:VCARD".Length).Trim();
        }

        // Checks the program file's signature; where that fails, the demo limit stays.
        private void SignedFileVerify()
        {
            try
            {
                X509Certificate.CreateFromSignedFile(Application.ExecutablePath);
            }
            catch
            {
                blDemo = true;
            }
        }

        // The case file of an output folder. Nothing in the project writes one.
        private string GetCaseDbName(string strFolder)
        {
            return strFolder + "\\Case.db";
        }
    }
}
