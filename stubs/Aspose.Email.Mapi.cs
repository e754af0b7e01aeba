// Stand-in for Aspose.Email (a paid library that can't be used here): the MAPI members that src/
// calls, written from those calls. Reads Outlook .msg files with MsgReader and writes contact .msg
// files with MsgKit; the vCard text is written here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using MsgKit;
using MsgKit.Enums;
using OutlookStorage = MsgReader.Outlook.Storage;

namespace Aspose.Email.Mapi
{
    public enum ContactSaveFormat
    {
        Msg,
        VCard
    }

    public enum MapiConversionOptions
    {
        UnicodeFormat
    }

    public class MapiMessage
    {
        private object item;

        public List<MapiAttachment> Attachments { get; } = new List<MapiAttachment>();

        public DateTime DeliveryTime { get; private set; }

        public static MapiMessage FromFile(string fileName)
        {
            var mapi = new MapiMessage();
            // For a message that is not a contact, this stub reads nothing from it: Attachments
            // stays empty and DeliveryTime keeps its default. Aspose.Email loads that message's
            // properties and attachments.
            using (var msg = new OutlookStorage.Message(fileName))
                mapi.item = msg.Type == MsgReader.Outlook.MessageType.Contact ? new MapiContact(msg) : (object)mapi;
            return mapi;
        }

        /// <summary>
        /// This stub keeps only the date and the attachments that are MIME parts, so subject, body
        /// and recipients are dropped and options is ignored. Aspose.Email converts the whole
        /// message and uses the options it is given.
        /// </summary>
        public static MapiMessage FromMailMessage(MailMessage mail, MapiConversionOptions options)
        {
            var mapi = new MapiMessage { DeliveryTime = mail.Date };
            mapi.item = mapi;
            foreach (MimePart part in mail.Attachments.OfType<MimePart>())
            {
                using (var data = new MemoryStream())
                {
                    part.Content.DecodeTo(data);
                    mapi.Attachments.Add(new MapiAttachment(part.FileName, data.ToArray()));
                }
            }
            return mapi;
        }

        // The contact that the message holds; any other message gives itself.
        public object ToMapiMessageItem() => item;
    }

    public class MapiAttachment
    {
        private readonly byte[] data;

        internal MapiAttachment(string name, byte[] data)
        {
            // The three names are always the same string here. Aspose.Email reads them from
            // separate properties, so they can differ there.
            LongFileName = DisplayName = FileName = name;
            this.data = data;
        }

        public string LongFileName { get; }

        public string DisplayName { get; }

        public string FileName { get; }

        public void Save(string fileName) => File.WriteAllBytes(fileName, data);
    }

    public class ContactNameInfo
    {
        public string DisplayName { get; set; }
        public string GivenName { get; set; }
        public string MiddleName { get; set; }
        public string Surname { get; set; }
    }

    public class ContactProfessionalInfo
    {
        public string CompanyName { get; set; }
        public string Title { get; set; }
    }

    // An e-mail entry (address and display name) or a fax entry (number).
    public class ContactElectronicAddress
    {
        public string EmailAddress { get; set; }
        public string DisplayName { get; set; }
        public string FaxNumber { get; set; }
    }

    public class ContactElectronicAddresses
    {
        public ContactElectronicAddress Email1 { get; } = new ContactElectronicAddress();
        public ContactElectronicAddress Email2 { get; } = new ContactElectronicAddress();
        public ContactElectronicAddress Email3 { get; } = new ContactElectronicAddress();
        public ContactElectronicAddress BusinessFax { get; } = new ContactElectronicAddress();
    }

    public class ContactPersonalInfo
    {
        public string BusinessHomePage { get; set; }
    }

    public class ContactPhysicalAddress
    {
        public string Address { get; set; }
    }

    public class ContactPhysicalAddresses
    {
        public ContactPhysicalAddress WorkAddress { get; } = new ContactPhysicalAddress();
        public ContactPhysicalAddress HomeAddress { get; } = new ContactPhysicalAddress();
    }

    public class ContactTelephones
    {
        public string BusinessTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
    }

    public class MapiContact
    {
        private readonly byte[] photo;

        internal MapiContact(OutlookStorage.Message msg)
        {
            OutlookStorage.Contact source = msg.Contact;
            NameInfo.DisplayName = source.DisplayName;
            NameInfo.GivenName = source.GivenName;
            NameInfo.MiddleName = source.MiddleName;
            NameInfo.Surname = source.SurName;
            ProfessionalInfo.CompanyName = source.Company;
            ProfessionalInfo.Title = source.Function;
            ElectronicAddresses.Email1.EmailAddress = source.Email1EmailAddress;
            ElectronicAddresses.Email1.DisplayName = source.Email1DisplayName;
            ElectronicAddresses.Email2.EmailAddress = source.Email2EmailAddress;
            ElectronicAddresses.Email2.DisplayName = source.Email2DisplayName;
            ElectronicAddresses.Email3.EmailAddress = source.Email3EmailAddress;
            ElectronicAddresses.Email3.DisplayName = source.Email3DisplayName;
            ElectronicAddresses.BusinessFax.FaxNumber = source.BusinessFaxNumber;
            PersonalInfo.BusinessHomePage = source.BusinessHomePage;
            PhysicalAddresses.WorkAddress.Address = source.WorkAddress;
            PhysicalAddresses.HomeAddress.Address = source.HomeAddress;
            Telephones.BusinessTelephoneNumber = source.BusinessTelephoneNumber;
            Telephones.Business2TelephoneNumber = source.BusinessTelephoneNumber2;
            Telephones.HomeTelephoneNumber = source.HomeTelephoneNumber;
            Telephones.Home2TelephoneNumber = source.HomeTelephoneNumber2;
            Telephones.MobileTelephoneNumber = source.CellularTelephoneNumber;
            photo = msg.Attachments.OfType<OutlookStorage.Attachment>().FirstOrDefault(a => a.IsContactPhoto)?.Data;
        }

        public ContactNameInfo NameInfo { get; } = new ContactNameInfo();
        public ContactProfessionalInfo ProfessionalInfo { get; } = new ContactProfessionalInfo();
        public ContactElectronicAddresses ElectronicAddresses { get; } = new ContactElectronicAddresses();
        public ContactPersonalInfo PersonalInfo { get; } = new ContactPersonalInfo();
        public ContactPhysicalAddresses PhysicalAddresses { get; } = new ContactPhysicalAddresses();
        public ContactTelephones Telephones { get; } = new ContactTelephones();

        /// <summary>
        /// This stub writes only the fields it keeps, so other properties of the source contact are
        /// lost in both formats. Aspose.Email saves the contact's full set of properties.
        /// </summary>
        public void Save(string fileName, ContactSaveFormat format)
        {
            if (format == ContactSaveFormat.VCard)
            {
                File.WriteAllText(fileName, ToVCard());
                return;
            }
            // The subject of a contact message is the contact's name.
            var sender = new Sender(string.Empty, string.Empty, AddressType.Smtp, MessageFormat.TextOnly, false, false);
            using (var contact = new Contact(sender, NameInfo.DisplayName ?? string.Empty, false, false))
            {
                const PropertyFlags flags = PropertyFlags.PROPATTR_READABLE | PropertyFlags.PROPATTR_WRITABLE;
                AddProperty(contact, PropertyTags.PR_DISPLAY_NAME_W, NameInfo.DisplayName, flags);
                AddProperty(contact, PropertyTags.PR_COMPANY_NAME_W, ProfessionalInfo.CompanyName, flags);
                AddProperty(contact, PropertyTags.PR_BUSINESS2_TELEPHONE_NUMBER_W, Telephones.Business2TelephoneNumber, flags);
                contact.GivenName = NameInfo.GivenName;
                contact.MiddleName = NameInfo.MiddleName;
                contact.SurName = NameInfo.Surname;
                contact.Title = ProfessionalInfo.Title;
                contact.Email1 = ToAddress(ElectronicAddresses.Email1);
                contact.Email2 = ToAddress(ElectronicAddresses.Email2);
                contact.Email3 = ToAddress(ElectronicAddresses.Email3);
                contact.Business = new ContactBusiness
                {
                    TelephoneNumber = Telephones.BusinessTelephoneNumber,
                    FaxNumber = ElectronicAddresses.BusinessFax.FaxNumber,
                    HomePage = PersonalInfo.BusinessHomePage
                };
                contact.Work = new ContactWork { Address = PhysicalAddresses.WorkAddress.Address };
                contact.Home = new ContactHome
                {
                    TelephoneNumber = Telephones.HomeTelephoneNumber,
                    TelephoneNumber2 = Telephones.Home2TelephoneNumber,
                    Address = PhysicalAddresses.HomeAddress.Address
                };
                contact.MobileTelephoneNumber = Telephones.MobileTelephoneNumber;
                contact.ContactPicture = photo;
                using (FileStream stream = File.Create(fileName))
                    contact.Save(stream);
            }
        }

        private static void AddProperty(Contact contact, PropertyTags.PropertyTag tag, string value, PropertyFlags flags)
        {
            if (!string.IsNullOrEmpty(value))
                contact.AddProperty(tag, value, flags);
        }

        private static Address ToAddress(ContactElectronicAddress email)
        {
            return string.IsNullOrEmpty(email.EmailAddress) ? null : new Address(email.EmailAddress, email.DisplayName ?? email.EmailAddress, AddressType.Smtp);
        }

        // One vCard 3.0 (RFC 2426), lines ending in CRLF; only the values that the contact has.
        private string ToVCard()
        {
            var card = new StringBuilder("BEGIN:VCARD\r\nVERSION:3.0\r\n");
            card.Append("N:" + Escape(NameInfo.Surname) + ";" + Escape(NameInfo.GivenName) + ";" + Escape(NameInfo.MiddleName) + ";;\r\n");
            card.Append("FN:" + Escape(NameInfo.DisplayName) + "\r\n");
            AppendLine(card, "ORG", ProfessionalInfo.CompanyName);
            AppendLine(card, "TITLE", ProfessionalInfo.Title);
            AppendLine(card, "EMAIL;TYPE=INTERNET", ElectronicAddresses.Email1.EmailAddress);
            AppendLine(card, "EMAIL;TYPE=INTERNET", ElectronicAddresses.Email2.EmailAddress);
            AppendLine(card, "EMAIL;TYPE=INTERNET", ElectronicAddresses.Email3.EmailAddress);
            AppendLine(card, "TEL;TYPE=WORK,VOICE", Telephones.BusinessTelephoneNumber);
            AppendLine(card, "TEL;TYPE=WORK,VOICE", Telephones.Business2TelephoneNumber);
            AppendLine(card, "TEL;TYPE=HOME,VOICE", Telephones.HomeTelephoneNumber);
            AppendLine(card, "TEL;TYPE=HOME,VOICE", Telephones.Home2TelephoneNumber);
            AppendLine(card, "TEL;TYPE=CELL", Telephones.MobileTelephoneNumber);
            AppendLine(card, "TEL;TYPE=WORK,FAX", ElectronicAddresses.BusinessFax.FaxNumber);
            if (!string.IsNullOrEmpty(PhysicalAddresses.WorkAddress.Address))
                card.Append("ADR;TYPE=WORK:;;" + Escape(PhysicalAddresses.WorkAddress.Address) + ";;;;\r\n");
            if (!string.IsNullOrEmpty(PhysicalAddresses.HomeAddress.Address))
                card.Append("ADR;TYPE=HOME:;;" + Escape(PhysicalAddresses.HomeAddress.Address) + ";;;;\r\n");
            AppendLine(card, "URL;TYPE=WORK", PersonalInfo.BusinessHomePage);
            return card.Append("END:VCARD\r\n").ToString();
        }

        private static void AppendLine(StringBuilder card, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
                card.Append(name + ":" + Escape(value) + "\r\n");
        }

        private static string Escape(string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace(",", "\\,").Replace(";", "\\;").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }
    }
}
