// Stand-in for the commercial mail library MailBee, which no registry serves: only the members that
// the project calls. Sending and receiving go through MailKit (SMTP, POP3) and MimeKit (messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace MailBee
{
    public static class Global
    {
        /// <summary>
        /// The key is only stored and never checked in this stub, while MailBee refuses to work
        /// without a valid license key.
        /// </summary>
        public static string LicenseKey { get; set; }
    }

    public class MailBeeException : Exception
    {
        public MailBeeException(string message, Exception inner) : base(message, inner) { }

        // Runs one mail operation; its failure reaches the callers as MailBeeException, as they catch it.
        internal static bool Run(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                throw new MailBeeException(e.Message, e);
            }
        }
    }

    // Both sets of names that the callers use; the login picks the mechanism from what the server offers.
    public enum AuthenticationMethods
    {
        AutoSelect, All, UsePlainText, UsePop3Auth, UseLogin,
        Auto = AutoSelect, AllAvailable = All, Plain = UsePlainText, Login = UseLogin, Cram5
    }

    public class EmailAddressCollection
    {
        internal readonly List<string> Items = new List<string>();

        public string AsString
        {
            get { return string.Join(", ", Items); }
            set { Items.Clear(); Add(value); }
        }

        public void Add(string address)
        {
            foreach (string a in (address ?? "").Split(',', ';'))
                if (a.Trim().Length > 0) Items.Add(a.Trim());
        }

        public void Clear() { Items.Clear(); }
    }

    public class DnsServerCollection : List<string> { }
}

namespace MailBee.Mime
{
    public enum NewAttachmentOptions { None }

    public enum MailTransferEncoding { None }

    public class Attachment
    {
        private readonly byte[] data_;

        public Attachment(byte[] data, string filename)
        {
            data_ = data;
            Filename = filename;
        }

        public string Filename { get; private set; }

        public bool IsFile { get { return !string.IsNullOrEmpty(Filename); } }

        public byte[] GetData() { return data_; }
    }

    public class AttachmentCollection : List<Attachment>
    {
        public new void Add(Attachment attachment) { base.Add(attachment); }

        /// <summary>
        /// contentId, and in the next overload also the content type, headers, options and
        /// encoding, is dropped here, so the part is added as a plain attachment; MailBee uses the
        /// Content-ID so the HTML body can refer to the part inline.
        /// </summary>
        public void Add(byte[] data, string filename, string contentId)
        {
            base.Add(new Attachment(data, filename));
        }

        public void Add(byte[] data, string filename, string contentId, string contentType, object headers,
                        NewAttachmentOptions options, MailTransferEncoding encoding)
        {
            base.Add(new Attachment(data, filename));
        }
    }

    public class MailMessage
    {
        public MailMessage()
        {
            From = new EmailAddressCollection();
            To = new EmailAddressCollection();
            Cc = new EmailAddressCollection();
            Attachments = new AttachmentCollection();
        }

        public EmailAddressCollection From { get; private set; }
        public EmailAddressCollection To { get; private set; }
        public EmailAddressCollection Cc { get; private set; }
        public string Subject { get; set; }
        public string Charset { get; set; }
        public string BodyHtmlText { get; set; }
        public string BodyPlainText { get; set; }
        public DateTime Date { get; set; }
        public int IndexOnServer { get; set; }
        public AttachmentCollection Attachments { get; private set; }

        internal MimeKit.MimeMessage ToMime()
        {
            var mime = new MimeKit.MimeMessage();
            foreach (string a in From.Items) mime.From.Add(MimeKit.MailboxAddress.Parse(a));
            // An address that can't be parsed is left out; with no recipient left the send fails.
            AddValid(mime.To, To.Items);
            AddValid(mime.Cc, Cc.Items);
            mime.Subject = Subject ?? "";
            var body = new MimeKit.BodyBuilder { HtmlBody = BodyHtmlText, TextBody = BodyPlainText };
            foreach (Attachment at in Attachments) body.Attachments.Add(at.Filename, at.GetData());
            mime.Body = body.ToMessageBody();
            if (!string.IsNullOrEmpty(Charset))
                foreach (MimeKit.TextPart part in mime.BodyParts.OfType<MimeKit.TextPart>())
                    part.SetText(Charset, part.Text);
            return mime;
        }

        static void AddValid(MimeKit.InternetAddressList list, IEnumerable<string> addresses)
        {
            foreach (string a in addresses)
                if (MimeKit.MailboxAddress.TryParse(a, out MimeKit.MailboxAddress m)) list.Add(m);
        }

        internal static MailMessage FromMime(MimeKit.MimeMessage mime, int index)
        {
            var msg = new MailMessage { Subject = mime.Subject, Date = mime.Date.DateTime, IndexOnServer = index,
                                        BodyPlainText = mime.TextBody, BodyHtmlText = mime.HtmlBody };
            msg.From.AsString = mime.From.ToString();
            msg.To.AsString = mime.To.ToString();
            foreach (MimeKit.MimePart part in mime.Attachments.OfType<MimeKit.MimePart>())
            {
                var data = new System.IO.MemoryStream();
                part.Content.DecodeTo(data);
                msg.Attachments.Add(new Attachment(data.ToArray(), part.FileName));
            }
            return msg;
        }
    }

    public class MailMessageCollection : List<MailMessage> { }
}

namespace MailBee.SmtpMail
{
    using MailBee.Mime;

    public class SmtpServer
    {
        public string Name;
        public string AccountName;
        public string Password;
        public AuthenticationMethods AuthMethods;
        public int Port = 25;
        public int Timeout = 100000;
    }

    public class SmtpServerCollection : List<SmtpServer>
    {
        public void Add(string name, string accountName, string password, AuthenticationMethods authMethods)
        {
            Add(new SmtpServer { Name = name, AccountName = accountName, Password = password, AuthMethods = authMethods });
        }
    }

    public class Smtp
    {
        private MailKit.Net.Smtp.SmtpClient client_;

        public Smtp()
        {
            DnsServers = new DnsServerCollection();
            SmtpServers = new SmtpServerCollection();
            Message = new MailMessage();
        }

        /// <summary>
        /// The DNS servers and MaxThreadCount are stored but never read in this stub, while MailBee
        /// uses the DNS servers to look up the recipients' MX hosts when it delivers directly.
        /// </summary>
        public DnsServerCollection DnsServers { get; private set; }
        public SmtpServerCollection SmtpServers { get; private set; }
        public MailMessage Message { get; private set; }
        public int MaxThreadCount { get; set; }
        public EmailAddressCollection From { get { return Message.From; } }
        public EmailAddressCollection To { get { return Message.To; } }
        public EmailAddressCollection Cc { get { return Message.Cc; } }
        public string Subject { get { return Message.Subject; } set { Message.Subject = value; } }
        public string Charset { get { return Message.Charset; } set { Message.Charset = value; } }
        public string BodyHtmlText { get { return Message.BodyHtmlText; } set { Message.BodyHtmlText = value; } }
        public string BodyPlainText { get { return Message.BodyPlainText; } set { Message.BodyPlainText = value; } }

        public bool Connect()
        {
            return MailBeeException.Run(() =>
            {
                SmtpServer s = SmtpServers[0];
                client_ = new MailKit.Net.Smtp.SmtpClient { Timeout = s.Timeout };
                client_.Connect(s.Name, s.Port, MailKit.Security.SecureSocketOptions.Auto);
            });
        }

        // MailKit greets the server as part of Connect.
        public bool Hello() { return client_ != null && client_.IsConnected; }

        public bool Login()
        {
            return MailBeeException.Run(() =>
            {
                SmtpServer s = SmtpServers[0];
                if (client_.IsAuthenticated || string.IsNullOrEmpty(s.AccountName)) return;
                if (client_.Capabilities.HasFlag(MailKit.Net.Smtp.SmtpCapabilities.Authentication))
                    client_.Authenticate(s.AccountName, s.Password ?? "");
            });
        }

        public bool Send()
        {
            bool ownSession = client_ == null || !client_.IsConnected;
            if (ownSession && !(Connect() && Login())) return false;
            bool sent = MailBeeException.Run(() => client_.Send(Message.ToMime()));
            if (ownSession) Disconnect();
            return sent;
        }

        public bool Disconnect()
        {
            if (client_ == null) return true;
            bool done = MailBeeException.Run(() => { if (client_.IsConnected) client_.Disconnect(true); });
            client_.Dispose();
            client_ = null;
            return done;
        }
    }
}

namespace MailBee.Pop3Mail
{
    using MailBee.Mime;

    public class Pop3
    {
        private readonly MailKit.Net.Pop3.Pop3Client client_ = new MailKit.Net.Pop3.Pop3Client();

        public int Timeout { get { return client_.Timeout; } set { client_.Timeout = value; } }

        public bool Connect(string host, int port, bool ignored)
        {
            return MailBeeException.Run(() => client_.Connect(host, port, MailKit.Security.SecureSocketOptions.Auto));
        }

        public bool Login(string user, string password, AuthenticationMethods authMethods)
        {
            return MailBeeException.Run(() => client_.Authenticate(user, password ?? ""));
        }

        // Messages are numbered from 1 on the server, as IndexOnServer is read back by DeleteMessage.
        public MailMessageCollection DownloadEntireMessages()
        {
            var list = new MailMessageCollection();
            MailBeeException.Run(() =>
            {
                for (int i = 0; i < client_.Count; i++)
                    list.Add(MailMessage.FromMime(client_.GetMessage(i), i + 1));
            });
            return list;
        }

        public bool DeleteMessage(int index)
        {
            return MailBeeException.Run(() => client_.DeleteMessage(index - 1));
        }

        public bool Disconnect()
        {
            return MailBeeException.Run(() => client_.Disconnect(true));
        }
    }
}
