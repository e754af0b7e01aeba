/*
 * Runs four batch conversions of the form's selected message files. Each is one loop over
 * srcMsgFiles, and the loops differ mainly in the number passed as the second argument to
 * ReadFolderStructure (4, 3, 10 and 9). For each file, the loop records its name in
 * strCurrentFileName and builds a destination under txtOutput from the last folder name of
 * strSourceDirectory plus the file's own subfolders. It creates those folders, then hands the file
 * path and folder to ReadFolderStructure. Between files the loops read blCancel, blDemo and
 * iConvertedContacts, none of which this code changes. Afterwards each method calls
 * SignedFileVerify, shows a summary, opens Explorer and starts whatever GetCaseDbName returns;
 * ConvertToMbox first disposes the shared mbox.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace QuadeRio
{
	public partial class frmMainControl : System.Windows.Forms.Form
	{
        // Convert all contacts into one Mbox file per folder and close the Mbox writer afterwards
        private void ConvertToMbox()
		{
			// Any exception not handled inside ends the whole batch here. The Mbox writer is closed,
			// the remaining files are skipped and only the exception message is shown, with no
			// summary and no output folder opened.
			try
			{
                // Get Directory path length
                int srcDirLength = strSourceDirectory.Length;
				// iCounter indexes srcMsgFiles and is advanced only at the end of the body, after
				// ReadFolderStructure returns, because the body has no continue.
				int iCounter = 0;
				// With an empty srcMsgFiles the loop body never runs, and the "done" summary,
				// Explorer and the rest still follow.
				while (iCounter < srcMsgFiles.Count)
				{
                    // Read once per pass, so a cancel takes effect only between files; a file
                    // already handed to ReadFolderStructure is finished first.
                    if (blCancel)
                        break;

                    // In the demo, the loop stops once iConvertedContacts reaches
                    // 1. This is tested before any folder is created for the next file.
                    if (blDemo == true && iConvertedContacts >= 1)
                        break;

                    string strMsgFileName;
                    string sTemp = String.Empty;
					strMsgFileName = String.Empty;

					int iPos;
                    // The file name is the text after the last '\'. An entry with no '\' leaves
                    // strMsgFileName empty and keeps strCurrentFileName from the previous file.
                    iPos = srcMsgFiles[iCounter].ToString().LastIndexOf('\\');
					if (iPos != -1)
					{
                        strMsgFileName = srcMsgFiles[iCounter].ToString().Substring(iPos + 1);
                        // Holds the file name with its extension, because it is set before the
                        // extension is stripped from strMsgFileName.
                        strCurrentFileName = strMsgFileName;
                        // LastIndexOf keeps inner dots: "a.b.msg" becomes "a.b" and "in.msg"
                        // becomes "in".
                        if ((iPos = strMsgFileName.ToString().LastIndexOf('.')) != -1)
                            // Remove File Extension
                            strMsgFileName = strMsgFileName.ToString().Substring(0, iPos);
					}

					// Get the destination file path
                    string strDstPath = String.Empty;
                    string strParentDir = String.Empty;

                    // The first output level is only the last segment of strSourceDirectory:
                    // "C:\Mail\Box" gives "Box", so files go under "D:\Out\Box". A trailing '\' on
                    // the source directory gives an empty segment, leaving "D:\Out\".
                    if ((iPos = strSourceDirectory.ToString().LastIndexOf('\\')) != -1)
					{
						strParentDir = strSourceDirectory.ToString().Substring(iPos + 1);
						strDstPath = strParentDir;

						// Create Directory with parent name
						try
						{
							// A failure creating this folder is dropped by the empty catch, and
							// strDstPath keeps the path either way.
							strDstPath = txtOutput.Text + "\\" + strDstPath;
							if (!Directory.Exists(strDstPath))
							{
								DirectoryInfo dirInfo = Directory.CreateDirectory(strDstPath);
							}
						}
						catch
						{
						}
					}
					else
					{
                        // With no '\' in strSourceDirectory the output root is used as is, and the
                        // subfolder loop below is skipped too, so each file gets the same folder.
                        strDstPath = txtOutput.Text;
					}
                    string sSrcMsgFileName = srcMsgFiles[iCounter].ToString();
                    string sSrcMsgFileTempDir;

                    // This is the file's path relative to the source directory. It assumes every
                    // entry in srcMsgFiles starts with strSourceDirectory followed by exactly one
                    // '\'. For example, "C:\Mail\Box\A\B\in.msg" gives "A\B\in.msg".
                    sSrcMsgFileTempDir = sSrcMsgFileName.Substring(srcDirLength + 1);

                    // Get the destination file path
                    if ((iPos = strSourceDirectory.ToString().LastIndexOf('\\')) != -1)
                    {
                        // iPos still holds the position found in strSourceDirectory, which is not
                        // -1, so the loop is entered. It really ends at the break once only the
                        // file name is left.
                        while (iPos != -1)
                        {
                            // Store Folder path seperated by '\'
                            iPos = sSrcMsgFileTempDir.IndexOf('\\');

                            if (iPos == -1)
                                break;

                            // Peels off one folder level per pass. "A\B\in.msg" adds "A", then
                            // "B", giving "D:\Out\Box\A\B".
                            sTemp = sSrcMsgFileTempDir.Substring(0, iPos);

                            // Both branches append the same segment; the Exists test only skips
                            // the create call. Unlike the first level, a failure here is not
                            // caught locally and ends the batch through the outer catch.
                            if (!Directory.Exists(strDstPath + "\\" + sTemp))
                            {
                                strDstPath = strDstPath + "\\" + sTemp;
                                DirectoryInfo AllFileDir = Directory.CreateDirectory(strDstPath);
                            }
                            else
                                strDstPath = strDstPath + "\\" + sTemp;
                
                            // Drops the segment and its '\': "A\B\in.msg" becomes "B\in.msg", then
                            // "in.msg".
                            sSrcMsgFileTempDir = sSrcMsgFileTempDir.Remove(0, iPos + 1);
                        }
                    }

                    // Convert the contact file
                    ReadFolderStructure(iCounter, 4, null, strDstPath, srcMsgFiles[iCounter].ToString(), "");

                    // Advances only after ReadFolderStructure has returned for this file.
                    iCounter++;
                }

                // Runs once after the loop, whether it finished, was cancelled or hit the demo
                // stop. Setting mbox to null makes the same check in the catch block skip a second
                // dispose.
                if (mbox != null)
                {
                    mbox.Dispose();
                    mbox = null;
                }

                string strMessage;
                if (blCancel == true)
                    strMessage = (string)resourceManager.GetObject("strConversionCancel");
                else
                    strMessage = (string)resourceManager.GetObject("strConversionDone");

                // The summary is the done or cancel text, then the strMSGFileFormat text, then the
                // trimmed output path.
                strMessage = strMessage + resourceManager.GetString("strMSGFileFormat") + txtOutput.Text.Trim();

                string strExplorerFolder = String.Empty;
                // Explorer is opened on the parent of the output folder, with the trailing '\'
                // kept: "D:\Out\Result" gives "D:\Out\". With no '\' in the output text,
                // strExplorerFolder stays empty.
                int lastPos = txtOutput.Text.LastIndexOf('\\');
                if (lastPos != -1)
                {
                    // Substring(0) takes the whole text, and Remove cuts everything after the last
                    // '\'.
                    strExplorerFolder = txtOutput.Text.Substring(0);
                    strExplorerFolder = strExplorerFolder.Remove(lastPos + 1);
                }

                // Called after the loop in every non-exception case, before any message box
                // appears.
                SignedFileVerify();

                // The box blocks, so Explorer and the program start below wait until the user
                // closes it.
                DialogResult result = TopMostMessageBox.Show(strMessage, strMessageBoxCaption);
                // The demo notice appears whenever blDemo is set, however many files were actually
                // converted.
                if (blDemo)
                {
                    strMessage = (string)resourceManager.GetObject("strDemoLimit");
                    result = TopMostMessageBox.Show(strMessage, strMessageBoxCaption);
                }

                // Directory.Exists is false for an empty string or a missing folder, so Explorer
                // is then not started.
                if (Directory.Exists(strExplorerFolder) == true)
                {
                    Process.Start("explorer.exe", strExplorerFolder);
                }
                try
                {
                    // Any exception from starting this path is dropped here, so a failed start
                    // never reaches the outer catch after a finished batch.
                    Process process = Process.Start(GetCaseDbName(txtOutput.Text.Trim()));
                }
                catch
                {
                }
			}
			catch(Exception ex)
			{
                // The writer is released on failure too, so a later batch does not find it still
                // open.
                if (mbox != null)
                {
                    mbox.Dispose();
                    mbox = null;
                }
				// Only the message text is shown, in a plain MessageBox rather than the top-most
				// one used for the summary.
				DialogResult result = MessageBox.Show(ex.Message);
            }
        }

        // Convert each contact into an HTML or MHTML file
        private void ConvertToHtml()
        {
            // Same per-file steps as ConvertToMbox, except that nothing is disposed after the
            // loop.
            try
            {
                // Get Directory path length
                int srcDirLength = strSourceDirectory.Length;
                int iCounter = 0;
                while (iCounter < srcMsgFiles.Count)
                {
                    if (blCancel)
                        break;

                    // The same single-contact demo stop, checked before any folder for the next
                    // file is made.
                    if (blDemo == true && iConvertedContacts >= 1)
                        break;

                    string strMsgFileName = String.Empty;
                    string sTemp = String.Empty;
                    int iPos;
                    iPos = srcMsgFiles[iCounter].ToString().LastIndexOf('\\');
                    if (iPos != -1)
                    {
                        strMsgFileName = srcMsgFiles[iCounter].ToString().Substring(iPos + 1);
                        // Set before the extension is cut, as in ConvertToMbox.
                        strCurrentFileName = strMsgFileName;
                        if ((iPos = strMsgFileName.ToString().LastIndexOf('.')) != -1)
                            // Remove File Extension
                            strMsgFileName = strMsgFileName.ToString().Substring(0, iPos);
                    }

                    // Get destination file path
                    string strDstPath =string.Empty;
                    string strParentDir = string.Empty;
                    // Batches from "C:\A\Box" and "C:\B\Box" both write into the same "D:\Out\Box"
                    // folder.
                    if ((iPos = strSourceDirectory.ToString().LastIndexOf('\\')) != -1)
                    {
                        strParentDir = strSourceDirectory.ToString().Substring(iPos + 1);

                        strDstPath = strParentDir;
                        // Create Directory with parent name
                        try
                        {
                            strDstPath = txtOutput.Text + "\\" + strDstPath;
                            if (!Directory.Exists(strDstPath))
                            {
                                DirectoryInfo dirInfo = Directory.CreateDirectory(strDstPath);
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // Without a '\' in the source directory, the subfolder walk below is
                        // skipped as well.
                        strDstPath = txtOutput.Text;
                    }

                    string sSrcMsgFileName = srcMsgFiles[iCounter].ToString();
                    string sSrcMsgFileTempDir;
                    // Same rule as in ConvertToMbox: each file path must start with
                    // strSourceDirectory plus one '\'.
                    sSrcMsgFileTempDir = sSrcMsgFileName.Substring(srcDirLength + 1);

                    // Get the destination file path
                    if ((iPos = strSourceDirectory.ToString().LastIndexOf('\\')) != -1)
                    {
                        // Entered because iPos holds the source directory's '\' position; it exits
                        // through the break.
                        while (iPos != -1)
                        {
                            // Store Folder path seperated by '\'
                            iPos = sSrcMsgFileTempDir.IndexOf('\\');

                            if (iPos == -1)
                                break;

                            sTemp = sSrcMsgFileTempDir.Substring(0, iPos);

                            if (!Directory.Exists(strDstPath + "\\" + sTemp))
                            {
                                strDstPath = strDstPath + "\\" + sTemp;
                                // Creates the nested folder one level at a time as strDstPath
                                // grows.
                                DirectoryInfo AllFileDir = Directory.CreateDirectory(strDstPath);
                            }
                            else
                                strDstPath = strDstPath + "\\" + sTemp;

                            // Leaves the rest of the relative path for the next pass.
                            sSrcMsgFileTempDir = sSrcMsgFileTempDir.Remove(0, iPos + 1);
                        }

                    }

                    // Convert the contact file
                    ReadFolderStructure(iCounter, 3, null, strDstPath, srcMsgFiles[iCounter].ToString(), "");

                    iCounter++;
                }

                // There is no mbox disposal here; the summary follows the loop directly.
                string strMessage;
                if (blCancel == true)
                    strMessage = (string)resourceManager.GetObject("strConversionCancel");
                else
                    strMessage = (string)resourceManager.GetObject("strConversionDone");

                strMessage = strMessage + resourceManager.GetString("strMSGFileFormat") + txtOutput.Text.Trim();

                // Unlike ConvertToMbox, Explorer opens the output folder itself, not its
                // parent.
                string strExplorerFolder = txtOutput.Text;

                // Runs before the summary, whether the loop was cancelled or not.
                SignedFileVerify();

                TopMostMessageBox.Show(strMessage, strMessageBoxCaption);
                if (blDemo)
                {
                    strMessage = (string)resourceManager.GetObject("strDemoLimit");
                    DialogResult result = TopMostMessageBox.Show(strMessage, strMessageBoxCaption);
                }

                // The untrimmed output text is tested, while the summary shows the trimmed one.
                if (Directory.Exists(strExplorerFolder) == true)
                {
                    Process.Start("explorer.exe", strExplorerFolder);
                }
                try
                {
                    // Failures to start this path are ignored, as in ConvertToMbox.
                    Process process = Process.Start(GetCaseDbName(txtOutput.Text.Trim()));
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                // Any exception not handled earlier, including one from the path Substring, ends
                // here with only its message.
                DialogResult result = MessageBox.Show(ex.Message);

            }
        }

        // Convert each contact into a VCF file, or all into one VCF file per folder
        private void ConvertToVcf()
        {
            // Same per-file steps as ConvertToMbox, except that nothing is disposed after the
            // loop.
            try
            {
                // Get Directory path length
                int srcDirLength = strSourceDirectory.Length;
                int iCounter = 0;
                while (iCounter < srcMsgFiles.Count)
                {
                    // Cancel and the demo limit are tested together, which stops the loop at the
                    // same point as the two separate tests elsewhere.
                    if (blCancel || (blDemo == true && iConvertedContacts >= 1))
                        break;

                    string strMsgFileName = String.Empty;
                    string sTemp = String.Empty;
                    int iPos;
                    iPos = srcMsgFiles[iCounter].ToString().LastIndexOf('\\');
                    if (iPos != -1)
                    {
                        strMsgFileName = srcMsgFiles[iCounter].ToString().Substring(iPos + 1);
                        // Kept with its extension, because the extension is cut only afterwards.
                        strCurrentFileName = strMsgFileName;
                        if ((iPos = strMsgFileName.ToString().LastIndexOf('.')) != -1)
                            // Remove File Extension
                            strMsgFileName = strMsgFileName.ToString().Substring(0, iPos);
                    }

                    // Get the destination file path
                    string strDstPath = String.Empty;
                    string strParentDir = String.Empty;
                    // This gives the same first output level as in ConvertToMbox: the last segment
                    // of strSourceDirectory under txtOutput.
                    if ((iPos = strSourceDirectory.ToString().LastIndexOf('\\')) != -1)
                    {
                        strParentDir = strSourceDirectory.ToString().Substring(iPos + 1);

                        strDstPath = strParentDir;
                        // Create Directory with parent name
                        try
                        {
                            strDstPath = txtOutput.Text + "\\" + strDstPath;
                            if (!Directory.Exists(strDstPath))
                            {
                                DirectoryInfo dirInfo = Directory.CreateDirectory(strDstPath);
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // The output root is used unchanged when the source directory has no '\'.
                        strDstPath = txtOutput.Text;
                    }

                    string sSrcMsgFileName = srcMsgFiles[iCounter].ToString();
                    string sSrcMsgFileTempDir;

                    // An entry no longer than strSourceDirectory plus one character makes
                    // Substring throw, which ends the whole batch through the outer catch.
                    sSrcMsgFileTempDir = sSrcMsgFileName.Substring(srcDirLength + 1);

                    // Get the destination file path
                    if ((iPos = strSourceDirectory.ToString().LastIndexOf('\\')) != -1)
                    {
                        // Builds one nested output folder per '\' left in the relative path.
                        while (iPos != -1)
                        {
                            // Store Folder path seperated by '\'
                            iPos = sSrcMsgFileTempDir.IndexOf('\\');

                            if (iPos == -1)
                                break;

                            sTemp = sSrcMsgFileTempDir.Substring(0, iPos);

                            // The create call is skipped for existing folders; strDstPath grows
                            // the same way in both branches.
                            if (!Directory.Exists(strDstPath + "\\" + sTemp))
                            {
                                strDstPath = strDstPath + "\\" + sTemp;
                                DirectoryInfo AllFileDir = Directory.CreateDirectory(strDstPath);
                            }
                            else
                                strDstPath = strDstPath + "\\" + sTemp;

                            sSrcMsgFileTempDir = sSrcMsgFileTempDir.Remove(0, iPos + 1);
                        }
                    }

                    // Convert the contact file
                    ReadFolderStructure(iCounter, 10, null, strDstPath, srcMsgFiles[iCounter].ToString(), "");

                    // Moves to the next entry once ReadFolderStructure has returned.
                    iCounter++;
                }

                string strMessage;
                if (blCancel == true)
                    strMessage = (string)resourceManager.GetObject("strConversionCancel");
                else
                    strMessage = (string)resourceManager.GetObject("strConversionDone");

                strMessage = strMessage + resourceManager.GetString("strMSGFileFormat") + txtOutput.Text.Trim();

                // Explorer opens the output folder itself.
                string strExplorerFolder = txtOutput.Text;

                // Runs before the summary, after the loop has stopped for any reason.
                SignedFileVerify();

                // The summary box is top-most and blocking; Explorer opens only after it is
                // closed.
                DialogResult result = TopMostMessageBox.Show(strMessage, strMessageBoxCaption);
                if (blDemo)
                {
                    strMessage = (string)resourceManager.GetObject("strDemoLimit");
                    TopMostMessageBox.Show(strMessage, strMessageBoxCaption);
                }

                // Skipped for an empty or missing output folder.
                if (Directory.Exists(strExplorerFolder) == true)
                    Process.Start("explorer.exe", strExplorerFolder);

                try
                {
                    // Exceptions from starting this path are swallowed, so the batch still ends
                    // without an error box.
                    Process.Start(GetCaseDbName(txtOutput.Text.Trim()));
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                // Shows only the exception text; no summary is built on this path.
                MessageBox.Show(ex.Message);
            }
        }

        // Convert all contacts into one vCard text file per folder
        private void ConvertToVCardText()
        {
            // Same per-file steps as ConvertToMbox, except that nothing is disposed after the
            // loop.
            try
            {
                // Get Directory path length
                int srcDirLength = strSourceDirectory.Length;
                // The for header advances iCounter, which matches the while loops because the body
                // has no continue.
                int iCounter;

                for (iCounter = 0; iCounter < srcMsgFiles.Count; iCounter++)
                {
                    // Tested at the top of each pass, so the current file always finishes before
                    // the loop stops.
                    if (blCancel)
                        break;

                    if (blDemo == true && iConvertedContacts >= 1)
                        break;

                    string strMsgFileName = String.Empty;
                    string sTemp = String.Empty;
                    int iPos;
                    // The part after the last '\' is the file name; strCurrentFileName receives it
                    // with its extension.
                    iPos = srcMsgFiles[iCounter].ToString().LastIndexOf('\\');
                    if (iPos != -1)
                    {
                        strMsgFileName = srcMsgFiles[iCounter].ToString().Substring(iPos + 1);
                        strCurrentFileName = strMsgFileName;
                        if ((iPos = strMsgFileName.ToString().LastIndexOf('.')) != -1)
                            // Remove File Extension
                            strMsgFileName = strMsgFileName.ToString().Substring(0, iPos);
                    }

                    // Get the destination path
                    string strDstPath = String.Empty;
                    string strParentDir = String.Empty;
                    // "C:\Mail\Box" with output "D:\Out" gives "D:\Out\Box" as the first
                    // destination level.
                    if ((iPos = strSourceDirectory.ToString().LastIndexOf('\\')) != -1)
                    {
                        strParentDir = strSourceDirectory.ToString().Substring(iPos + 1);

                        strDstPath = strParentDir;
                        // Create Directory with parent name
                        try
                        {
                            // Errors creating this first folder are dropped, and strDstPath still
                            // names it.
                            strDstPath = txtOutput.Text + "\\" + strDstPath;
                            if (!Directory.Exists(strDstPath))
                            {
                                DirectoryInfo dirInfo = Directory.CreateDirectory(strDstPath);
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // With no '\' in the source directory, every file is given the bare output
                        // root.
                        strDstPath = txtOutput.Text;
                    }

                    string sSrcMsgFileName = srcMsgFiles[iCounter].ToString();
                    string sSrcMsgFileTempDir;

                    // "C:\Mail\Box\A\in.msg" gives "A\in.msg" when strSourceDirectory is
                    // "C:\Mail\Box".
                    sSrcMsgFileTempDir = sSrcMsgFileName.Substring(srcDirLength + 1);

                    // Get the destination file path
                    if ((iPos = strSourceDirectory.ToString().LastIndexOf('\\')) != -1)
                    {
                        // Stops through the break once no '\' remains, leaving only the file name.
                        while (iPos != -1)
                        {
                            // Store Folder path seperated by '\'
                            iPos = sSrcMsgFileTempDir.IndexOf('\\');

                            if (iPos == -1)
                                break;

                            sTemp = sSrcMsgFileTempDir.Substring(0, iPos);

                            // A creation failure here is not caught locally and ends the whole
                            // batch.
                            if (!Directory.Exists(strDstPath + "\\" + sTemp))
                            {
                                strDstPath = strDstPath + "\\" + sTemp;
                                DirectoryInfo AllFileDir = Directory.CreateDirectory(strDstPath);
                            }
                            else
                                strDstPath = strDstPath + "\\" + sTemp;

                            // After "A\" is removed from "A\in.msg", only "in.msg" is left, so the
                            // next pass breaks.
                            sSrcMsgFileTempDir = sSrcMsgFileTempDir.Remove(0, iPos + 1);
                        }
                    }

                    // Convert the contact file
                    ReadFolderStructure(iCounter, 9, null, strDstPath, srcMsgFiles[iCounter].ToString(), "");

                }

                // Picks the cancel or done text by blCancel alone; a demo stop still reports done.
                string strMessage;
                if (blCancel == true)
                    strMessage = (string)resourceManager.GetObject("strConversionCancel");
                else
                    strMessage = (string)resourceManager.GetObject("strConversionDone");

                strMessage = strMessage + resourceManager.GetString("strMSGFileFormat") + txtOutput.Text.Trim();

                // The raw output text is used here, while the message uses the trimmed path.
                string strExplorerFolder = txtOutput.Text;

                // Called once, after the loop and before the summary box.
                SignedFileVerify();

                // In demo mode a second box follows this one, even when no file was converted.
                DialogResult result = TopMostMessageBox.Show(strMessage, strMessageBoxCaption);
                if (blDemo)
                {
                    strMessage = (string)resourceManager.GetObject("strDemoLimit");
                    result = TopMostMessageBox.Show(strMessage, strMessageBoxCaption);
                }
                // Opens Explorer only when the output folder exists.
                if (Directory.Exists(strExplorerFolder) == true)
                {
                    Process.Start("explorer.exe", strExplorerFolder);
                }

                try
                {
                    // Whatever GetCaseDbName returns for the trimmed output path is started, and
                    // any failure is ignored.
                    Process.Start(GetCaseDbName(txtOutput.Text.Trim()));
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                // Ends the batch with only the exception message; files after the failing one are
                // not processed.
                DialogResult result = MessageBox.Show(ex.Message);
            }
        }
    }
}
