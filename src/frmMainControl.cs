/*
 * Converts one contact stored as an MSG file into the output format picked by a saving-type code,
 * as part of the main form class. ReadFolderStructure loads the file, flattens its fields into a
 * ContactsClass, and renders them as an HTML card inside a MailMessage that several branches save,
 * append or print. The form fields mbox, blDemo, iConvertedContacts and iSaveFormatIndex carry
 * state between calls: the mbox writer and the folder-level vCard files are opened once per
 * folder, and later calls for the same folder append to them. Every exception is swallowed, so a
 * contact that fails is skipped without notice.
 */
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.Net.Mail;
using System.ComponentModel.Design;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32;


namespace QuadeRio
{
    public partial class frmMainControl : System.Windows.Forms.Form
    {
        /// <summary>
        /// num numbers the contact. It becomes SNo and the suffix or fallback name for output
        /// files: num 7 gives 'Ann_7.msg' or '7.msg'. strTreePath is the MSG file that is read.
        /// folderPath is the output folder, and its last segment names the per-folder mbox and vcf
        /// files. folderInfo_Write is read only when iSavingType is 0. Callers should pass the same
        /// folderPath for every contact of one folder so that the shared mbox writer and the
        /// combined vCard file collect them together.
        /// </summary>
        public void ReadFolderStructure(int num, int iSavingType, Aspose.Email.Storage.Pst.FolderInfo folderInfo_Write, string folderPath, string strTreePath, string strCurrentFolder)
        {
            // This outer try covers the per-folder setup below. An exception there, such as a
            // folder where the mbox or vcf seed cannot be written, ends the call without
            // converting the contact.
            try
            {
                // strVCardTextFile is set only for type 9 and strFolderVcfFile only for type 10.
                // Each later branch reads the variable its own type set, so a setup block and its
                // matching branch must keep the same type code.
                string strVCardTextFile = string.Empty;
                string strFolderVcfFile = string.Empty;
                if (iSavingType == 4)
                {
                    string filNm = string.Empty;
                    // For type 4, all contacts of a folder go into one mbox named after the
                    // folder's last path segment: 'C:\out\Work' gives 'C:\out\Work\Work.mbox'.
                    // Without a backslash, filNm stays empty and the file is just '.mbox' under
                    // folderPath.
                    int last_bSlash = folderPath.LastIndexOf('\\');
                    if (last_bSlash != -1)
                    {
                        filNm = folderPath.Substring(last_bSlash + 1);
                    }
                    string outPutPath = folderPath + "\\" + filNm + ".mbox";
                    // A new writer is opened only when the mbox file is not on disk yet. When the
                    // file already exists, the writer already held in the mbox field is reused.
                    // Disposing the previous writer first releases the file of the folder handled
                    // before this one.
                    if (!System.IO.File.Exists(outPutPath))
                    {
                        if (mbox != null)
                        {
                            mbox.Dispose();
                            mbox = null;
                        }
                        mbox = new Aspose.Email.Storage.Mbox.MboxrdStorageWriter(outPutPath, false);
                    }
                }
                else if (iSavingType == 9)
                {
                    string fName = string.Empty;
                    int last_bSlash = folderPath.LastIndexOf('\\');
                    if (last_bSlash != -1)
                        fName = folderPath.Substring(last_bSlash + 1);
                    // Type 9 writes every contact of the folder into one file named like the mbox:
                    // 'C:\out\Work' gives 'C:\out\Work\Work.vcf'.
                    string outPutPath = folderPath + "\\" + fName + ".vcf";
                    strVCardTextFile = outPutPath;
                    // The file is seeded with the BEGIN:VCARD text once, when it does not exist
                    // yet. Each contact then appends a newline and the text from
                    // GetvCardInformation, so this seed must be written before the first append in
                    // branch 9.
                    if (!System.IO.File.Exists(strVCardTextFile))
                    {
                        string strBegin = "BEGIN:VCARD";
                        System.IO.File.WriteAllText(strVCardTextFile, strBegin, System.Text.Encoding.UTF8);
                    }
                }
                else if (iSavingType == 10)
                {
                    string fName = string.Empty;
                    int last_bSlash = folderPath.LastIndexOf('\\');
                    if (last_bSlash != -1)
                        fName = folderPath.Substring(last_bSlash + 1);
                    // For type 10 only the combined folder file name is computed here. The file
                    // itself is created by the first contact that takes the combined path in
                    // branch 10, by copying that contact's vCard to this name.
                    string outPutPath = folderPath + "\\" + fName + ".vcf";
                    strFolderVcfFile = outPutPath;
                }
                try
                {
                    // In demo mode the method returns once the counter has reached 1. Starting
                    // from 0, this lets exactly one contact through, and every later call produces
                    // no output. The check runs before the counter rises.
                    if (blDemo == true && iConvertedContacts >= 1)
                        return;
                    // The progress display is updated with the new total before the counter is
                    // incremented. Both happen before the MSG is parsed, so a contact whose file
                    // fails to load or convert still counts as transferred.
                    ShowTransferredCount(iConvertedContacts + 1);
                    iConvertedContacts = iConvertedContacts + 1;
                    ContactsClass instance_Contact = new ContactsClass();
                    // ToMapiMessageItem returns the typed item for the MSG. The cast to
                    // MapiContact throws when the file holds another item type, and the inner
                    // catch then drops this contact with no output.
                    Aspose.Email.Mapi.MapiMessage msgMapi = Aspose.Email.Mapi.MapiMessage.FromFile(strTreePath);
                    Aspose.Email.Mapi.MapiContact contact = (Aspose.Email.Mapi.MapiContact)msgMapi.ToMapiMessageItem();

                    // DisplayName and CompanyName are read without their own try blocks. A failure
                    // here skips the whole contact through the inner catch.
                    string strFullName = contact.NameInfo.DisplayName;
                    string strCompany = contact.ProfessionalInfo.CompanyName;
                    string strEmail = string.Empty;
                    string strEmail1 = string.Empty;
                    string strEmail2 = string.Empty;
                    string strEmail3 = string.Empty;
                    // Each optional field is read in its own try block. A missing sub-object, such
                    // as an absent second email entry, then leaves only that field empty instead
                    // of aborting the contact.
                    try
                    {
                        strEmail1 = System.Convert.ToString(contact.ElectronicAddresses.Email1.EmailAddress);
                    }
                    catch
                    {
                    }
                    try
                    {
                        strEmail2 = System.Convert.ToString(contact.ElectronicAddresses.Email2.EmailAddress);
                    }
                    catch
                    {
                    }
                    try
                    {
                        strEmail3 = System.Convert.ToString(contact.ElectronicAddresses.Email3.EmailAddress);
                    }
                    catch
                    {
                    }
                    // A read can leave null in these locals. They are forced to empty strings so
                    // that the equality tests against string.Empty below sort every case.
                    if (strEmail1 == null)
                    {
                        strEmail1 = string.Empty;
                    }
                    if (strEmail2 == null)
                    {
                        strEmail2 = string.Empty;
                    }
                    if (strEmail3 == null)
                    {
                        strEmail3 = string.Empty;
                    }
                    if (strEmail1 != string.Empty && strEmail2 != string.Empty && strEmail3 != string.Empty)
                    {
                        strEmail = System.Convert.ToString(contact.ElectronicAddresses.Email1.EmailAddress) + "," + System.Convert.ToString(contact.ElectronicAddresses.Email2.EmailAddress) + "," + System.Convert.ToString(contact.ElectronicAddresses.Email3.EmailAddress);
                    }
                    else if (strEmail1 != string.Empty && strEmail2 != string.Empty && strEmail3 == string.Empty)
                    {
                        strEmail = System.Convert.ToString(contact.ElectronicAddresses.Email1.EmailAddress) + "," + System.Convert.ToString(contact.ElectronicAddresses.Email2.EmailAddress);
                    }
                    else if (strEmail1 != string.Empty && strEmail2 == string.Empty && strEmail3 != string.Empty)
                    {
                        strEmail = System.Convert.ToString(contact.ElectronicAddresses.Email1.EmailAddress) + "," + System.Convert.ToString(contact.ElectronicAddresses.Email3.EmailAddress);
                    }
                    else if (strEmail1 == string.Empty && strEmail2 != string.Empty && strEmail3 != string.Empty)
                    {
                        strEmail = System.Convert.ToString(contact.ElectronicAddresses.Email2.EmailAddress) + "," + System.Convert.ToString(contact.ElectronicAddresses.Email3.EmailAddress);
                    }
                    else if (strEmail1 != string.Empty && strEmail2 == string.Empty && strEmail3 == string.Empty)
                    {
                        strEmail = System.Convert.ToString(contact.ElectronicAddresses.Email1.EmailAddress);
                    }
                    else if (strEmail1 == string.Empty && strEmail2 != string.Empty && strEmail3 == string.Empty)
                    {
                        strEmail = System.Convert.ToString(contact.ElectronicAddresses.Email2.EmailAddress);
                    }
                    else if (strEmail1 == string.Empty && strEmail2 == string.Empty && strEmail3 != string.Empty)
                    {
                        strEmail = System.Convert.ToString(contact.ElectronicAddresses.Email3.EmailAddress);
                    }
                    else if (strEmail1 == string.Empty && strEmail2 == string.Empty && strEmail3 == string.Empty)
                    {
                        strEmail = string.Empty;
                    }
                    string strWorkTitle = string.Empty;
                    string strWebSite = string.Empty;
                    string strWorkAdd = string.Empty;
                    string strWorkTile1 = string.Empty;
                    string strWorkTile2 = string.Empty;
                    // Title, business home page and work address each fall back to empty on any
                    // exception, independently of one another.
                    try
                    {
                        strWorkTitle = contact.ProfessionalInfo.Title;
                    }
                    catch
                    {
                    }
                    try
                    {
                        strWebSite = contact.PersonalInfo.BusinessHomePage;
                    }
                    catch
                    {
                    }
                    try
                    {
                        strWorkAdd = contact.PhysicalAddresses.WorkAddress.Address;
                    }
                    catch
                    {
                    }
                    try
                    {
                        // The two business numbers are fetched separately so that either can be
                        // missing. They are merged into strWorkTel below.
                        strWorkTile1 = System.Convert.ToString(contact.Telephones.BusinessTelephoneNumber);
                    }
                    catch
                    {
                    }
                    try
                    {
                        strWorkTile2 = System.Convert.ToString(contact.Telephones.Business2TelephoneNumber);
                    }
                    catch
                    {
                    }
                    string strWorkTel = string.Empty;
                    if (strWorkTile1 == null)
                    {
                        strWorkTile1 = string.Empty;
                    }
                    if (strWorkTile2 == null)
                    {
                        strWorkTile2 = string.Empty;
                    }
                    // Present business numbers are joined with ' & ': '111' and '222' give '111 &
                    // 222', and a lone second number '222' gives '222'. The last test is a plain
                    // if rather than else-if, but its condition excludes the two cases above, so
                    // at most one assignment runs. With both empty, strWorkTel stays empty.
                    if (strWorkTile1 != string.Empty && strWorkTile2 != string.Empty)
                    {
                        strWorkTel = System.Convert.ToString(contact.Telephones.BusinessTelephoneNumber) + " & " + contact.Telephones.Business2TelephoneNumber;
                    }
                    else if (strWorkTile1 == string.Empty && strWorkTile2 != string.Empty)
                    {
                        strWorkTel = System.Convert.ToString(contact.Telephones.Business2TelephoneNumber);
                    }
                    if (strWorkTile1 != string.Empty && strWorkTile2 == string.Empty)
                    {
                        strWorkTel = System.Convert.ToString(contact.Telephones.BusinessTelephoneNumber);
                    }
                    string strHomeTile1 = string.Empty;
                    string strHomeTile2 = string.Empty;
                    try
                    {
                        strHomeTile1 = contact.Telephones.HomeTelephoneNumber;
                    }
                    catch
                    {
                    }
                    try
                    {
                        strHomeTile2 = contact.Telephones.Home2TelephoneNumber;
                    }
                    catch
                    {
                    }
                    if (strHomeTile1 == null)
                    {
                        strHomeTile1 = string.Empty;
                    }
                    if (strHomeTile2 == null)
                    {
                        strHomeTile2 = string.Empty;
                    }
                    string strHomeTel = string.Empty;
                    // Home numbers follow the same ' & ' rule as the business numbers. With both
                    // empty, strHomeTel stays empty.
                    if (strHomeTile1 != string.Empty && strHomeTile2 != string.Empty)
                    {
                        strHomeTel = System.Convert.ToString(contact.Telephones.HomeTelephoneNumber) + " & " + System.Convert.ToString(contact.Telephones.Home2TelephoneNumber);
                    }
                    else if (strHomeTile1 != string.Empty && strHomeTile2 == string.Empty)
                    {
                        strHomeTel = System.Convert.ToString(contact.Telephones.HomeTelephoneNumber);
                    }
                    else if (strHomeTile1 == string.Empty && strHomeTile2 != string.Empty)
                    {
                        strHomeTel = System.Convert.ToString(contact.Telephones.Home2TelephoneNumber);
                    }
                    string strFaxHome = string.Empty;
                    string strCellTele = string.Empty;
                    string strHomeAdd = string.Empty;
                    try
                    {
                        // The business fax number feeds BusinessFaxNo and the card's 'Fax No:'
                        // row.
                        strFaxHome = contact.ElectronicAddresses.BusinessFax.FaxNumber;
                    }
                    catch
                    {
                    }
                    try
                    {
                        strCellTele = contact.Telephones.MobileTelephoneNumber;
                    }
                    catch
                    {
                    }
                    try
                    {
                        strHomeAdd = contact.PhysicalAddresses.HomeAddress.Address;
                    }
                    catch
                    {
                    }
                    // Any field that is null or only whitespace becomes an empty string, so the
                    // concatenations and Trim calls below never meet null. Non-blank values keep
                    // their inner spacing. Apart from name and company, which are trimmed below,
                    // they also keep their outer whitespace.
                    if (strFullName == null || strFullName.Trim() == string.Empty)
                        strFullName = "";
                    if (strCompany == null || strCompany.Trim() == string.Empty)
                        strCompany = "";
                    if (strEmail == null || strEmail.Trim() == string.Empty)
                        strEmail = "";
                    if (strWorkTitle == null || strWorkTitle.Trim() == string.Empty)
                        strWorkTitle = "";
                    if (strEmail == null || strEmail.Trim() == string.Empty)
                        strEmail = "";
                    if (strWebSite == null || strWebSite.Trim() == string.Empty)
                        strWebSite = "";
                    if (strWorkAdd == null || strWorkAdd.Trim() == string.Empty)
                        strWorkAdd = "";
                    if (strWorkAdd == null || strWorkAdd.Trim() == string.Empty)
                        strWorkAdd = "";
                    if (strWorkTel == null || strWorkTel.Trim() == string.Empty)
                        strWorkTel = "";
                    if (strWebSite == null || strWebSite.Trim() == string.Empty)
                        strWebSite = "";
                    if (strHomeTel == null || strHomeTel.Trim() == string.Empty)
                        strHomeTel = "";
                    if (strFaxHome == null || strFaxHome.Trim() == string.Empty)
                        strFaxHome = "";
                    if (strCellTele == null || strCellTele.Trim() == string.Empty)
                        strCellTele = "";
                    if (strHomeAdd == null || strHomeAdd.Trim() == string.Empty)
                        strHomeAdd = "";
                    // The card text below is read from this ContactsClass instance, not from the
                    // contact. SNo takes the caller's sequence number as text.
                    instance_Contact.SNo = num.ToString();
                    instance_Contact.FullName = strFullName.Trim();
                    instance_Contact.Company = strCompany.Trim();
                    instance_Contact.Email = strEmail;
                    instance_Contact.JobTitle = strWorkTitle;
                    instance_Contact.WebPageAddress = strWebSite;
                    instance_Contact.BusinessAddress = strWorkAdd;
                    instance_Contact.BusinessPhoneNo = strWorkTel;
                    instance_Contact.HomePhoneNo = strHomeTel;
                    instance_Contact.BusinessFaxNo = strFaxHome;
                    instance_Contact.BusinessFaxNo = strFaxHome;
                    instance_Contact.MobilePhoneNo = strCellTele;
                    instance_Contact.HomeAddress = strHomeAdd;
                    // The contact is written to a fixed temp MSG and reloaded as a MailMessage,
                    // which gives aspMsg for the EML, MBOX, HTML and PDF outputs. getMsg is a
                    // Unicode MAPI view of that message, used for its first attachment and for
                    // output names. Any old temp file is deleted first, because every call reuses
                    // this same name.
                    string tempPath = System.IO.Path.GetTempPath();
                    tempPath = tempPath + "\\TEMPfile.msg";
                    if (System.IO.File.Exists(tempPath))
                        System.IO.File.Delete(tempPath);
                    contact.Save(tempPath, Aspose.Email.Mapi.ContactSaveFormat.Msg);
                    var aspMsg = Aspose.Email.MailMessage.Load(tempPath);
                    Aspose.Email.Mapi.MapiMessage getMsg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(aspMsg, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);



                    StringBuilder stringMsg = new StringBuilder();
                    stringMsg.Append("<html>");
                    stringMsg.Append("<body>");
                    try
                    {
                        // Only the first attachment is extracted: it is saved in the temp folder
                        // and the loop breaks at once. If the file landed, the card opens with a
                        // 94 by 94 image pointing at that local path, plus a separator image
                        // referenced by a bare relative name.
                        if (getMsg.Attachments.Count > 0)
                        {
                            string FileLoc = string.Empty;
                            foreach (Aspose.Email.Mapi.MapiAttachment attach in getMsg.Attachments)
                            {
                                FileLoc = System.IO.Path.GetTempPath();
                                // GetFileName strips any directory part of the attachment's long
                                // name, so the copy goes directly into the temp folder.
                                FileLoc = FileLoc + System.IO.Path.GetFileName(attach.LongFileName);
                                if (System.IO.File.Exists(FileLoc))
                                    System.IO.File.Delete(FileLoc);
                                attach.Save(FileLoc);
                                break;
                            }
                            if (System.IO.File.Exists(FileLoc))
                            {
                                stringMsg.Append("<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" width=\"799px\">");
                                stringMsg.Append("<tbody><tr>");
                                stringMsg.Append("<td><img src=\"" + FileLoc + "\" width=\"94\" height=\"94\" /></td>");
                                stringMsg.Append("<td><img src=\"card-template-separator.GIF\" /></td>");
                                stringMsg.Append("</tr></tbody></table>");
                            }
                        }
                    }
                    catch
                    {
                    }


                    // The card is a stack of 799px tables: one for the bold name, then one
                    // label/value row per field. An empty field still gets its row, with an empty
                    // value. Values are inserted into the markup as they are, except the email
                    // value.
                    stringMsg.Append("<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" width=\"799px\">");
                    stringMsg.Append("<tbody><tr><td style=\"padding-left: 0px;\">");
                    stringMsg.Append("<div style=\"font-family: verdana; color: rgb(0, 51, 153); font-size: 9pt;\"><strong>" + instance_Contact.FullName);
                    stringMsg.Append("</strong></div></td>");
                    stringMsg.Append("</tr></tbody></table>");

                    stringMsg.Append("<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" width=\"799px\">");
                    stringMsg.Append("<tbody><tr><td style=\"padding-left: 0px;\">");
                    stringMsg.Append("<div style=\"font-family: verdana; font-size: 11px;\"><strong>Email:</strong></div></td><td><div style=\"font-family: verdana; color: rgb(0, 51, 153); font-size: 9.5pt;\"><strong>" + instance_Contact.Email.Replace("<", "&lt;").Replace(">", "&gt;"));
                    stringMsg.Append("</strong></div></td>");
                    stringMsg.Append("</tr></tbody></table>");

                    stringMsg.Append("<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" width=\"799px\">");
                    stringMsg.Append("<tbody><tr><td style=\"padding-left: 0px;\">");
                    stringMsg.Append("<div style=\"font-family: verdana; font-size: 11px;\"><strong>Company Name:</strong></div></td><td><div style=\"font-family: verdana; color: rgb(0, 51, 153); font-size: 9.5pt;\"><strong>" + instance_Contact.Company);
                    stringMsg.Append("</strong></div></td>");
                    stringMsg.Append("</tr></tbody></table>");

                    stringMsg.Append("<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" width=\"799px\">");
                    stringMsg.Append("<tbody><tr><td style=\"padding-left: 0px;\">");
                    stringMsg.Append("<div style=\"font-family: verdana; font-size: 11px;\"><strong>Job Title:</strong></div></td><td><div style=\"font-family: verdana; color: rgb(0, 51, 153); font-size: 9.5pt;\"><strong>" + instance_Contact.JobTitle);
                    stringMsg.Append("</strong></div></td>");
                    stringMsg.Append("</tr></tbody></table>");

                    stringMsg.Append("<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" width=\"799px\">");
                    stringMsg.Append("<tbody><tr><td style=\"padding-left: 0px;\">");
                    stringMsg.Append("<div style=\"font-family: verdana; font-size: 11px;\"><strong>Web Page:</strong></div></td><td><div style=\"font-family: verdana; color: rgb(0, 51, 153); font-size: 9.5pt;\"><strong>" + instance_Contact.WebPageAddress);
                    stringMsg.Append("</strong></div></td>");
                    stringMsg.Append("</tr></tbody></table>");

                    stringMsg.Append("<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" width=\"799px\">");
                    stringMsg.Append("<tbody><tr><td style=\"padding-left: 0px;\">");
                    stringMsg.Append("<div style=\"font-family: verdana; font-size: 11px;\"><strong>Business Address:</strong></div></td><td><div style=\"font-family: verdana; color: rgb(0, 51, 153); font-size: 9.5pt;\"><strong>" + instance_Contact.BusinessAddress);
                    stringMsg.Append("</strong></div></td>");
                    stringMsg.Append("</tr></tbody></table>");

                    stringMsg.Append("<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" width=\"799px\">");
                    stringMsg.Append("<tbody><tr><td style=\"padding-left: 0px;\">");
                    stringMsg.Append("<div style=\"font-family: verdana; font-size: 11px;\"><strong>Business P No:</strong></div></td><td><div style=\"font-family: verdana; color: rgb(0, 51, 153); font-size: 9.5pt;\"><strong>" + instance_Contact.BusinessPhoneNo);
                    stringMsg.Append("</strong></div></td>");
                    stringMsg.Append("</tr></tbody></table>");

                    stringMsg.Append("<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" width=\"799px\">");
                    stringMsg.Append("<tbody><tr><td style=\"padding-left: 0px;\">");
                    stringMsg.Append("<div style=\"font-family: verdana; font-size: 11px;\"><strong>Home P No:</strong></div></td><td><div style=\"font-family: verdana; color: rgb(0, 51, 153); font-size: 9.5pt;\"><strong>" + instance_Contact.HomePhoneNo);
                    stringMsg.Append("</strong></div></td>");
                    stringMsg.Append("</tr></tbody></table>");

                    stringMsg.Append("<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" width=\"799px\">");
                    stringMsg.Append("<tbody><tr><td style=\"padding-left: 0px;\">");
                    stringMsg.Append("<div style=\"font-family: verdana; font-size: 11px;\"><strong>Fax No:</strong></div></td><td><div style=\"font-family: verdana; color: rgb(0, 51, 153); font-size: 9.5pt;\"><strong>" + instance_Contact.BusinessFaxNo);
                    stringMsg.Append("</strong></div></td>");
                    stringMsg.Append("</tr></tbody></table>");

                    stringMsg.Append("<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" width=\"799px\">");
                    stringMsg.Append("<tbody><tr><td style=\"padding-left: 0px;\">");
                    stringMsg.Append("<div style=\"font-family: verdana; font-size: 11px;\"><strong>Mobile P No:</strong></div></td><td><div style=\"font-family: verdana; color: rgb(0, 51, 153); font-size: 9.5pt;\"><strong>" + instance_Contact.MobilePhoneNo);
                    stringMsg.Append("</strong></div></td>");
                    stringMsg.Append("</tr></tbody></table>");

                    stringMsg.Append("<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" width=\"799px\">");
                    stringMsg.Append("<tbody><tr><td style=\"padding-left: 0px;\">");
                    stringMsg.Append("<div style=\"font-family: verdana; font-size: 11px;\"><strong>Other Address:</strong></div></td><td><div style=\"font-family: verdana; color: rgb(0, 51, 153); font-size: 9.5pt;\"><strong>" + instance_Contact.HomeAddress);
                    stringMsg.Append("</strong></div></td>");
                    stringMsg.Append("</tr></tbody></table>");
                    stringMsg.Append("</body></html>");
                    // HtmlBody replaces the loaded body with the card. Each of the three message
                    // updates has its own catch, so one failing does not stop the others or the
                    // save below.
                    try
                    {
                        aspMsg.HtmlBody = stringMsg.ToString();
                    }
                    catch
                    {
                    }

                    try
                    {
                        // The cast converts the comma-joined email string into a recipient
                        // collection. If the conversion throws, for instance on an empty string,
                        // the exception is ignored and To keeps what the temp MSG carried.
                        aspMsg.To = (Aspose.Email.MailAddressCollection)instance_Contact.Email;
                    }
                    catch
                    {
                    }
                    try
                    {
                        // The message date is set to midnight of the current local day, not to any
                        // date stored in the contact.
                        aspMsg.Date = DateTime.Today;
                    }
                    catch
                    {
                    }
                    if (iSavingType == 0)
                    {
                        string strPSTEMLIds = folderInfo_Write.AddMapiMessageItem(contact);
                    }
                    else if (iSavingType == 1)
                    {
                        // Output paths follow a pattern shared by several branches:
                        // GetOutputFileName's name plus the extension, with '_' and num appended
                        // if that file exists. File.Create followed by Close probes the path. If
                        // the probe file exists, it is deleted and the name is kept. Otherwise, as
                        // when Create throws on characters the file system rejects, the name falls
                        // back to num alone. Example with 'C:\out', 'Ann' and num 7:
                        // 'C:\out\Ann.msg', or 'C:\out\Ann_7.msg' if taken, or 'C:\out\7.msg'.
                        string fName = string.Empty;
                        string Filenametopdf = string.Empty;
                        fName = GetOutputFileName(getMsg, aspMsg, num, strTreePath);
                        Filenametopdf = folderPath + "\\" + fName + ".msg";
                        if (System.IO.File.Exists(Filenametopdf))
                        {
                            Filenametopdf = string.Empty;
                            Filenametopdf = folderPath + "\\" + fName + "_" + num + ".msg";
                        }
                        try
                        {
                            System.IO.File.Create(Filenametopdf).Close();
                        }
                        catch
                        {
                        }
                        if (System.IO.File.Exists(Filenametopdf))
                            System.IO.File.Delete(Filenametopdf);
                        else
                            Filenametopdf = folderPath + "\\" + num.ToString() + ".msg";
                        contact.Save(Filenametopdf, Aspose.Email.Mapi.ContactSaveFormat.Msg);
                    }
                    else if (iSavingType == 3)
                    {
                        // Type 3 depends on the form's iSaveFormatIndex. The value 8 saves the
                        // card message as one MHTML file; any other value saves HTML with a header
                        // table placed in front.
                        if (iSaveFormatIndex == 8)
                        {
                            string fName = string.Empty;
                            string Filenametopdf = string.Empty;
                            fName = GetOutputFileName(getMsg, aspMsg, num, strTreePath);
                            Filenametopdf = folderPath + "\\" + fName + ".MHTML";
                            if (System.IO.File.Exists(Filenametopdf))
                            {
                                Filenametopdf = string.Empty;
                                Filenametopdf = folderPath + "\\" + fName + "_" + num + ".MHTML";
                            }
                            try
                            {
                                System.IO.File.Create(Filenametopdf).Close();
                            }
                            catch
                            {
                            }
                            if (System.IO.File.Exists(Filenametopdf))
                                System.IO.File.Delete(Filenametopdf);
                            else
                                Filenametopdf = folderPath + "\\" + num.ToString() + ".MHTML";
                            // DefaultMhtml writes the message as MHTML to the probed path. No
                            // header table is added in this branch.
                            aspMsg.Save(Filenametopdf, Aspose.Email.SaveOptions.DefaultMhtml);
                        }
                        else
                        {
                            string File_Path = folderPath + "\\temp" + num.ToString() + ".msg";
                            try
                            {
                                // The body encoding is set to UTF-8 before the HTML save, matching
                                // the UTF-8 decoding of the saved bytes below.
                                aspMsg.BodyEncoding = System.Text.Encoding.UTF8;
                            }
                            catch
                            {
                            }
                            try
                            {
                                string fName = string.Empty;
                                string Filenametopdf = string.Empty;
                                fName = GetOutputFileName(getMsg, aspMsg, num, strTreePath);
                                // The HTML output uses the same probe-and-fallback naming, with
                                // '.html'.
                                Filenametopdf = folderPath + "\\" + fName + ".html";
                                if (System.IO.File.Exists(Filenametopdf))
                                {
                                    Filenametopdf = string.Empty;
                                    Filenametopdf = folderPath + "\\" + fName + "_" + num + ".html";
                                }
                                try
                                {
                                    System.IO.File.Create(Filenametopdf).Close();
                                }
                                catch
                                {
                                }
                                if (System.IO.File.Exists(Filenametopdf))
                                    System.IO.File.Delete(Filenametopdf);
                                else
                                    Filenametopdf = folderPath + "\\" + num.ToString() + ".html";
                                // The message is first saved as HTML to its final path. It is then
                                // read back as bytes so that a header table can be placed in front
                                // of that content, and the file is overwritten at the end of this
                                // block.
                                aspMsg.Save(Filenametopdf, Aspose.Email.SaveOptions.DefaultHtml);
                                if (System.IO.File.Exists(File_Path))
                                    System.IO.File.Delete(File_Path);
                                byte[] getfileBytes = System.IO.File.ReadAllBytes(Filenametopdf);
                                var getMsg11 = Aspose.Email.Mapi.MapiMessage.FromMailMessage(aspMsg, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);
                                string strDate = string.Empty;
                                try
                                {
                                    strDate = getMsg.DeliveryTime.ToString();
                                }
                                catch
                                {
                                    strDate = aspMsg.Date.ToString();
                                }

                                string strCc = string.Empty;
                                try
                                {
                                    if (aspMsg.CC.Count > 0)
                                        strCc = aspMsg.CC.ToString();
                                }
                                catch
                                {
                                }
                                string attArr = string.Empty;
                                // Attachment names come from a Unicode MAPI conversion of aspMsg:
                                // LongFileName, else DisplayName, else FileName. Each present name
                                // ends in ';', for example 'a.pdf;b.png;'. An attachment whose
                                // three names are all null adds nothing.
                                foreach (Aspose.Email.Mapi.MapiAttachment attach in getMsg11.Attachments)
                                {
                                    string strFileName = string.Empty;
                                    if (attach.LongFileName != null)
                                        strFileName = attach.LongFileName;
                                    else if (attach.DisplayName != null)
                                        strFileName = attach.DisplayName;
                                    else if (attach.FileName != null)
                                        strFileName = attach.FileName;
                                    if (strFileName.Length > 0)
                                    {
                                        attArr = attArr + strFileName;
                                        attArr = attArr + ";";
                                    }
                                }

                                string msg = string.Empty;
                                string sSubject = string.Empty;
                                string sValue = string.Empty;
                                try
                                {
                                    sSubject = "EmailData";
                                }
                                catch
                                {
                                }
                                // The header starts with a full-width teal banner showing
                                // 'EmailData'. The rows after it are added only when their value
                                // is non-empty.
                                msg = "<table width=\"100%\"> " + "<tr><td bgcolor=#008080 align=center colspan=2><font color=white><h1>" + sSubject + "</h1></td></tr>";
                                try
                                {
                                    // The Sent row uses the MAPI delivery time and falls back to
                                    // aspMsg.Date only when the delivery-time text is empty. An
                                    // exception from either read leaves the row out.
                                    if (getMsg.DeliveryTime.ToString().Length > 0)
                                        msg = msg + "<tr><td><STRONG>" + "Sent:" + "</STRONG>&nbsp; </td>" + "<td>" + getMsg.DeliveryTime.ToString() + "</td></tr>";
                                    else if (aspMsg.Date.ToString().Length > 0)
                                        msg = msg + "<tr><td><STRONG>" + "Sent:" + "</STRONG>&nbsp; </td>" + "<td>" + aspMsg.Date.ToString() + "</td></tr>";
                                }
                                catch
                                {
                                }
                                try
                                {
                                    // From, To, Cc and Bcc have < and > escaped before insertion,
                                    // because their text can carry addresses in angle brackets.
                                    // The Cc and Bcc rows appear only when the collection has
                                    // entries.
                                    if (aspMsg.From.ToString().Length > 0)
                                    {
                                        sValue = aspMsg.From.ToString();
                                        sValue = sValue.Replace("<", "&lt;");
                                        sValue = sValue.Replace(">", "&gt;");
                                        msg = msg + "<tr><td><STRONG>" + "From:</STRONG>&nbsp;</td>" + "<td>" + sValue + "</td></tr>";
                                    }
                                }
                                catch
                                {
                                }
                                try
                                {
                                    if (aspMsg.To.ToString().Length > 0)
                                    {
                                        sValue = aspMsg.To.ToString();
                                        sValue = sValue.Replace("<", "&lt;");
                                        sValue = sValue.Replace(">", "&gt;");
                                        msg = msg + "<tr><td><STRONG>" + "To:</STRONG>&nbsp;</td><td>" + sValue + "</td></tr>";
                                    }
                                }
                                catch
                                {
                                }
                                try
                                {
                                    if (aspMsg.CC.Count > 0)
                                    {
                                        sValue = aspMsg.CC.ToString();
                                        sValue = sValue.Replace("<", "&lt;");
                                        sValue = sValue.Replace(">", "&gt;");
                                        msg = msg + "<tr><td><STRONG>" + "Cc:</STRONG>&nbsp;</td><td>" + sValue + "</td></tr>";
                                    }
                                }
                                catch
                                {
                                }
                                try
                                {
                                    if (aspMsg.Bcc.Count > 0)
                                    {
                                        sValue = aspMsg.Bcc.ToString();
                                        sValue = sValue.Replace("<", "&lt;");
                                        sValue = sValue.Replace(">", "&gt;");
                                        msg = msg + "<tr><td><STRONG>" + "Bcc:</STRONG>&nbsp;</td><td>" + sValue + "</td></tr>";
                                    }
                                }
                                catch
                                {
                                }
                                try
                                {
                                    if (aspMsg.Subject.ToString().Length > 0)
                                    {
                                        msg = msg + "<tr><td><STRONG>" + "Subject:</STRONG>&nbsp;</td>" + "<td>" + aspMsg.Subject.ToString() + "</td></tr>";
                                        fName = aspMsg.Subject.ToString();
                                        fName = fName.Replace(":", "_");
                                        fName = fName.Replace("*", "_");
                                        fName = fName.Replace("?", "_");
                                        fName = fName.Replace(">", "_");
                                        fName = fName.Replace("<", "_");
                                        fName = fName.Replace("|", "_");
                                        fName = fName.Replace("\"", "_");
                                        fName = fName.Replace("\\", "_");
                                        fName = fName.Replace("/", "_");
                                        fName = fName.Replace("\t", "_");
                                        fName = fName.Replace("\n", "_");
                                    }
                                }
                                catch
                                {
                                }
                                // The attachments row lists names only; this branch does not write
                                // the attachment files themselves.
                                if (attArr.Length > 0)
                                    msg = msg + "<tr><td><STRONG>" + "Attachments:</STRONG>&nbsp;</td>" + "<td>" + attArr.ToString() + "</td></tr>";
                                // The final file is the header table, a newline, and then the
                                // whole HTML that was saved above, decoded and re-encoded as
                                // UTF-8. WriteAllBytes overwrites that saved file.
                                msg += Environment.NewLine;
                                msg += System.Text.Encoding.UTF8.GetString(getfileBytes);
                                msg += "</html>";
                                System.IO.File.WriteAllBytes(Filenametopdf, System.Text.Encoding.UTF8.GetBytes(msg));
                            }
                            catch
                            {
                            }
                        }
                    }
                    else if (iSavingType == 2)
                    {
                        string fName = string.Empty;
                        string Filenameeml = string.Empty;
                        fName = GetOutputFileName(getMsg, aspMsg, num, strTreePath);
                        // EML names use the same probe-and-fallback pattern with '.eml'.
                        Filenameeml = folderPath + "\\" + fName + ".eml";
                        if (System.IO.File.Exists(Filenameeml))
                        {
                            Filenameeml = string.Empty;
                            Filenameeml = folderPath + "\\" + fName + "_" + num + ".eml";
                        }
                        try
                        {
                            System.IO.File.Create(Filenameeml).Close();
                        }
                        catch
                        {
                        }
                        if (System.IO.File.Exists(Filenameeml))
                            System.IO.File.Delete(Filenameeml);
                        else
                            Filenameeml = folderPath + "\\" + num.ToString() + ".eml";
                        // When iSaveFormatIndex is 4, the name gets an extra '.OLD', so
                        // 'C:\out\Ann.eml' is saved as 'C:\out\Ann.eml.OLD'. The existence check
                        // above looked only at the name without this suffix.
                        if (iSaveFormatIndex == 4)
                            Filenameeml = Filenameeml + ".OLD";
                        aspMsg.Save(Filenameeml, Aspose.Email.SaveOptions.DefaultEml);
                    }
                    else if (iSavingType == 4)
                    {
                        // Type 4 appends the card message through the writer held in the mbox
                        // field, which the folder setup at the top opened. The call relies on that
                        // field being set.
                        mbox.WriteMessage(aspMsg);
                    }
                    else if (iSavingType == 5)
                    {
                        // Type 5 produces a PDF in several steps. The message is saved as a
                        // temporary HTML file, given the same header table as type 3, and rendered
                        // with NReco. The result is then opened with iTextSharp so each attachment
                        // can be embedded in the PDF.
                        string File_Path = folderPath + "\\temp" + num.ToString() + ".msg";
                        try
                        {
                            aspMsg.BodyEncoding = System.Text.Encoding.UTF8;
                        }
                        catch
                        {
                        }
                        try
                        {
                            // The temp HTML sits in folderPath with num in its name, for example
                            // 'C:\out\temp7.html'. It is deleted at the end of this block, once
                            // the PDF is done.
                            string fName_pdf = folderPath + "\\temp" + num.ToString() + ".html";
                            aspMsg.Save(fName_pdf, Aspose.Email.SaveOptions.DefaultHtml);
                            if (System.IO.File.Exists(File_Path))
                                System.IO.File.Delete(File_Path);
                            byte[] getfileBytes = System.IO.File.ReadAllBytes(fName_pdf);
                            var getMsg11 = Aspose.Email.Mapi.MapiMessage.FromMailMessage(aspMsg, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);
                            string strDate = string.Empty;
                            try
                            {
                                strDate = getMsg.DeliveryTime.ToString();
                            }
                            catch
                            {
                                strDate = aspMsg.Date.ToString();
                            }
                            string strCc = string.Empty;
                            try
                            {
                                if (aspMsg.CC.Count > 0)
                                    strCc = aspMsg.CC.ToString();
                            }
                            catch
                            {
                            }
                            string attArr = string.Empty;
                            foreach (Aspose.Email.Mapi.MapiAttachment attach in getMsg11.Attachments)
                            {
                                string strFileName = string.Empty;
                                if (attach.LongFileName != null)
                                    strFileName = attach.LongFileName;
                                else if (attach.DisplayName != null)
                                    strFileName = attach.DisplayName;
                                else if (attach.FileName != null)
                                    strFileName = attach.FileName;
                                if (strFileName.Length > 0)
                                {
                                    attArr = attArr + strFileName;
                                    attArr = attArr + ";";
                                }
                            }

                            string msg = string.Empty;
                            string sSubject = string.Empty;
                            string fName = string.Empty;
                            string sValue = string.Empty;
                            try
                            {
                                sSubject = "EmailData";
                            }
                            catch
                            {
                            }
                            msg = "<table width=\"100%\"> " + "<tr><td bgcolor=#008080 align=center colspan=2><font color=white><h1>" + sSubject + "</h1></td></tr>";
                            try
                            {
                                if (getMsg.DeliveryTime.ToString().Length > 0)
                                    msg = msg + "<tr><td><STRONG>" + "Sent:" + "</STRONG>&nbsp; </td>" + "<td>" + getMsg.DeliveryTime.ToString() + "</td></tr>";
                                else if (aspMsg.Date.ToString().Length > 0)
                                    msg = msg + "<tr><td><STRONG>" + "Sent:" + "</STRONG>&nbsp; </td>" + "<td>" + aspMsg.Date.ToString() + "</td></tr>";
                            }
                            catch
                            {
                            }
                            try
                            {
                                if (aspMsg.From.ToString().Length > 0)
                                {
                                    sValue = aspMsg.From.ToString();
                                    sValue = sValue.Replace("<", "&lt;");
                                    sValue = sValue.Replace(">", "&gt;");
                                    msg = msg + "<tr><td><STRONG>" + "From:</STRONG>&nbsp;</td>" + "<td>" + sValue + "</td></tr>";
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                if (aspMsg.To.ToString().Length > 0)
                                {
                                    sValue = aspMsg.To.ToString();
                                    sValue = sValue.Replace("<", "&lt;");
                                    sValue = sValue.Replace(">", "&gt;");
                                    msg = msg + "<tr><td><STRONG>" + "To:</STRONG>&nbsp;</td><td>" + sValue + "</td></tr>";
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                if (aspMsg.CC.Count > 0)
                                {
                                    sValue = aspMsg.CC.ToString();
                                    sValue = sValue.Replace("<", "&lt;");
                                    sValue = sValue.Replace(">", "&gt;");
                                    msg = msg + "<tr><td><STRONG>" + "Cc:</STRONG>&nbsp;</td><td>" + sValue + "</td></tr>";
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                if (aspMsg.Bcc.Count > 0)
                                {
                                    sValue = aspMsg.Bcc.ToString();
                                    sValue = sValue.Replace("<", "&lt;");
                                    sValue = sValue.Replace(">", "&gt;");
                                    msg = msg + "<tr><td><STRONG>" + "Bcc:</STRONG>&nbsp;</td><td>" + sValue + "</td></tr>";
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                if (aspMsg.Subject.ToString().Length > 0)
                                {
                                    msg = msg + "<tr><td><STRONG>" + "Subject:</STRONG>&nbsp;</td>" + "<td>" + aspMsg.Subject.ToString() + "</td></tr>";
                                    fName = aspMsg.Subject.ToString();
                                    fName = fName.Replace(":", "_");
                                    fName = fName.Replace("*", "_");
                                    fName = fName.Replace("?", "_");
                                    fName = fName.Replace(">", "_");
                                    fName = fName.Replace("<", "_");
                                    fName = fName.Replace("|", "_");
                                    fName = fName.Replace("\"", "_");
                                    fName = fName.Replace("\\", "_");
                                    fName = fName.Replace("/", "_");
                                    fName = fName.Replace("\t", "_");
                                    fName = fName.Replace("\n", "_");
                                }
                            }
                            catch
                            {
                            }
                            if (attArr.Length > 0)
                                msg = msg + "<tr><td><STRONG>" + "Attachments:</STRONG>&nbsp;</td>" + "<td>" + attArr.ToString() + "</td></tr>";
                            msg += Environment.NewLine;
                            msg += System.Text.Encoding.UTF8.GetString(getfileBytes);
                            msg += "</html>";

                            // The header is written back into the temp HTML. That is the file
                            // NReco renders, so the header appears at the top of the PDF.
                            System.IO.File.WriteAllBytes(fName_pdf, System.Text.Encoding.UTF8.GetBytes(msg));
                            string fName11 = string.Empty;
                            string Filenametopdf = string.Empty;
                            fName11 = GetOutputFileName(getMsg, aspMsg, num, strTreePath);
                            // The final name ends in '_preview.pdf', with '_' and num inserted on
                            // a collision, and 'num_preview.pdf' as the probe fallback.
                            Filenametopdf = folderPath + "\\" + fName11 + "_preview.pdf";
                            if (System.IO.File.Exists(Filenametopdf))
                            {
                                Filenametopdf = string.Empty;
                                Filenametopdf = folderPath + "\\" + fName11 + "_" + num + "_preview.pdf";
                            }
                            try
                            {
                                System.IO.File.Create(Filenametopdf).Close();
                            }
                            catch
                            {
                            }
                            if (System.IO.File.Exists(Filenametopdf))
                                System.IO.File.Delete(Filenametopdf);
                            else
                                Filenametopdf = folderPath + "\\" + num.ToString() + "_preview.pdf";

                            // Without attachments, NReco renders straight to the final path. With
                            // attachments, it renders to 'tempfile_preview.pdf' in the folder
                            // instead. The stamper below reads that file while writing a separate
                            // merged file, and the merged file later becomes the final PDF.
                            string TempFilenametopdf = Filenametopdf;
                            if (getMsg11.Attachments.Count > 0)
                                TempFilenametopdf = folderPath + "\\" + "tempfile" + "_preview.pdf";
                            var htmltoPdf = new NReco.PdfGenerator.HtmlToPdfConverter();
                            try
                            {
                                htmltoPdf.GeneratePdfFromFile(fName_pdf, null, TempFilenametopdf);
                            }
                            catch
                            {
                            }
                            // If the first render left no file, the HTML is copied to the system
                            // temp folder as tempfile.html and rendered there. The resulting PDF
                            // is then copied back to the intended path. An exception in this retry
                            // ends the type 5 branch through its outer catch.
                            if (!System.IO.File.Exists(TempFilenametopdf))
                            {
                                string copyVCT = System.IO.Path.GetTempPath();
                                string tempFileName1 = System.IO.Path.GetTempPath();
                                tempFileName1 = tempFileName1 + "tempfile" + "_preview.pdf";
                                copyVCT = copyVCT + "tempfile" + ".html";
                                if (System.IO.File.Exists(fName_pdf))
                                    System.IO.File.Copy(fName_pdf, copyVCT, true);
                                htmltoPdf.GeneratePdfFromFile(copyVCT, null, tempFileName1);
                                if (System.IO.File.Exists(tempFileName1))
                                    System.IO.File.Copy(tempFileName1, TempFilenametopdf, true);
                                System.IO.File.Delete(copyVCT);
                                System.IO.File.Delete(tempFileName1);
                            }
                            // PdfStamper copies the rendered PDF into 'MERGEPD_preview.pdf' in the
                            // output folder. This happens with or without attachments; without
                            // attachments the copy is removed below.
                            string mergefolder = folderPath + "\\" + "MERGEPD_preview.pdf";
                            var reader1 = new iTextSharp.text.pdf.PdfReader(TempFilenametopdf);
                            var fileStrStream = new System.IO.FileStream(mergefolder, System.IO.FileMode.Create);
                            var stamper = new iTextSharp.text.pdf.PdfStamper(reader1, fileStrStream);
                            var writer = stamper.Writer;
                            // Each attachment is saved into folderPath under its bare file name,
                            // prefixed with num and '_' if that name exists. It is embedded into
                            // the stamped PDF as a file attachment and then deleted. A failure on
                            // one attachment is caught, so the others are still embedded.
                            foreach (Aspose.Email.Mapi.MapiAttachment attach in getMsg11.Attachments)
                            {
                                string strFileName = string.Empty;
                                if (attach.LongFileName != null)
                                    strFileName = attach.LongFileName;
                                else if (attach.DisplayName != null)
                                    strFileName = attach.DisplayName;
                                else if (attach.FileName != null)
                                    strFileName = attach.FileName;
                                try
                                {
                                    if (strFileName != null)
                                    {
                                        strFileName = System.IO.Path.GetFileName(strFileName);
                                        string tempFilename = folderPath + "\\" + strFileName;
                                        if (System.IO.File.Exists(tempFilename))
                                            tempFilename = folderPath + "\\" + num.ToString() + "_" + strFileName;
                                        attach.Save(tempFilename);
                                        var fileSpec = iTextSharp.text.pdf.PdfFileSpecification.FileEmbedded(writer, tempFilename, tempFilename, null);
                                        writer.AddFileAttachment(tempFilename, fileSpec);
                                        if (System.IO.File.Exists(tempFilename))
                                            System.IO.File.Delete(tempFilename);
                                    }
                                }
                                catch
                                {
                                }
                            }
                            // The stamper is closed before the reader and before the merged file
                            // is copied. Closing it is what writes out the PDF with the embedded
                            // files.
                            stamper.Close();
                            reader1.Close();
                            // With attachments, the rendered temp PDF is removed, and the merged
                            // file is copied to the final name and deleted. Without attachments,
                            // the final PDF already exists from the render, so only the merged
                            // copy is removed. File.Copy runs without overwrite, after the probe
                            // above deleted anything at the final path.
                            if (System.IO.File.Exists(mergefolder))
                            {
                                if (getMsg11.Attachments.Count > 0)
                                {
                                    if (System.IO.File.Exists(TempFilenametopdf))
                                        System.IO.File.Delete(TempFilenametopdf);
                                    System.IO.File.Copy(mergefolder, Filenametopdf);
                                    System.IO.File.Delete(mergefolder);
                                }
                                else
                                {
                                    if (System.IO.File.Exists(mergefolder))
                                        System.IO.File.Delete(mergefolder);
                                }
                            }
                            if (System.IO.File.Exists(fName_pdf))
                                System.IO.File.Delete(fName_pdf);
                        }
                        catch
                        {
                        }
                    }
                    else if (iSavingType == 6)
                    {
                        // Type 6 round-trips the message through a temp EML and reloads it as
                        // aspMsg11. aspMsg11 feeds the header, the attachment files and the
                        // printed PDF. The temp EML is removed once its HTML has been saved.
                        string fName_pdf = folderPath + "\\temp" + num.ToString() + ".eml";
                        aspMsg.Save(fName_pdf, Aspose.Email.SaveOptions.DefaultEml);
                        try
                        {
                            var aspMsg11 = Aspose.Email.MailMessage.Load(fName_pdf);
                            var pdf = folderPath + "\\temp" + num.ToString() + ".html";
                            aspMsg11.Save(pdf, Aspose.Email.SaveOptions.DefaultHtml);
                            if (System.IO.File.Exists(fName_pdf))
                                System.IO.File.Delete(fName_pdf);
                            byte[] getfileBytes = System.IO.File.ReadAllBytes(pdf);
                            var getMsg11 = Aspose.Email.Mapi.MapiMessage.FromMailMessage(aspMsg11, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);
                            string strDate = string.Empty;
                            try
                            {
                                strDate = aspMsg11.Date.ToString();
                            }
                            catch
                            {
                            }
                            string strCc = string.Empty;
                            try
                            {
                                if (aspMsg11.CC.Count > 0)
                                    strCc = aspMsg11.CC.ToString();
                            }
                            catch
                            {
                            }
                            string attArr = string.Empty;
                            foreach (Aspose.Email.Mapi.MapiAttachment attach in getMsg11.Attachments)
                            {
                                string Filename = string.Empty;
                                if (attach.LongFileName != null)
                                    Filename = attach.LongFileName;
                                else if (attach.DisplayName != null)
                                    Filename = attach.DisplayName;
                                else if (attach.FileName != null)
                                    Filename = attach.FileName;
                                // This type writes the attachment files into an 'Attachments'
                                // subfolder, created when absent. A name already present gets num
                                // and '_' in front, so 'a.pdf' from contact 7 becomes '7_a.pdf'.
                                // The name listed in the header matches the saved one.
                                Filename = System.IO.Path.GetFileName(Filename);
                                // save attachments
                                var dic = folderPath + "\\Attachments";
                                if (!System.IO.Directory.Exists(dic))
                                {
                                    System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(dic);
                                }
                                var outPutFileName = dic + "\\" + Filename;
                                if (System.IO.File.Exists(outPutFileName))
                                {
                                    Filename = num.ToString() + "_" + Filename;
                                    outPutFileName = dic + "\\" + Filename;
                                }
                                attach.Save(outPutFileName);
                                if (Filename.Length > 0)
                                {
                                    attArr = attArr + Filename;
                                    attArr = attArr + ";";
                                }
                            }

                            string msg = string.Empty;
                            string sSubject = string.Empty;
                            string fName = string.Empty;
                            string sValue = string.Empty;
                            try
                            {
                                sSubject = "EmailData";
                            }
                            catch
                            {
                            }
                            // This header uses a white banner with black text, and its Sent row
                            // takes aspMsg11.Date only.
                            msg = "<table width=\"100%\"> " + "<tr><td bgcolor=white align=center colspan=2><font color=black><h1>" + sSubject + "</h1></td></tr>";
                            try
                            {
                                if (aspMsg11.Date.ToString().Length > 0)
                                    msg = msg + "<tr><td><STRONG>" + "Sent:" + "</STRONG>&nbsp; </td>" + "<td>" + aspMsg11.Date.ToString() + "</td></tr>";
                            }
                            catch
                            {
                            }
                            try
                            {
                                if (aspMsg11.From.ToString().Length > 0)
                                    msg = msg + "<tr><td><STRONG>" + "From:</STRONG>&nbsp;</td>" + "<td>" + aspMsg11.From.ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td></tr>";
                            }
                            catch
                            {
                            }
                            try
                            {
                                if (aspMsg11.To.ToString().Length > 0)
                                    msg = msg + "<tr><td><STRONG>" + "To:</STRONG>&nbsp;</td><td>" + aspMsg11.To.ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td></tr>";
                            }
                            catch
                            {
                            }
                            try
                            {
                                if (aspMsg11.CC.Count > 0)
                                    msg = msg + "<tr><td><STRONG>" + "Cc:</STRONG>&nbsp;</td><td>" + aspMsg11.CC.ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td></tr>";
                            }
                            catch
                            {
                            }
                            try
                            {
                                if (aspMsg11.Bcc.Count > 0)
                                    msg = msg + "<tr><td><STRONG>" + "Bcc:</STRONG>&nbsp;</td><td>" + aspMsg11.Bcc.ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td></tr>";
                            }
                            catch
                            {
                            }
                            try
                            {
                                if (aspMsg11.Subject.ToString().Length > 0)
                                {
                                    msg = msg + "<tr><td><STRONG>" + "Subject:</STRONG>&nbsp;</td>" + "<td>" + aspMsg11.Subject.ToString() + "</td></tr>";
                                    fName = aspMsg11.Subject.ToString();
                                    fName = fName.Replace(":", "_");
                                    fName = fName.Replace("*", "_");
                                    fName = fName.Replace("?", "_");
                                    fName = fName.Replace(">", "_");
                                    fName = fName.Replace("<", "_");
                                    fName = fName.Replace("|", "_");
                                    fName = fName.Replace("\"", "_");
                                    fName = fName.Replace("\\", "_");
                                    fName = fName.Replace("/", "_");
                                    fName = fName.Replace("\t", "_");
                                    fName = fName.Replace("\n", "_");
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                if (attArr.Length > 0)
                                    msg = msg + "<tr><td><STRONG>" + "Attachments:</STRONG>&nbsp;</td>" + "<td>" + attArr.ToString() + "</td></tr>";
                            }
                            catch
                            {
                            }


                            msg += Environment.NewLine;
                            msg += System.Text.Encoding.UTF8.GetString(getfileBytes);
                            msg += "</html>";
                            // Setting HtmlBody on aspMsg11 is what carries the header into the
                            // PDF, because MailPrinter prints from the message object. The HTML
                            // file written next is deleted after printing.
                            aspMsg11.HtmlBody = msg;
                            System.IO.File.WriteAllBytes(pdf, System.Text.Encoding.UTF8.GetBytes(msg));

                            string fName11 = string.Empty;
                            string Filenametopdf = string.Empty;
                            fName11 = GetOutputFileName(getMsg, aspMsg11, num, strTreePath);
                            // The PDF name follows the shared pattern with '.pdf', but the probe
                            // fallback here is 'num_preview.pdf'.
                            Filenametopdf = folderPath + "\\" + fName11 + ".pdf";
                            if (System.IO.File.Exists(Filenametopdf))
                            {
                                Filenametopdf = string.Empty;
                                Filenametopdf = folderPath + "\\" + fName11 + "_" + num + ".pdf";
                            }
                            try
                            {
                                System.IO.File.Create(Filenametopdf).Close();
                            }
                            catch
                            {
                            }
                            if (System.IO.File.Exists(Filenametopdf))
                                System.IO.File.Delete(Filenametopdf);
                            else
                                Filenametopdf = folderPath + "\\" + num.ToString() + "_preview.pdf";
                            // MailPrinter, with its formatting flags set to None, prints aspMsg11
                            // straight to a PDF at the chosen path.
                            var mapi = new Aspose.Email.Printing.MailPrinter();
                            mapi.FormattingFlags = Aspose.Email.Printing.MessageFormattingFlags.None;
                            mapi.Print(aspMsg11, Filenametopdf, Aspose.Email.Printing.PrintFormat.Pdf);
                            if (System.IO.File.Exists(pdf))
                                System.IO.File.Delete(pdf);
                        }
                        catch
                        {
                        }
                    }
                    else if (iSavingType == 9)
                    {
                        // Type 9 appends a newline and the text built by GetvCardInformation to
                        // the folder's shared vcf file seeded at the top. Contacts accumulate in
                        // the order of the calls.
                        string vcfInfo = string.Empty;
                        vcfInfo = GetvCardInformation(contact);
                        File.AppendAllText(strVCardTextFile, Environment.NewLine);
                        File.AppendAllText(strVCardTextFile, vcfInfo);
                    }
                    else if (iSavingType == 10)
                    {
                        // Type 10 has two modes chosen by radioButton11. Unchecked writes one vcf
                        // per contact using the shared naming pattern. Checked collects every
                        // contact of the folder into the file named at the top.
                        if (radioButton11.Checked == false)
                        {
                            string fName = string.Empty;
                            string Filenetml = string.Empty;
                            fName = GetOutputFileName(getMsg, aspMsg, num, strTreePath);
                            Filenetml = folderPath + "\\" + fName + ".vcf";
                            if (System.IO.File.Exists(Filenetml))
                            {
                                Filenetml = string.Empty;
                                Filenetml = folderPath + "\\" + fName + "_" + num + ".vcf";
                            }
                            try
                            {
                                System.IO.File.Create(Filenetml).Close();
                            }
                            catch
                            {
                            }
                            if (System.IO.File.Exists(Filenetml))
                                System.IO.File.Delete(Filenetml);
                            else
                                Filenetml = folderPath + "\\" + num.ToString() + ".vcf";
                            // After the vCard is saved, the file is read back as UTF-8, and each
                            // 'BEGIN:VCARD' is replaced with the text from
                            // StringBuilderEx.GetRandomText. The result is then written over the
                            // file. If this rewrite throws, the vCard stays as first saved.
                            contact.Save(Filenetml, Aspose.Email.Mapi.ContactSaveFormat.VCard);
                            try
                            {
                                byte[] getfileBytes = System.IO.File.ReadAllBytes(Filenetml);
                                string strFileContent = System.Text.Encoding.UTF8.GetString(getfileBytes);
                                strFileContent = strFileContent.Replace("BEGIN:VCARD", StringBuilderEx.GetRandomText());
                                byte[] getNewfileBytes = System.Text.Encoding.UTF8.GetBytes(strFileContent);
                                System.IO.File.WriteAllBytes(Filenetml, getNewfileBytes);
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            string TempFile = System.IO.Path.GetTempPath();
                            TempFile = TempFile + "\\TEMPfile" + ".vcf";
                            try
                            {
                                // When the display, given, middle and surname are all null, the
                                // display name is filled from the first email entry's display name
                                // before saving. If that email entry is missing, the exception is
                                // ignored and the name stays empty.
                                if (contact.NameInfo.DisplayName == null)
                                    if (contact.NameInfo.GivenName == null)
                                        if (contact.NameInfo.MiddleName == null)
                                            if (contact.NameInfo.Surname == null)
                                                contact.NameInfo.DisplayName = contact.ElectronicAddresses.Email1.DisplayName;
                            }
                            catch
                            {
                            }
                            // The contact goes to a fixed temp vcf first, so its text can be
                            // adjusted before it joins the folder file.
                            contact.Save(TempFile, Aspose.Email.Mapi.ContactSaveFormat.VCard);
                            if (System.IO.File.Exists(TempFile))
                            {
                                try
                                {
                                    byte[] getfileBytes = System.IO.File.ReadAllBytes(TempFile);
                                    string strFileContent = System.Text.Encoding.UTF8.GetString(getfileBytes);
                                    strFileContent = strFileContent.Replace("BEGIN:VCARD", StringBuilderEx.GetRandomText());
                                    byte[] getNewfileBytes = System.Text.Encoding.UTF8.GetBytes(strFileContent);
                                    System.IO.File.WriteAllBytes(TempFile, getNewfileBytes);
                                }
                                catch
                                {
                                }
                                // The first contact of a folder has its temp vCard copied to
                                // become the folder file. Later contacts append a newline and then
                                // their text. The temp file is deleted each time.
                                if (!System.IO.File.Exists(strFolderVcfFile))
                                    System.IO.File.Copy(TempFile, strFolderVcfFile, true);
                                else
                                {
                                    byte[] getfileBytes = System.IO.File.ReadAllBytes(TempFile);
                                    string strFileContent = System.Text.Encoding.UTF8.GetString(getfileBytes);
                                    File.AppendAllText(strFolderVcfFile, Environment.NewLine);
                                    File.AppendAllText(strFolderVcfFile, strFileContent);
                                }
                                System.IO.File.Delete(TempFile);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
        }
    }
}
