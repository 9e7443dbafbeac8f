/*
 * Tests the service's mail jobs end to end. A note is issued through the NF-e chain, then queued
 * for mailing, either by an EMAIL_NOTAS row or by insetCCeParaEnvioEmail for a letter. The job
 * runs one pass until it stamps a mail date, and the message is then found among the .eml files in
 * the run folder's mail folder and parsed with MimeKit. Mail picks exactly one message by
 * recipient, time and text, and Texto decodes a named attachment for comparison. Empresa changes
 * one field of the company line in the settings file until the object it returns is disposed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using BraroLio;
using MimeKit;
using WeldeRen;
using Xunit;
using static Tests.Harness;

namespace Tests
{
    /// <summary>
    /// The service's mail jobs (NF-e, cancellation, CC-e, NFS-e), each run for one pass on notes the stand-in
    /// authorised, and the mails read back from the local SMTP server's folder.
    /// </summary>
    public class ServiceMailTests
    {
        /// <summary>
        /// The address every test mails to and that Mail filters on.
        /// </summary>
        public const string Cliente = "cliente@example.com";

        public static string NovaChave() => ServiceNfeTests.NovaChave();

        /// <summary>
        /// True when the named file is no longer in the input folder.
        /// </summary>
        static bool Gone(string name) => !File.Exists(Path.Combine(In, name));

        /// <summary>Issues a note to <paramref name="dest"/> through the NF-e chain until the stand-in authorised it.</summary>
        public static string Autoriza(string dest = "99999999000191")
        {
            string chave = NovaChave();
            // The recipient CNPJ on the E02 record is replaced; with the default value the replace
            // leaves the TXT unchanged.
            ServiceNfeTests.Autoriza(chave, ServiceNfeTests.NotaTxt(chave).Replace("E02|99999999000191", "E02|" + dest));
            // Column 0 is CSTAT, and the note must be at 100 before its key is returned.
            Assert.Equal("100", Query("SELECT CSTAT FROM NOTAS WHERE IDNOTA = ?", "#NFe" + chave)[0][0].ToString());
            return chave;
        }

        /// <summary>The one mail to <paramref name="to"/> stored since <paramref name="since"/> whose subject or body holds <paramref name="text"/>, or with that attachment.</summary>
        public static MimeMessage Mail(DateTime since, string to, string text)
        {
            // Only .eml files written from one second before since onwards are read. A message
            // matches when its To list holds the address and the text is in the subject or the
            // HTML body (a mail without one counts as empty), or is the exact file name of an
            // attachment.
            var found = new DirectoryInfo(Path.Combine(Run, "mail")).GetFiles("*.eml").Where(f => f.LastWriteTime >= since.AddSeconds(-1))
                .Select(f => MimeMessage.Load(f.FullName))
                .Where(m => m.To.ToString().Contains(to) && (m.Subject.Contains(text) || (m.HtmlBody ?? "").Contains(text)
                    || m.Attachments.OfType<MimePart>().Any(p => p.FileName == text))).ToList();
            // Exactly one mail must match, so a second send of the same text to the same address
            // since start fails the test.
            Assert.Single(found);
            return found[0];
        }

        static string Texto(MimeMessage m, string fileName)
        {
            // Single throws unless the mail has exactly one attachment of that name.
            var part = m.Attachments.OfType<MimePart>().Single(p => p.FileName == fileName);
            var data = new MemoryStream();
            // DecodeTo undoes the part's transfer encoding, such as base64, and the bytes are then
            // read as UTF-8 text.
            part.Content.DecodeTo(data);
            return Encoding.UTF8.GetString(data.ToArray());
        }

        /// <summary>Sets field <paramref name="field"/> of the company's line of the settings until disposed.</summary>
        internal static IDisposable Empresa(int field, string value)
        {
            // The company's settings are the second line (index 1) of this pipe-separated file in
            // the bin folder.
            string file = Path.Combine(Bin, "FNOCEFNTRA.DLL");
            string[] lines = File.ReadAllLines(file);
            string old = lines[1];
            string[] fields = old.Split('|');
            // field is a zero-based index into that line; an index past its end throws before
            // anything is written.
            fields[field] = value;
            lines[1] = string.Join("|", fields);
            File.WriteAllLines(file, lines);
            // Undo writes back the array read above with the old line restored, so any other
            // change made to the file in the meantime is overwritten.
            return new Desfaz(() => { lines[1] = old; File.WriteAllLines(file, lines); });
        }

        /// <summary>
        /// Runs its action on Dispose, so a using block undoes Empresa's change.
        /// </summary>
        sealed class Desfaz : IDisposable
        {
            readonly Action undo;
            public Desfaz(Action undo) { this.undo = undo; }
            public void Dispose() { undo(); }
        }

        [Fact]
        public void SendMailRemessaMailBeeDeliversTheNoteWithItsAttachments()
        {
            // The expected subject is "Nota para " plus the recipient's xNome, which holds the id
            // so only this test's mail matches.
            string id = "NFe" + NovaChave(), subject = "Nota para DESTINATARIO " + id;
            string xml = "<nfeProc><NFe><infNFe><ide><serie>1</serie><nNF>42</nNF></ide><emit><CNPJ>" + Cnpj + "</CNPJ><xNome>EMPRESA TESTE LTDA</xNome></emit>" +
                "<dest><CNPJ>99999999000191</CNPJ><xNome>DESTINATARIO " + id + "</xNome></dest></infNFe></NFe></nfeProc>";
            DateTime start = DateTime.Now;

            // Both addresses go in one string separated by "; ", and the id names both
            // attachments; the call itself must return true.
            Assert.True(Email.sendMailRemessaMailBee(xml, Cliente + "; outro@example.com", id, Encoding.ASCII.GetBytes("%PDF-1.4 teste")));

            MimeMessage m = Mail(start, Cliente, subject);
            // The string becomes two To mailboxes, in the order given.
            Assert.Equal(new[] { Cliente, "outro@example.com" }, m.To.Mailboxes.Select(a => a.Address));
            Assert.Equal("nfe@example.com", m.From.Mailboxes.Single().Address);
            // The body shows the XML's series and number, 1 and 42, as "[1 / 42]".
            Assert.Contains("[1 / 42]", m.HtmlBody);
            // The XML attachment must equal the given text, and the PDF attachment the given
            // bytes.
            Assert.Equal(xml, Texto(m, id + ".xml"));
            Assert.Equal("%PDF-1.4 teste", Texto(m, id + ".pdf"));
        }

        [Fact]
        public void EnviaNfeEmailMailsTheAuthorisedNoteWithItsDanfe()
        {
            string chave = Autoriza();
            // This row queues the authorised note for mailing to Cliente.
            Exec("INSERT INTO EMAIL_NOTAS (IDNOTA, EMAIL) VALUES (?, ?)", "#NFe" + chave, Cliente);
            DateTime start = DateTime.Now;
            // Company field 14 is "True" only for this pass, which has a limit of 180 and ends
            // when the job stamps DATA_EMAIL on the note.
            using (Empresa(14, "True"))
                Assert.True(RunPass(ThreadEnviaNfeEmailDestinatario.enviaNotas,
                    () => Query("SELECT IDNOTA FROM NOTAS WHERE IDNOTA = ? AND DATA_EMAIL IS NOT NULL", "#NFe" + chave).Length > 0, 180));

            MimeMessage m = Mail(start, Cliente, "Chave de acesso: NFe" + chave);
            Assert.Equal("Nota para NF-E EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL", m.Subject);
            Assert.Contains("<chNFe>" + chave + "</chNFe>", Texto(m, "NFe" + chave + ".xml"));
            // The DANFE comes from danfe\unidanfe.exe, given the note and the stub's text as its auxiliary file.
            string pdf = Texto(m, "NFe" + chave + ".pdf");
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("Chave de acesso: " + chave, pdf);
            Assert.Contains("Canhoto: RECEBEMOS DE EMPRESA TESTE LTDA", pdf);
        }

        [Fact]
        public void EnviaNfeEmailWithOneLoginMailsEachPendingNote()
        {
            // Two notes are issued, and both are queued to the same address.
            string[] chaves = { Autoriza(), Autoriza() };
            foreach (string chave in chaves)
                Exec("INSERT INTO EMAIL_NOTAS (IDNOTA, EMAIL) VALUES (?, ?)", "#NFe" + chave, Cliente);
            DateTime start = DateTime.Now;
            // Setting 54 is "True" for this pass only, and the pass ends when both notes have
            // DATA_EMAIL.
            using (Setting(54, "True"))
                Assert.True(RunPass(ThreadEnviaNfeEmailDestinatario.enviaNotasOneLogin,
                    () => chaves.All(k => Query("SELECT IDNOTA FROM NOTAS WHERE IDNOTA = ? AND DATA_EMAIL IS NOT NULL", "#NFe" + k).Length > 0)));

            foreach (string chave in chaves)
            {
                MimeMessage m = Mail(start, Cliente, "Chave de acesso: NFe" + chave);
                // Each note gets its own mail, whose only attachment is its XML.
                Assert.Equal(new[] { "NFe" + chave + ".xml" }, m.Attachments.OfType<MimePart>().Select(p => p.FileName));
            }
        }

        [Fact]
        public void EnviaCancelamentoEmailMailsTheCancellationOfANote()
        {
            string chave = Autoriza(), nProt = Query("SELECT XMLPROCRET FROM NOTAS WHERE IDNOTA = ?", "#NFe" + chave)[0][0].ToString();
            // The protocol is the 15 characters after the first "<nProt>" in XMLPROCRET.
            nProt = nProt.Substring(nProt.IndexOf("<nProt>") + 7, 15);
            // The number goes in as an int, so string.Join writes it without leading zeros, as in
            // the SPF of the cancellation test.
            Drop("ACN_NPG_" + chave + ".SPF", string.Join("\r\n", chave, nProt, Cnpj, "55", "1", int.Parse(chave.Substring(25, 9)),
                DateTime.Now.ToString("yyyy-MM-dd"), "CANCELAMENTO DE TESTE DO SERVICO"));
            // The conversion pass first makes the cancellation request, then the cancellation pass
            // runs until both the request and its return are gone.
            Assert.True(RunPass(ThreadConvertTxtXml.initConvertTxtXML, () => File.Exists(Path.Combine(In, chave + "-ped-canc.xml"))));
            Assert.True(RunPass(ThreadCancelaNota.initCancelaNota, () => Gone(chave + "-ped-canc.xml") && Gone(chave + "-ret-canc.xml")));
            // The mail row is added only after the cancellation, and this job stamps
            // DATA_EMAIL_CANCELAMENTO rather than DATA_EMAIL.
            Exec("INSERT INTO EMAIL_NOTAS (IDNOTA, EMAIL) VALUES (?, ?)", "#NFe" + chave, Cliente);
            DateTime start = DateTime.Now;

            Assert.True(RunPass(ThreadEnviaCancelemantoEmailDestinatario.enviaCancelamentos,
                () => Query("SELECT IDNOTA FROM NOTAS WHERE IDNOTA = ? AND DATA_EMAIL_CANCELAMENTO IS NOT NULL", "#NFe" + chave).Length > 0));

            MimeMessage m = Mail(start, Cliente, "Cancelamento Nota NFe" + chave);
            // The body carries the reason given in the SPF.
            Assert.Contains("CANCELAMENTO DE TESTE DO SERVICO", m.HtmlBody);
        }

        /// <summary>
        /// Sends a correction letter for an authorised note through the service's conversion and sending jobs,
        /// until the stand-in registered it; returns its event Id.
        /// </summary>
        public static string Carta(string chave, string correcao)
        {
            // CceTxt fixes the sequence at 01, so the request is chave01-cce.xml and the returned
            // Id ends in 01.
            Drop("CCe_" + chave + "01.txt", ServiceEventsTests.CceTxt(chave, correcao));
            Assert.True(RunPass(ThreadConvertTxtXml.initConvertTxtXML, () => File.Exists(Path.Combine(In, chave + "01-cce.xml"))));
            // CARTA_CORRECAO is keyed by the bare key, and the pass ends once CSTAT_CC is 135 and
            // the return file is gone.
            Assert.True(RunPass(ThreadEnviaCartaCorrecao.initEnviaCartaCorrecao,
                () => Query("SELECT IDNOTA FROM CARTA_CORRECAO WHERE IDNOTA = ? AND CSTAT_CC = 135", chave).Length > 0 && Gone(chave + "01-retcce.xml")));
            return "ID110110" + chave + "01";
        }

        [Fact]
        public void EnviaCceEmailMailsTheCorrectionLetterWithTheNote()
        {
            string chave = Autoriza(), evento = Carta(chave, "CORRIGE O NOME DO PRODUTO NA NOTA");
            // Queues the letter for mailing by key and event Id, and must report success.
            Assert.True(dbNfe.insetCCeParaEnvioEmail(chave, evento, Cliente));
            DateTime start = DateTime.Now;

            Assert.True(RunPass(ThreadEnviaCCEEmailDestinatario.enviaCCeEmail,
                () => Query("SELECT IDNOTA FROM CARTA_CORRECAO WHERE IDNOTA = ? AND DATA_EMAIL IS NOT NULL", chave).Length > 0));

            // The mail is matched by the key without the "NFe" prefix. It carries the note's XML
            // and the event as procCCeNFe_ plus the Id.
            MimeMessage m = Mail(start, Cliente, "Chave de acesso: " + chave);
            Assert.Contains("correção eletrônica em anexo", m.HtmlBody);
            Assert.Contains("<chNFe>" + chave + "</chNFe>", Texto(m, "NFe" + chave + ".xml"));
            Assert.Contains("CORRIGE O NOME DO PRODUTO NA NOTA", Texto(m, "procCCeNFe_" + evento + ".xml"));
        }

        [Fact]
        public void EnviaNfsEmailMailsTheIssuedNfse()
        {
            // ServiceDestinadasTests.Nfse returns a lote number, and NFS rows are keyed "#NFs"
            // plus it.
            string lote = ServiceDestinadasTests.Nfse();
            DateTime start = DateTime.Now;

            Assert.True(RunPass(ThreadEnviaNFSEmail.enviaNFSEmail,
                () => Query("SELECT IDNOTA FROM NFS WHERE IDNOTA = ? AND DATA_EMAIL IS NOT NULL", "#NFs" + lote).Length > 0));

            // Mail is given Cliente and the attachment name, so the NFS-e mail must go to that
            // address and carry exactly that file.
            MimeMessage m = Mail(start, Cliente, "#NFs" + lote + ".xml");
            Assert.Equal("Nota para TOMADOR TESTE LTDA", m.Subject);
            Assert.Contains("Razão Social: TOMADOR TESTE LTDA", m.HtmlBody);
            Assert.Contains("CompNfse", Texto(m, "#NFs" + lote + ".xml"));
        }
    }
}
