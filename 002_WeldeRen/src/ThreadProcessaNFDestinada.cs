/*
 * Polls the configured input folder for response files ending in -resNFDest.xml, each named after
 * a CNPJ, and stores their contents in the database. For each file it records the header status in
 * CNPJNSU and decompresses every base64 gzip docZip with Descompacta. It picks a handler from the
 * docZip's second attribute and upserts into RESNFE, RESNFE_OUTROS, RESEVENTO, RESCANC, RESCCE or
 * RESMANIFESTO through helpers that each open and close their own connection. A handled file is
 * deleted, and then either a request for the next NSU batch is generated or updateCancelamentos
 * marks matching RESNFE rows. Helpers log, pause 5 seconds and rethrow, so one failure abandons
 * the rest of its file, and a file whose failure comes before the delete stays for a later pass.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;
using System.Xml;
using System.IO.Compression;
using System.Data.Odbc;
using System.Data;
using System.Globalization;
using BraroLio;
using System.Windows.Forms;
using MailBee.SmtpMail;
using MailBee;

namespace WeldeRen
{
    /// <summary>
    /// All members are static and there are no fields; values pass between steps only through
    /// parameters, the Configs object and the database tables.
    /// </summary>
    public class ThreadProcessaNFDestinada
    {
        #region Construtor

        #endregion

        #region Métodos

        /// <summary>
        /// Sincronize.inExec() is checked only between passes. Each initNFDestinada call ends with
        /// its own 15-second pause, so this loop does not spin, and an interrupt during that pause
        /// only cuts the current pass short before the condition is checked again.
        /// </summary>
        public static void initThread()
        {
            while (Sincronize.inExec())
            {                    
                initNFDestinada();
            }
        }

        /// <summary>
        /// Decodes the base64 text to bytes, copies them into a memory stream and reads them back
        /// through GZipStream as UTF-8 text. For a 1,000-character input the output buffer holds
        /// 100,000 bytes. Invalid base64 or gzip data throws, and nothing here catches it, so in
        /// initNFDestinada it ends the handling of the whole current file.
        /// </summary>
        public static string Descompacta(string compressedText)
        {
            byte[] gzBuffer = Convert.FromBase64String(compressedText);
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(gzBuffer, 0, gzBuffer.Length);

                // The output buffer is sized at 100 times the length of the base64 text, and
                // Read is repeated until the stream ends. Decompressed text is capped at that size.
                var buffer = new byte[compressedText.Length * 100];
                int total = 0;
                int lidos;

                // Writing left the position at the end of the stream; without rewinding, the
                // GZipStream would read nothing and the result would be empty.
                ms.Position = 0;
                using (var zip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    // A single Read may return fewer bytes than asked, so the loop keeps reading
                    // at offset total until Read returns 0 at the end of the data or the buffer is
                    // full.
                    while (total < buffer.Length && (lidos = zip.Read(buffer, total, buffer.Length - total)) > 0)
                        total += lidos;
                }

                // Only the bytes actually read are decoded.
                return Encoding.UTF8.GetString(buffer, 0, total);
            }
        }

        /// <summary>
        /// Runs one pass over every matching file in cfg.dirInput_, then sleeps 15 seconds. Errors
        /// in a file are logged with the file path and the last NSU read, then the loop pauses 5
        /// seconds and moves to the next file. Errors outside the file loop go to the outer
        /// handler.
        /// </summary>
        public static void initNFDestinada()
        {
            Configs cfg = null;
            // The suffix serves twice: as the search pattern for the folder and as the text
            // removed from the file name to get the company's CNPJ.
            string extDestinadas = "-resNFDest.xml";
            string pathArqNFDestinada = "";
            XmlDocument xmlRetorno = new XmlDocument();
            XmlNodeList docZips = null;
            // maxNSU, ultNSU and nsu live outside the file loop. Each file reassigns maxNSU and
            // ultNSU before using them, while nsu keeps the last docZip's value for the error log.
            string maxNSU = "";
            string ultNSU = "";
            string nsu = "";
            string descompactado = "";

            try
            {
                // This Configs object is passed to every helper called during the pass.
                cfg = Configs.getConfs();

                // Only the top folder is searched, and files are handled in the order GetFiles
                // returns them.
                string[] filePathNfeDestinadas = Directory.GetFiles(cfg.dirInput_, "*" + extDestinadas);

                foreach (string filename in filePathNfeDestinadas)
                {
                    try
                    {
                        // Kept so the error log below can report the file that was being handled.
                        pathArqNFDestinada = filename;

                        XmlDocument xmlRetornoDocZip = new XmlDocument();
                        // Load reads the whole file. A file that is not well-formed XML throws, is
                        // logged and is not deleted, so it is tried again on the next pass.
                        xmlRetornoDocZip.Load(filename);

                        // Each header field is the first element with that tag anywhere in the
                        // file. A missing tag gives a null node and a NullReferenceException, and
                        // a non-numeric tpAmb or cStat makes Convert.ToInt32 throw. In both cases
                        // the file is logged and left in place.
                        int tpAmb = Convert.ToInt32(xmlRetornoDocZip.GetElementsByTagName("tpAmb")[0].InnerText.Trim());
                        string verAplic = xmlRetornoDocZip.GetElementsByTagName("verAplic")[0].InnerText.Trim();
                        int cStat = Convert.ToInt32(xmlRetornoDocZip.GetElementsByTagName("cStat")[0].InnerText.Trim());
                        string xMotivo = xmlRetornoDocZip.GetElementsByTagName("xMotivo")[0].InnerText;
                        string dhResp = xmlRetornoDocZip.GetElementsByTagName("dhResp")[0].InnerText.Trim();
                        // For a file named <digits>-resNFDest.xml this yields the digits. The
                        // value later keys CNPJNSU, names the output subfolder and is compared
                        // with a full note's recipient.
                        string cnpjDestinado = Path.GetFileName(filename).Replace(extDestinadas, "").Trim();

                        // When maxNSU or ultNSU is missing, maxNSU becomes -1 and ultNSU is taken
                        // from NfeDestinada.getNSU for this CNPJ, so the comparison after the
                        // delete still has two values to work with.
                        try
                        {
                            maxNSU = xmlRetornoDocZip.GetElementsByTagName("maxNSU")[0].InnerText.Trim();
                            ultNSU = xmlRetornoDocZip.GetElementsByTagName("ultNSU")[0].InnerText.Trim();                            
                        }
                        catch (Exception exNSU)
                        {
                            maxNSU = "-1";
                            ultNSU = NfeDestinada.getNSU(cfg, cnpjDestinado, 1);
                        }

                        // Only status 138 leads to storing documents. Before any docZip is read,
                        // updateNSU replaces this CNPJ's CNPJNSU row with the header values and
                        // stores maxNSU as an integer in indcont. A maxNSU that is not numeric
                        // throws here, and then no document of the file is processed.
                        if (cStat == 138)
                        {
                            updateNSU(cnpjDestinado, tpAmb, verAplic, cStat, xMotivo, dhResp, Convert.ToInt32(maxNSU), ultNSU, cfg);
                            // A fresh document for each file; inside the loop its contents are
                            // replaced for each docZip.
                            xmlRetorno = new XmlDocument();

                            // Every docZip element is handled in document order. The first
                            // attribute of each is taken as its NSU and the second is matched by
                            // substring to choose the handler, so attribute order matters.
                            docZips = xmlRetornoDocZip.GetElementsByTagName("docZip");
                            foreach (XmlNode n in docZips)
                            {
                                // Decompression sits outside the try below, so a docZip that fails
                                // to decompress ends the whole file, not just this node.
                                descompactado = Descompacta(n.InnerText);
                                // Parsing is tried first, and the fallback in the catch ends with
                                // continue on both of its paths. The classification further down
                                // therefore only ever sees text that parsed.
                                try
                                {
                                    // The text is trimmed before parsing.
                                    xmlRetorno.InnerXml = descompactado.Trim();
                                }
                                catch (Exception excDes)
                                {
                                    //Não é XML.
                                    try
                                    {
                                        // In this fallback, a node whose second attribute names
                                        // procNFe or nfeProc repeats the download record and
                                        // auto-save steps of the main procNFe branch. It takes the
                                        // key from the Id attribute of the first infNFe element in
                                        // xmlRetorno. Any exception here is swallowed and the node
                                        // skipped with no log entry.
                                        if (n.Attributes[1].Value.Contains("procNFe") || n.Attributes[1].Value.Contains("nfeProc"))
                                        {
                                            string chaveNFeBaixada = xmlRetorno.GetElementsByTagName("infNFe")[0].Attributes.GetNamedItem("Id").InnerText;

                                            // The same XML string fills all three content
                                            // arguments of the download record, together with the
                                            // fixed code 140 and its message.
                                            ThreadDownloadNfeManifestada_desativada.updateSucessDownloadNFe(chaveNFeBaixada, 140, "Download disponibilizado",
                                                                                                xmlRetorno.InnerXml,
                                                                                                xmlRetorno.InnerXml,
                                                                                                xmlRetorno.InnerXml);

                                            // Maps the auto-save setting to the situation a note
                                            // must already have. Setting 0 requires 1, setting 1
                                            // requires 4, and any other value leaves -1.
                                            int sitConf = -1;
                                            switch (cfg.tipoManifestoSalvaNotaDetinadaAutomaticamente_)
                                            {
                                                case 0:
                                                    sitConf = 1;
                                                    break;
                                                case 1:
                                                    sitConf = 4;
                                                    break;
                                            }

                                            // A note is saved only when auto-save is on, the note
                                            // is not yet marked as saved, and its stored situation
                                            // equals sitConf. Marking it right after the save
                                            // keeps a repeat of the same key from saving it again.
                                            if (cfg.salvaNotaDestinadaAutomaticamente_ && !NfeDestinada.notaJaSalvaAutomaticamente(chaveNFeBaixada, cfg) && sitConf == NfeDestinada.getSitConfOfNFe(cfg, chaveNFeBaixada))
                                            {
                                                // The target folder is the output root plus a
                                                // subfolder named after the CNPJ from the file name.
                                                NfeDestinada.salvaXmlDownloadNfeManifestada(chaveNFeBaixada, xmlRetorno.InnerXml, cfg.dirOutputNfeEntrada_ + "\\" + cnpjDestinado + "\\");
                                                NfeDestinada.setNotaJaSalvaAutomaticamente(chaveNFeBaixada, cfg);

                                                if (cfg.salvaTXTAutomaticoNotaManifestada_)
                                                {
                                                    ConvertLayoutTxtToXml clt = new ConvertLayoutTxtToXml();

                                                    // Runs after the save. It reads <key>-procNFe.xml
                                                    // from the folder just written to and writes
                                                    // NFe<key>.txt beside it.
                                                    clt.convertNfeToTxt(cfg.dirOutputNfeEntrada_ + "\\" + cnpjDestinado + "\\" + chaveNFeBaixada + "-procNFe.xml",
                                                                            cfg.dirOutputNfeEntrada_ + "\\" + cnpjDestinado + "\\" + "NFe" + chaveNFeBaixada + ".txt");
                                                }
                                            }
                                        }
                                        // Moves to the next docZip, so the NSU assignment and the
                                        // classification below are skipped for text that did not
                                        // parse.
                                        continue;
                                    }
                                    catch (Exception excSEF)
                                    {
                                        continue;
                                    }
                                }
                                
                                // Set before classification, so an exception in any branch below
                                // is logged with this node's NSU.
                                nsu = n.Attributes[0].Value;

                                if (n.Attributes[1].Value.Contains("resNFe"))
                                {
                                    string cpf_cnpj = "";
                                    // For a summary, the issuer id is the first CNPJ element, or
                                    // the first CPF element when the document has no CNPJ at all.
                                    if (xmlRetorno.GetElementsByTagName("CNPJ").Count > 0)
                                        cpf_cnpj = xmlRetorno.GetElementsByTagName("CNPJ")[0].InnerText;
                                    else
                                        cpf_cnpj = xmlRetorno.GetElementsByTagName("CPF")[0].InnerText;
                                    // Each field is the first element with that tag. A missing tag
                                    // throws outside any local try and ends the file.
                                    string chNFe = xmlRetorno.GetElementsByTagName("chNFe")[0].InnerText;
                                    string xNome = xmlRetorno.GetElementsByTagName("xNome")[0].InnerText;
                                    string IE = xmlRetorno.GetElementsByTagName("IE")[0].InnerText;
                                    // Keeps the date and the first eight characters after T,
                                    // dropping fractions and the offset, so
                                    // yyyy-MM-ddThh:mm:ss-03:00 becomes yyyy-MM-ddThh:mm:ss. A
                                    // value without T makes the [1] index throw.
                                    string dataEmi = xmlRetorno.GetElementsByTagName("dhEmi")[0].InnerText.Trim().Split('T')[0] + "T" + xmlRetorno.GetElementsByTagName("dhEmi")[0].InnerText.Trim().Split('T')[1].Substring(0, 8);
                                    string tpNF = xmlRetorno.GetElementsByTagName("tpNF")[0].InnerText;
                                    string vNF = xmlRetorno.GetElementsByTagName("vNF")[0].InnerText;
                                    string digVal = xmlRetorno.GetElementsByTagName("digVal")[0].InnerText;
                                    // Only the date part before T is kept for dhRecbto.
                                    string dhRecbto = xmlRetorno.GetElementsByTagName("dhRecbto")[0].InnerText.Trim().Split('T')[0];
                                    string cSitNFe = xmlRetorno.GetElementsByTagName("cSitNFe")[0].InnerText;
                                    // New rows start with confirmation 0. cSitConfEmCurso stays -1
                                    // unless cfg.manifestaCienciaAutomatico_ is set and cSitNFe is
                                    // 1, in which case it is 4. gravaResumoNFe writes both only on
                                    // insert, never on update.
                                    string cSitConf = "0";
                                    int cSitConfEmCurso = -1;

                                    if (cfg.manifestaCienciaAutomatico_ && xmlRetorno.GetElementsByTagName("cSitNFe")[0].InnerText.Equals("1"))
                                        cSitConfEmCurso = 4;

                                    // A summary always goes to RESNFE under the CNPJ from the file
                                    // name, with no recipient check.
                                    insertResNFe(cnpjDestinado, nsu, chNFe, cpf_cnpj, xNome, IE, dataEmi, tpNF, vNF, digVal, dhRecbto, cSitNFe, cSitConf, cSitConfEmCurso, cfg);
                                }
                                else if (n.Attributes[1].Value.Contains("procNFe") || n.Attributes[1].Value.Contains("nfeProc"))
                                {
                                    // For a full note, the issuer id is the first child of the
                                    // first emit element and the recipient id is the first child
                                    // of the first dest element, whatever those children's tag
                                    // names are.
                                    XmlNode tagEmit = xmlRetorno.GetElementsByTagName("emit")[0];
                                    string cpf_cnpj = tagEmit.FirstChild.InnerText;

                                    XmlNode tagDest = xmlRetorno.GetElementsByTagName("dest")[0];
                                    string cnpjDestinatario = tagDest.FirstChild.InnerText;
                                    
                                    // As in the summary branch, each field is the first matching
                                    // element anywhere in the note, so xNome and IE are whichever
                                    // occur first in document order.
                                    string chNFe = xmlRetorno.GetElementsByTagName("chNFe")[0].InnerText;
                                    string dataEmi = xmlRetorno.GetElementsByTagName("dhEmi")[0].InnerText.Trim().Split('T')[0] + "T" + xmlRetorno.GetElementsByTagName("dhEmi")[0].InnerText.Trim().Split('T')[1].Substring(0, 8); 
                                    string xNome = xmlRetorno.GetElementsByTagName("xNome")[0].InnerText;

                                    string IE = xmlRetorno.GetElementsByTagName("IE")[0].InnerText;

                                    string tpNF = xmlRetorno.GetElementsByTagName("tpNF")[0].InnerText;
                                    string vNF = xmlRetorno.GetElementsByTagName("vNF")[0].InnerText;
                                    string digVal = xmlRetorno.GetElementsByTagName("digVal")[0].InnerText;
                                    string dhRecbto = xmlRetorno.GetElementsByTagName("dhRecbto")[0].InnerText.Trim().Split('T')[0];
                                    // The note's cStat is translated into the situation codes the
                                    // summary branch stores directly: 100 becomes 1, 110 becomes
                                    // 2, 101 becomes 3, and anything else becomes 1. A non-numeric
                                    // cStat makes Convert.ToInt32 throw and ends the file.
                                    string cSitNFe = xmlRetorno.GetElementsByTagName("cStat")[0].InnerText;

                                    //traduz 
                                    switch (Convert.ToInt32(cSitNFe))
                                    {
                                        case 100:
                                            cSitNFe = "1";
                                            break;
                                        case 110:
                                            cSitNFe = "2";// "U"
                                            break;
                                        case 101:
                                            cSitNFe = "3";
                                            break;
                                        default:
                                            cSitNFe = "1";
                                            break;
                                    }
                                    //fim -> traduz  

                                    string cSitConf = "0";
                                    int cSitConfEmCurso = -1;

                                    // Same rule as for summaries, tested on the translated
                                    // cSitNFe, so only a note translated to 1 gets 4.
                                    if (cfg.manifestaCienciaAutomatico_ && cSitNFe.Trim().Equals("1"))
                                        cSitConfEmCurso = 4;

                                    // Only a note whose trimmed recipient equals the CNPJ from the
                                    // file name goes to RESNFE, with the download record and the
                                    // optional auto-save. Any other note goes to RESNFE_OUTROS
                                    // with neither.
                                    if (cnpjDestinatario.Trim().Equals(cnpjDestinado))
                                    {
                                        insertResNFe(cnpjDestinado, nsu, chNFe, cpf_cnpj, xNome, IE, dataEmi, tpNF, vNF, digVal, dhRecbto, cSitNFe, cSitConf, cSitConfEmCurso, cfg);
                                        // Runs after the upsert above, so the RESNFE row for chNFe
                                        // is already present for this call and for the lookups in
                                        // the auto-save guard.
                                        ThreadDownloadNfeManifestada_desativada.updateSucessDownloadNFe(chNFe, 140, "Download disponibilizado",
                                                                                                        xmlRetorno.InnerXml,
                                                                                                        xmlRetorno.InnerXml,
                                                                                                        xmlRetorno.InnerXml);

                                        // Same mapping as in the fallback: setting 0 requires
                                        // situation 1, setting 1 requires 4, and any other value
                                        // gives -1.
                                        int sitConfOrigem = -1;
                                        switch (cfg.tipoManifestoSalvaNotaDetinadaAutomaticamente_)
                                        {
                                            case 0:
                                                sitConfOrigem = 1;
                                                break;
                                            case 1:
                                                sitConfOrigem = 4;
                                                break;
                                        }

                                        // With the setting at 1, a note whose stored situation is
                                        // 4 is saved once, and a note at 1 is not saved.
                                        if (cfg.salvaNotaDestinadaAutomaticamente_ && !NfeDestinada.notaJaSalvaAutomaticamente(chNFe, cfg) && sitConfOrigem == NfeDestinada.getSitConfOfNFe(cfg, chNFe))
                                        {
                                            
                                            NfeDestinada.salvaXmlDownloadNfeManifestada(chNFe, xmlRetorno.InnerXml, cfg.dirOutputNfeEntrada_ + "\\" + cnpjDestinado + "\\");
                                            NfeDestinada.setNotaJaSalvaAutomaticamente(chNFe, cfg);

                                            if (cfg.salvaTXTAutomaticoNotaManifestada_)
                                            {
                                                ConvertLayoutTxtToXml clt = new ConvertLayoutTxtToXml();

                                                clt.convertNfeToTxt(cfg.dirOutputNfeEntrada_ + "\\" + cnpjDestinado + "\\" + chNFe + "-procNFe.xml",
                                                                        cfg.dirOutputNfeEntrada_ + "\\" + cnpjDestinado + "\\" + "NFe" + chNFe + ".txt");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Stored under the note's own recipient id, not the CNPJ
                                        // from the file name.
                                        insertResNFe_OUTROS(cnpjDestinatario, nsu, chNFe, cpf_cnpj, xNome, IE, dataEmi, tpNF, vNF, digVal, dhRecbto, cSitNFe, cSitConf, cSitConfEmCurso, cfg);                                    
                                    }
                                }
                                else if (n.Attributes[1].Value.Contains("resEvento"))
                                {  
                                    // For this event summary, the issuer id comes only from the
                                    // first CNPJ element, with no CPF fallback, so a document
                                    // without CNPJ throws and ends the file.
                                    string chNFe = xmlRetorno.GetElementsByTagName("chNFe")[0].InnerText;
                                    string dhEvento = xmlRetorno.GetElementsByTagName("dhEvento")[0].InnerText;
                                    string tpEvento = xmlRetorno.GetElementsByTagName("tpEvento")[0].InnerText;
                                    string nSeqEvento = xmlRetorno.GetElementsByTagName("nSeqEvento")[0].InnerText;
                                    string xEvento = xmlRetorno.GetElementsByTagName("xEvento")[0].InnerText;
                                    string dhRecbto = xmlRetorno.GetElementsByTagName("dhRecbto")[0].InnerText;
                                    string nprot = xmlRetorno.GetElementsByTagName("nProt")[0].InnerText;
                                    string cOrgao = xmlRetorno.GetElementsByTagName("cOrgao")[0].InnerText;
                                    string cpf_cnpj = xmlRetorno.GetElementsByTagName("CNPJ")[0].InnerText;
                                    string xmlResEvento = xmlRetorno.InnerXml;

                                    // Upserts by chNFe, tpEvento and nSeqEvento, so a resent event
                                    // updates its row instead of adding a second one.
                                    insertResEvento(cnpjDestinado, chNFe, dhEvento, tpEvento, nSeqEvento, xEvento, dhRecbto, nprot, cOrgao, nsu, cpf_cnpj, xmlResEvento, cfg);
                                }
                                else if (n.Attributes[1].Value.Contains("procEventoNFe"))
                                {
                                    //retorna do SEFAZ o xml de evento já com o protocolo concatenado ao XML. 
                                    //Isso acontece quando o xml é consultado pela chNFe(resNFe)

                                    string tpEvento = xmlRetorno.GetElementsByTagName("tpEvento")[0].InnerText;

                                    // The event type is compared as trimmed text. 110111 goes to
                                    // RESCANC, 110110 to RESCCE, and 210200, 210210, 210220 and
                                    // 210240 to RESMANIFESTO. Any other type stores nothing and
                                    // the loop moves on.
                                    if (tpEvento.Trim().Equals("110111"))
                                    {
                                        string chNFe = xmlRetorno.GetElementsByTagName("chNFe")[0].InnerText;
                                        string cpf_cnpj = "";

                                        // Issuer id from the first CNPJ element, falling back to
                                        // the first CPF element.
                                        if (xmlRetorno.GetElementsByTagName("CNPJ").Count > 0)
                                            cpf_cnpj = xmlRetorno.GetElementsByTagName("CNPJ")[0].InnerText;
                                        else
                                            cpf_cnpj = xmlRetorno.GetElementsByTagName("CPF")[0].InnerText;

                                        string xnome = "";
                                        string ie = "";

                                        string dhefento = xmlRetorno.GetElementsByTagName("dhEvento")[0].InnerText;
                                        string tpNF = "";

                                        // Fields the event lacks are stored as empty strings, and
                                        // vnf as 0.0. dhEvento fills demi, dhRegEvento fills
                                        // dhrecbto, and csitnfe is stored as 3.
                                        string vnf = "0.0";
                                        string digval = "";
                                        string dhregevento = xmlRetorno.GetElementsByTagName("dhRegEvento")[0].InnerText;
                                        string xmlprocEventoNFe = xmlRetorno.InnerXml;

                                        insertResCanc(cnpjDestinado, nsu, chNFe, cpf_cnpj, xnome, ie, dhefento, tpNF, vnf, digval, dhregevento, "3", xmlprocEventoNFe, cfg);
                                    }
                                    else if (tpEvento.Trim().Equals("110110"))
                                    {
                                        // Here CNPJ is read with no CPF fallback. descEvento and
                                        // xCorrecao come from the event, tpnf is left empty, and
                                        // dhRegEvento is stored as dhrecbto.
                                        string chNFe = xmlRetorno.GetElementsByTagName("chNFe")[0].InnerText;
                                        string cpf_cnpj = xmlRetorno.GetElementsByTagName("CNPJ")[0].InnerText; //Pelo padrão do SEFAZ, sempre virá este campo
                                        string dhevento = xmlRetorno.GetElementsByTagName("dhEvento")[0].InnerText;
                                        string nseqevento = xmlRetorno.GetElementsByTagName("nSeqEvento")[0].InnerText;
                                        string descevento = xmlRetorno.GetElementsByTagName("descEvento")[0].InnerText;
                                        string xcorrecao = xmlRetorno.GetElementsByTagName("xCorrecao")[0].InnerText;
                                        string tpnf = "";
                                        string dhrecbto = xmlRetorno.GetElementsByTagName("dhRegEvento")[0].InnerText;

                                        string xmlrescce = xmlRetorno.InnerXml;

                                        insertResCCE(cnpjDestinado, cpf_cnpj, nsu, chNFe, dhevento, tpEvento, nseqevento, descevento, xcorrecao, tpnf, dhrecbto, cfg, xmlrescce);
                                    }
                                    else if (tpEvento.Trim().Equals("210200") || tpEvento.Trim().Equals("210210") || tpEvento.Trim().Equals("210220") || tpEvento.Trim().Equals("210240"))
                                    {
                                        string chNFe = xmlRetorno.GetElementsByTagName("chNFe")[0].InnerText;

                                        string cpf_cnpj = "";
                                        // When no CNPJ element exists, the indexer yields null and
                                        // InnerText throws, so the first CPF element is used
                                        // instead.
                                        try
                                        {
                                            cpf_cnpj = xmlRetorno.GetElementsByTagName("CNPJ")[0].InnerText;
                                        }
                                        catch (Exception exCPNF)
                                        {
                                            cpf_cnpj = xmlRetorno.GetElementsByTagName("CPF")[0].InnerText;
                                        }

                                        string dhevento = xmlRetorno.GetElementsByTagName("dhEvento")[0].InnerText;
                                        string nseqevento = xmlRetorno.GetElementsByTagName("nSeqEvento")[0].InnerText;
                                        string verevento = xmlRetorno.GetElementsByTagName("verEvento")[0].InnerText;
                                        string descevento = xmlRetorno.GetElementsByTagName("descEvento")[0].InnerText;
                                        string xmlmanifesto = xmlRetorno.InnerXml;

                                        // xMotivoStat holds the text of the first cStat element
                                        // and xMotivoEvento the first xMotivo, in document order.
                                        string xMotivoStat = xmlRetorno.GetElementsByTagName("cStat")[0].InnerText;
                                        string xMotivoEvento = xmlRetorno.GetElementsByTagName("xMotivo")[0].InnerText;

                                        // Maps the event type to a situation: 210200 to 1, 210220
                                        // to 2, 210240 to 3 and 210210 to 4. The enclosing
                                        // condition admits only these four, so -1 is never passed
                                        // on.
                                        int sitConf = -1;

                                        switch (Convert.ToInt32(tpEvento.Trim()))
                                        {
                                            case 210200:
                                                sitConf = 1;
                                                break;

                                            case 210220:
                                                sitConf = 2;
                                                break;

                                            case 210240:
                                                sitConf = 3;
                                                break;

                                            case 210210:
                                                sitConf = 4;
                                                break;
                                        }

                                        // The manifest row is written first. updateResNfe then
                                        // receives the event time parsed by Convert.ToDateTime,
                                        // the cStat and xMotivo texts, the current time, and
                                        // sitConf both as text and as a number. An event time that
                                        // cannot be parsed throws after the manifest row is
                                        // already stored.
                                        insertResManifesto(chNFe, nsu, cnpjDestinado, dhevento, tpEvento, nseqevento, verevento, descevento, xmlmanifesto, cpf_cnpj, cfg);
                                        ThreadManifestaDestinatario.updateResNfe(chNFe, Convert.ToDateTime(dhevento), xMotivoStat, xMotivoEvento, DateTime.Now, sitConf.ToString(), xMotivoStat, xMotivoEvento, xmlmanifesto, sitConf);                                        
                                    }
                                }
                            }
                        }
                        else if (cStat != 656 && cStat != 137)
                        {
                            // Statuses 137 and 656 leave CNPJNSU untouched. Any other status
                            // besides 138 updates only the status columns of the existing row and
                            // keeps its NSU values.
                            updateErroNSU(cnpjDestinado, tpAmb, verAplic, cStat, xMotivo, dhResp, cfg);
                        }


                        // The file is deleted only after all its docZips were handled. An
                        // exception before this point leaves the file for the next pass, where its
                        // content is upserted again.
                        if (File.Exists(filename))
                            File.Delete(filename);

                        //le o ultNSU e faz nova consulta se for diferente
                        if ((cStat != 656))
                        {
                            // Status 656 gets no follow-up. Otherwise, a request for the batch
                            // after ultNSU is generated when ultNSU and maxNSU differ as strings,
                            // or when a manifested note still lacks its XML. Only when neither
                            // holds does updateCancelamentos run. Example: ultNSU 120 and maxNSU
                            // 150 trigger a new request, while 150 and 150 with no pending note
                            // run updateCancelamentos. When the NSU tags were missing, maxNSU is
                            // -1, so a request follows unless ultNSU is -1 too.
                            if (!(ultNSU.Equals(maxNSU)) || ExisteNotaManifestadaSemXml(cnpjDestinado, cfg))
                            {
                                // The certificate configured for this CNPJ is passed to the
                                // request builder along with ultNSU.
                                Certificado cert = Configs.getConfigCNPJ(cnpjDestinado);

                                //envia pedido do proximo lote de NSU
                                NfeDestinada.geraArquivosdePedidodeNfeDestinada(cfg, cert, cnpjDestinado, ultNSU);
                            }
                            else
                            {
                                //Atualiza os registros como cancelado
                                updateCancelamentos(cfg);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Line breaks in the message become spaces. The extra text names the file
                        // and the last NSU read.
                        string msgException = ex.Message.Replace('\n', ' ');
                        Logs.addLog("ThreadProcessaNFDestinada", "initThread()", msgException, cfg, null, pathArqNFDestinada + "\nnsu " + nsu + "\n");

                        // Cleared after logging; the next file sets it again before any other
                        // work.
                        pathArqNFDestinada = null;

                        // Pauses 5 seconds before the next file. Most helpers already paused 5
                        // seconds before rethrowing, so a database failure usually waits about 10
                        // seconds in all.
                        Thread.Sleep(5000);
                    }
                }

                // The pause between passes. An interrupt here is caught below and ends the pass
                // quietly.
                Thread.Sleep(15000);
            }
            catch (ThreadInterruptedException ti)
            {
            }
            catch (Exception ex)
            {
                // A failing directory listing, as with a missing input folder, is logged and the
                // pass waits as usual instead of ending the thread.
                BraroLio.Logs.addLog("ThreadProcessaNFDestinada", "initNFDestinada()", ex.Message);
                // The pause can itself be interrupted; that interrupt is swallowed too, so the
                // loop in initThread carries on.
                try
                {
                    Thread.Sleep(15000);
                }
                catch (ThreadInterruptedException)
                {
                }
            }
        }

        /// <summary>
        /// Runs a parameterized SELECT and returns its rows as a DataView. ODBC binds ?
        /// placeholders by position, so valores must follow the order of the ? marks in comandoSql.
        /// Each value is added with AddWithValue, which infers the ODBC type from the .NET type.
        /// The command is disposed after the fill; closing bd is left to the caller.
        /// </summary>
        private static DataView consultaComParametros(Mysql bd, string comandoSql, params object[] valores)
        {
            OdbcCommand comando = bd.getStatement(comandoSql);
            comando.Parameters.Clear();
            foreach (object valor in valores)
                comando.Parameters.AddWithValue("?", valor);

            DataTable tabela = new DataTable();
            using (OdbcDataAdapter adapter = new OdbcDataAdapter(comando))
                adapter.Fill(tabela);
            comando.Dispose();

            // The view reflects the filled table, so callers read Count as the number of rows
            // returned.
            return tabela.DefaultView;
        }

        /// <summary>
        /// Sets CSITNFE to 3 on every RESNFE row with CSITNFE 1 whose key appears in RESCANC,
        /// across all CNPJs. Unlike most helpers, it rethrows without pausing.
        /// </summary>
        private static void updateCancelamentos(Configs cfg)
        {
            string comandoMysql = "";
            try
            {
                // Each helper opens its own connection from the cfg settings and closes it after
                // its statements, so no connection is shared between calls.
                Mysql bdOrigem = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand comandoOrigem = null;

                comandoMysql = "UPDATE RESNFE SET CSITNFE = 3 WHERE CHNFE IN (SELECT CHNFE FROM RESCANC ) AND CSITNFE = 1 ";
                comandoOrigem = bdOrigem.getStatement(comandoMysql);
                comandoOrigem.Parameters.Clear();
                comandoOrigem.ExecuteNonQuery();
                comandoOrigem.Dispose();

                bdOrigem.close();
            }
            catch (Exception ex)
            {
                string msgException = ex.Message.Replace('\n', ' ');

                Logs.addLog("ThreadProcessaNFDestinada", "updateCancelamentos()", msgException, cfg, null, "");
                throw;
            }
        }

        /// <summary>
        /// Updates only the status columns of the CNPJNSU row for cnpjDestinado. indcont and ultnsu
        /// keep their values, and when no row exists nothing changes.
        /// </summary>
        private static void updateErroNSU(string cnpjDestinado, int tpamb, string veraplic, int cstat, string xmotivo, string dhResp, Configs cfg)
        {
            string comandoMysql = "";
            try
            {
                Mysql bdOrigem = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand comandoOrigem = null;
                // ODBC ignores the parameter names below. The order of the Add calls must match
                // the ? order, which is why cnpj is added last for the WHERE clause.
                comandoMysql = " UPDATE CNPJNSU SET  tpamb = ?, veraplic = ?, cstat = ?, xmotivo = ?, dhresp = ?  WHERE cnpj = ? ";
                comandoOrigem = bdOrigem.getStatement(comandoMysql);
                comandoOrigem.Parameters.Clear();
                comandoOrigem.Parameters.Add("@tpamb", OdbcType.Int).Value = tpamb;
                comandoOrigem.Parameters.Add("@veraplic", OdbcType.Text).Value = veraplic;
                comandoOrigem.Parameters.Add("@cstat", OdbcType.Int).Value = cstat;
                comandoOrigem.Parameters.Add("@xmotivo", OdbcType.Text).Value = xmotivo;
                comandoOrigem.Parameters.Add("@dhresp", OdbcType.Text).Value = dhResp;
                comandoOrigem.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                comandoOrigem.ExecuteNonQuery();
                comandoOrigem.Dispose();

                bdOrigem.close();
            }
            catch (Exception ex)
            {
                string msgException = ex.Message.Replace('\n', ' ');

                Logs.addLog("ThreadProcessaNFDestinada", "updateErroNSU()", msgException, cfg, null, cnpjDestinado);

                Thread.Sleep(5000);
                throw;
            }
        }
        
        /// <summary>
        /// Replaces the CNPJNSU row for cnpjDestinado by deleting it and inserting the new values
        /// on the same connection. indcont receives the integer form of maxNSU, which is -1 when
        /// the response carried none.
        /// </summary>
        private static void updateNSU(string cnpjDestinado, int tpamb, string veraplic, int cstat, string xmotivo, string dhResp, int indcont, string ultnsu, Configs cfg)
        {
            string comandoMysql = "";
            try
            {
                Mysql bdOrigem = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand comandoOrigem = null;

                comandoMysql = "DELETE FROM CNPJNSU WHERE CNPJ = ?";
                comandoOrigem = bdOrigem.getStatement(comandoMysql);
                comandoOrigem.Parameters.Clear();
                comandoOrigem.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                comandoOrigem.ExecuteNonQuery();
                comandoOrigem.Dispose();

                comandoMysql = " INSERT INTO CNPJNSU  (cnpj, tpamb, veraplic, cstat, xmotivo, dhresp, indcont, ultnsu)  VALUES (?, ?, ?, ?, ?, ?, ?, ?)";
                comandoOrigem = bdOrigem.getStatement(comandoMysql);
                comandoOrigem.Parameters.Clear();
                comandoOrigem.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                comandoOrigem.Parameters.Add("@tpamb", OdbcType.Int).Value = tpamb;
                comandoOrigem.Parameters.Add("@veraplic", OdbcType.Text).Value = veraplic;
                comandoOrigem.Parameters.Add("@cstat", OdbcType.Int).Value = cstat;
                comandoOrigem.Parameters.Add("@xmotivo", OdbcType.Text).Value = xmotivo;
                comandoOrigem.Parameters.Add("@dhresp", OdbcType.Text).Value = dhResp;
                comandoOrigem.Parameters.Add("@indcont", OdbcType.Int).Value = indcont;
                comandoOrigem.Parameters.Add("@ultnsu", OdbcType.Text).Value = ultnsu;
                comandoOrigem.ExecuteNonQuery();
                comandoOrigem.Dispose();

                bdOrigem.close();
            }
            catch (Exception ex)
            {
                string msgException = ex.Message.Replace('\n', ' ');

                Logs.addLog("ThreadProcessaNFDestinada", "updateNSU()", msgException, cfg, null, cnpjDestinado + " - " + ultnsu);

                Thread.Sleep(5000);
                throw;
            }
        }

        /// <summary>
        /// Writes to RESNFE through gravaResumoNFe. The method name passed along is used only in
        /// the log entry.
        /// </summary>
        private static void insertResNFe(string cnpjDestinado, string nsu, string chnfe, string cpf_cnpj, string xnome, string ie, string demi, string tpnf, string vnf, string digval, string dhrecbto, string csitnfe, string csitconf, int csitconfemcurso, Configs cfg)
        {
            gravaResumoNFe("RESNFE", "insertResNFe()", cnpjDestinado, nsu, chnfe, cpf_cnpj, xnome, ie, demi, tpnf, vnf, digval, dhrecbto, csitnfe, csitconf, csitconfemcurso, cfg);
        }

        /// <summary>
        /// Same as insertResNFe but writes to RESNFE_OUTROS. Its only caller passes the note's own
        /// recipient id as cnpjDestinado.
        /// </summary>
        private static void insertResNFe_OUTROS(string cnpjDestinado, string nsu, string chnfe, string cpf_cnpj, string xnome, string ie, string demi, string tpnf, string vnf, string digval, string dhrecbto, string csitnfe, string csitconf, int csitconfemcurso, Configs cfg)
        {
            gravaResumoNFe("RESNFE_OUTROS", "insertResNFe_OUTROS()", cnpjDestinado, nsu, chnfe, cpf_cnpj, xnome, ie, demi, tpnf, vnf, digval, dhrecbto, csitnfe, csitconf, csitconfemcurso, cfg);
        }

        /// <summary>
        /// Upserts one summary row keyed by chnfe into tabela, which its two callers set to RESNFE
        /// or RESNFE_OUTROS. The insert writes all fourteen columns. The update leaves csitnfe,
        /// csitconf and csitconfemcurso as stored, so those three are set only when a row is first
        /// inserted.
        /// </summary>
        private static void gravaResumoNFe(string tabela, string metodo, string cnpjDestinado, string nsu, string chnfe, string cpf_cnpj, string xnome, string ie, string demi, string tpnf, string vnf, string digval, string dhrecbto, string csitnfe, string csitconf, int csitconfemcurso, Configs cfg)
        {
            string comandoMysql = "";
            try
            {
                Mysql bdOrigem = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand comandoOrigem = null;
                // vnf is parsed with en-US rules before any statement runs, so the dot is the
                // decimal separator and 1234.56 stays 1234.56. A value that cannot be parsed
                // throws, and nothing is written.
                decimal valorNF = decimal.Parse(vnf, CultureInfo.GetCultureInfo("en-US"));

                // The table name is concatenated into the SQL; only the key is passed as a
                // parameter.
                comandoMysql = "SELECT CHNFE FROM " + tabela + " WHERE CHNFE = ?";
                DataView dataViewOrigem = consultaComParametros(bdOrigem, comandoMysql, chnfe);

                // No matching row means insert; one or more means the update below rewrites every
                // row with this key.
                if (dataViewOrigem.Count == 0)
                {
                    comandoMysql = " INSERT INTO " + tabela + "  (cnpj, nsu, chnfe, cpf_cnpj, xnome, ie, demi, tpnf, vnf, digval, dhrecbto, csitnfe, csitconf, csitconfemcurso)  VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
                    comandoOrigem = bdOrigem.getStatement(comandoMysql);
                    comandoOrigem.Parameters.Clear();
                    comandoOrigem.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                    comandoOrigem.Parameters.Add("@nsu", OdbcType.Text).Value = nsu;
                    comandoOrigem.Parameters.Add("@chnfe", OdbcType.Text).Value = chnfe;
                    comandoOrigem.Parameters.Add("@cpf_cnpj", OdbcType.Text).Value = cpf_cnpj;
                    comandoOrigem.Parameters.Add("@xnome", OdbcType.Text).Value = xnome;
                    comandoOrigem.Parameters.Add("@ie", OdbcType.Text).Value = ie;
                    comandoOrigem.Parameters.Add("@demi", OdbcType.Text).Value = demi;
                    comandoOrigem.Parameters.Add("@tpnf", OdbcType.Text).Value = tpnf;
                    comandoOrigem.Parameters.Add("@vnf", OdbcType.Double).Value = valorNF;
                    comandoOrigem.Parameters.Add("@digval", OdbcType.Text).Value = digval;
                    comandoOrigem.Parameters.Add("@dhrecbto", OdbcType.Text).Value = dhrecbto;
                    comandoOrigem.Parameters.Add("@csitnfe", OdbcType.Int).Value = Convert.ToInt32(csitnfe);
                    comandoOrigem.Parameters.Add("@csitconf", OdbcType.Int).Value = Convert.ToInt32(csitconf);
                    comandoOrigem.Parameters.Add("@csitconfemcurso", OdbcType.Int).Value = csitconfemcurso;
                    comandoOrigem.ExecuteNonQuery();
                    comandoOrigem.Dispose();
                }
                else
                {
                    // chnfe is added last because it fills the WHERE marker at the end of the
                    // statement.
                    comandoMysql = " UPDATE " + tabela + " SET  cnpj= ?, nsu= ?,cpf_cnpj= ?, xnome= ?, ie= ?, demi= ?, tpnf= ?, vnf= ?, digval= ?, dhrecbto= ? WHERE  chnfe= ? ";
                    comandoOrigem = bdOrigem.getStatement(comandoMysql);
                    comandoOrigem.Parameters.Clear();
                    comandoOrigem.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                    comandoOrigem.Parameters.Add("@nsu", OdbcType.Text).Value = nsu;
                    comandoOrigem.Parameters.Add("@cpf_cnpj", OdbcType.Text).Value = cpf_cnpj;
                    comandoOrigem.Parameters.Add("@xnome", OdbcType.Text).Value = xnome;
                    comandoOrigem.Parameters.Add("@ie", OdbcType.Text).Value = ie;
                    comandoOrigem.Parameters.Add("@demi", OdbcType.Text).Value = demi;
                    comandoOrigem.Parameters.Add("@tpnf", OdbcType.Text).Value = tpnf;
                    comandoOrigem.Parameters.Add("@vnf", OdbcType.Double).Value = valorNF;
                    comandoOrigem.Parameters.Add("@digval", OdbcType.Text).Value = digval;
                    comandoOrigem.Parameters.Add("@dhrecbto", OdbcType.Text).Value = dhrecbto;
                    comandoOrigem.Parameters.Add("@chnfe", OdbcType.Text).Value = chnfe;
                    comandoOrigem.ExecuteNonQuery();
                    comandoOrigem.Dispose();
                }

                dataViewOrigem.Dispose();

                bdOrigem.close();
            }
            catch (Exception ex)
            {
                string msgException = ex.Message.Replace('\n', ' ');

                Logs.addLog("ThreadProcessaNFDestinada", metodo, msgException, cfg, null, "cnpj - " + cnpjDestinado + "\nchnfe - " + chnfe);

                Thread.Sleep(5000);
                throw;
            }
        }

        /// <summary>
        /// Upserts into RESEVENTO keyed by chnfe, tpEvento and nSeqEvento. All values arrive as
        /// strings, so their ODBC types follow from AddWithValue.
        /// </summary>
        private static void insertResEvento(string cnpjDestinado, string chnfe, string dhEvento, string tpEvento, string nSeqEvento, string xEvento, string dhRecbto, string nprot, string cOrgao, 
                                                                string nsu, string cpf_cnpj, string xmlResEvento, Configs cfg)
        {
            string comandoMysql = "";
            try
            {
                Mysql bdOrigem = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand comandoOrigem = null;

                comandoMysql = "SELECT CHNFE FROM RESEVENTO WHERE CHNFE = ? AND TPEVENTO = ? AND NSEQEVENTO = ?";
                DataView dataViewOrigem = consultaComParametros(bdOrigem, comandoMysql, chnfe, tpEvento, nSeqEvento);

                if (dataViewOrigem.Count == 0)
                {
                    comandoMysql = " INSERT INTO RESEVENTO  (chnfe, dhEvento, tpEvento, nSeqEvento, xEvento, dhRecbto, nprot, cOrgao, nsu, cnpj, xmlResEvento, cpf_cnpj)  VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
                    comandoOrigem = bdOrigem.getStatement(comandoMysql);
                    comandoOrigem.Parameters.Clear();
                    comandoOrigem.Parameters.AddWithValue("@chnfe", chnfe);
                    comandoOrigem.Parameters.AddWithValue("@dhEvento", dhEvento);
                    comandoOrigem.Parameters.AddWithValue("@tpEvento", tpEvento);
                    comandoOrigem.Parameters.AddWithValue("@nSeqEvento", nSeqEvento);
                    comandoOrigem.Parameters.AddWithValue("@xEvento", xEvento);
                    comandoOrigem.Parameters.AddWithValue("@dhRecbto", dhRecbto);
                    comandoOrigem.Parameters.AddWithValue("@nprot", nprot);
                    comandoOrigem.Parameters.AddWithValue("@cOrgao", cOrgao);
                    comandoOrigem.Parameters.AddWithValue("@nsu", nsu);
                    comandoOrigem.Parameters.AddWithValue("@cnpj", cnpjDestinado);
                    comandoOrigem.Parameters.AddWithValue("@xmlResEvento", xmlResEvento);
                    comandoOrigem.Parameters.AddWithValue("@cpf_cnpj", cpf_cnpj);
                    comandoOrigem.ExecuteNonQuery();
                    comandoOrigem.Dispose();
                }
                else
                {
                    // The update rewrites every non-key column and adds the three key values last,
                    // in the order of the WHERE clause.
                    comandoMysql = " UPDATE RESEVENTO SET  dhEvento = ? ,  cpf_cnpj = ?, xEvento = ? , dhRecbto = ? , nprot = ? , cOrgao = ? , nsu = ? , cnpj = ?, xmlResEvento = ? WHERE  chnfe= ? " +
                                   "AND tpEvento = ? AND nSeqEvento = ?";
                    comandoOrigem = bdOrigem.getStatement(comandoMysql);
                    
                    comandoOrigem.Parameters.Clear();
                    comandoOrigem.Parameters.AddWithValue("@dhEvento", dhEvento);
                    comandoOrigem.Parameters.AddWithValue("@cpf_cnpj", cpf_cnpj);
                    comandoOrigem.Parameters.AddWithValue("@xEvento", xEvento);
                    comandoOrigem.Parameters.AddWithValue("@dhRecbto", dhRecbto);
                    comandoOrigem.Parameters.AddWithValue("@nprot", nprot);
                    comandoOrigem.Parameters.AddWithValue("@cOrgao", cOrgao);
                    comandoOrigem.Parameters.AddWithValue("@nsu", nsu);
                    comandoOrigem.Parameters.AddWithValue("@cnpj", cnpjDestinado);
                    comandoOrigem.Parameters.AddWithValue("@xmlResEvento", xmlResEvento);
                    comandoOrigem.Parameters.AddWithValue("@chnfe", chnfe);
                    comandoOrigem.Parameters.AddWithValue("@tpEvento", tpEvento);
                    comandoOrigem.Parameters.AddWithValue("@nSeqEvento", nSeqEvento);
                    comandoOrigem.ExecuteNonQuery();
                    comandoOrigem.Dispose();
                }

                dataViewOrigem.Dispose();

                bdOrigem.close();
            }
            catch (Exception ex)
            {
                string msgException = ex.Message.Replace('\n', ' ');

                Logs.addLog("ThreadProcessaNFDestinada", "insertResEvento()", msgException, cfg, null, "cnpj - " + cnpjDestinado + "\nchnfe - " + chnfe);

                Thread.Sleep(5000);
                throw;
            }
        }

        /// <summary>
        /// Upserts into RESMANIFESTO with the same three-part key pattern as insertResEvento. On
        /// update, every column except chnfe, tpEvento and nseqevento is rewritten.
        /// </summary>
        private static void insertResManifesto(string chnfe, string nsu, string cnpjDestinado, string dhevento, string tpEvento, string nseqevento, string verevento, string descevento, string xmlManifesto, string cpf_cnpj, Configs cfg)
        {
            string comandoMysql = "";
            try
            {
                Mysql bdOrigem = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand comandoOrigem = null;

                // The existence check uses the same keys as the update below: chnfe, tpEvento
                // and nseqevento.
                comandoMysql = "SELECT CHNFE FROM RESMANIFESTO WHERE CHNFE = ? AND TPEVENTO = ? AND NSEQEVENTO = ?";
                DataView dataViewOrigem = consultaComParametros(bdOrigem, comandoMysql, chnfe, tpEvento, nseqevento);

                if (dataViewOrigem.Count == 0)
                {
                    comandoMysql = " INSERT INTO RESMANIFESTO  (chnfe, nsu, cnpj, dhevento, tpEvento, nseqevento, verevento, descevento, xmlmanifesto, cpf_cnpj)  VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
                    comandoOrigem = bdOrigem.getStatement(comandoMysql);
                    comandoOrigem.Parameters.Clear();
                    comandoOrigem.Parameters.AddWithValue("@chnfe", chnfe);
                    comandoOrigem.Parameters.AddWithValue("@nsu", nsu);
                    comandoOrigem.Parameters.AddWithValue("@cnpj", cnpjDestinado);
                    comandoOrigem.Parameters.AddWithValue("@dhevento", dhevento);
                    comandoOrigem.Parameters.AddWithValue("@tpEvento", tpEvento);
                    comandoOrigem.Parameters.AddWithValue("@nseqevento", nseqevento);
                    comandoOrigem.Parameters.AddWithValue("@verevento", verevento);
                    comandoOrigem.Parameters.AddWithValue("@descevento", descevento);
                    comandoOrigem.Parameters.AddWithValue("@xmlmanifesto", xmlManifesto);
                    comandoOrigem.Parameters.AddWithValue("@cpf_cnpj", cpf_cnpj);
                    comandoOrigem.ExecuteNonQuery();
                    comandoOrigem.Dispose();
                }
                else
                {
                    // Parameters follow the SET list first and then the three WHERE keys, in the
                    // order of the ? marks.
                    comandoMysql = " UPDATE RESMANIFESTO SET nsu = ?, cnpj = ?, dhevento = ?, verevento = ?, descevento = ?, xmlmanifesto = ?, cpf_cnpj = ?  WHERE chnfe = ? AND tpEvento = ? AND nseqevento = ?";
                    comandoOrigem = bdOrigem.getStatement(comandoMysql);
                    comandoOrigem.Parameters.Clear();
                    comandoOrigem.Parameters.AddWithValue("@nsu", nsu);
                    comandoOrigem.Parameters.AddWithValue("@cnpj", cnpjDestinado);
                    comandoOrigem.Parameters.AddWithValue("@dhevento", dhevento);
                    comandoOrigem.Parameters.AddWithValue("@verevento", verevento);
                    comandoOrigem.Parameters.AddWithValue("@descevento", descevento);
                    comandoOrigem.Parameters.AddWithValue("@xmlmanifesto", xmlManifesto);
                    comandoOrigem.Parameters.AddWithValue("@cpf_cnpj", cpf_cnpj);
                    comandoOrigem.Parameters.AddWithValue("@chnfe", chnfe);
                    comandoOrigem.Parameters.AddWithValue("@tpEvento", tpEvento);
                    comandoOrigem.Parameters.AddWithValue("@nseqevento", nseqevento);

                    comandoOrigem.ExecuteNonQuery();
                    comandoOrigem.Dispose();
                }

                dataViewOrigem.Dispose();

                bdOrigem.close();

            }
            catch (Exception ex)
            {
                string msgException = ex.Message.Replace('\n', ' ');

                Logs.addLog("ThreadProcessaNFDestinada", "insertResManifesto()", msgException, cfg, null, "cnpj - " + cnpjDestinado + "\nchnfe - " + chnfe);

                Thread.Sleep(5000);
                throw;
            }
        }

        /// <summary>
        /// Counts RESNFE rows for the CNPJ with CSITCONF 0. When the count is above zero and the
        /// certificate's notice address setting is not blank, it sends the notice email. The send
        /// result is ignored; database errors are logged, paused on and rethrown.
        /// </summary>
        public static void verificaExistenciaDeNotasAManifestar(string cnpjDestinado, string razao, Configs cfg)
        {
            string comandoMysql = "";
            try
            {
                Mysql bdOrigem = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                comandoMysql = "SELECT count(r.cnpj) as total FROM RESNFE r  WHERE R.CNPJ = ?  AND R.CSITCONF = 0";
                DataView dataViewOrigem = consultaComParametros(bdOrigem, comandoMysql, cnpjDestinado);

                // A COUNT query yields one row, so the value of total decides whether anything is
                // sent.
                if (dataViewOrigem.Count > 0)
                {
                    if (Convert.ToInt32(dataViewOrigem[0]["total"].ToString()) > 0)
                    {
                        Certificado cert = Configs.getConfigCNPJ(cnpjDestinado);

                        // A blank address setting disables the notice. The count is read again
                        // from the same row for the message.
                        if (cert.emailAvisoManifestacaoDestinatario_.Trim().Length > 0)
                        {
                            sendMailExisteManifestacaoNota(cnpjDestinado, razao, cert.emailAvisoManifestacaoDestinatario_, Convert.ToInt32(dataViewOrigem[0]["total"].ToString()));                            
                        }
                    }
                }

                dataViewOrigem.Dispose();
                bdOrigem.close();
            }
            catch (Exception ex)
            {
                string msgException = ex.Message.Replace('\n', ' ');

                Logs.addLog("ThreadProcessaNFDestinada", "verificaExistenciaDeNotasAManifestar()", msgException, cfg, null, "cnpj - " + cnpjDestinado);

                Thread.Sleep(5000);
                throw;
            }
        }

        /// <summary>
        /// Sends the notice through the monitoring SMTP server set in a fresh Configs.getConfs()
        /// call, not the caller's object, and returns the library's send result. Exceptions raised
        /// inside the try are logged and turned into false instead of being rethrown.
        /// </summary>
        private static bool sendMailExisteManifestacaoNota(string cnpj, string razao, string destinatario, int qntNotas)
        {
            Configs cfg = Configs.getConfs();

            Smtp smtp = null;
            MailBee.Global.LicenseKey = "YOUR-MAILBEE-LICENSE-KEY";

            try
            {
                smtp = new Smtp();

                //important !
                smtp.DnsServers.Clear();
                // Both lists are emptied so that only the server added below is used.
                smtp.SmtpServers.Clear();

                //Opções de conexão - Servidor de entrada       
                smtp.SmtpServers.Add(cfg.smtpMonitoramento_, cfg.userMonitoramento_, cfg.passMonitoramento_, AuthenticationMethods.Auto);
                smtp.SmtpServers[0].Port = cfg.portaSmtpMonitoramento_;
                smtp.SmtpServers[0].Timeout = Int32.MaxValue;

                //From 
                smtp.From.AsString = cfg.addrMonitoramento_;

                //To
                char[] delimiterChars = { ';' };

                // destinatario may hold several addresses separated by ';'. Each piece is trimmed
                // and added, so two entries with spaces around the separator yield two recipients.
                string[] dest = destinatario.Split(delimiterChars);

                //Message object
                smtp.To.Add(dest[0].Trim());
                for (int i = 1; i < dest.Length; i++)
                    smtp.To.Add(dest[i].Trim());

                smtp.Subject = "Notas pendentes de manifestação";

                smtp.BodyHtmlText = montaHtmlMail(cnpj, razao, qntNotas);

                bool retorno = smtp.Send();

                return retorno;
            }
            catch (MailBee.MailBeeException mbe)
            {
                // This Logs.addLog overload takes no Configs; the extra text holds the CNPJ and
                // the recipient list.
                Logs.addLog("ThreadProcessaNFDestinada", "sendMailExisteManifestacaoNota()", mbe.Message, cnpj + "\n" + destinatario);

                return false;
            }
            catch (Exception e)
            {
                Logs.addLog("ThreadProcessaNFDestinada", "sendMailExisteManifestacaoNota()", e.Message, cnpj + "\n" + destinatario);
                
                return false;
            }
        }

        /// <summary>
        /// Builds a fixed HTML table with a title row and two text rows; only the CNPJ, the company
        /// name and the count vary. Accented letters are written as HTML entities. For example,
        /// qntNotas 3 gives "possui 3 notas pendentes".
        /// </summary>
        private static string montaHtmlMail(string cnpjDestinado, string razao, int qntNotas)
        {
            string html = "";

            html += "<HTML>";
            html += "<BODY bgColor=#ffffff>";
            html += "<CENTER>";
            html += "<TABLE border=0 cellSpacing=0 borderColor=#006fdd cellPadding=0 width=850 bgColor=#006fdd align=\"left\">";
            html += "<TBODY>";
            html += "<TR align=middle>";
            html += "<TD bgcolor=\"#000080\">";
            html += "<FONT color=#FFFFFF face=\"Arial, Helvetica, sans-serif\"><B>Aviso de Notas Pendentes de Manifesta&ccedil;&atilde;o </B></FONT></TD></TR>";
            html += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            html += "<TD><FONT size=-1 ";
            html += "face=\"Arial, Helvetica, sans-serif\"><B><br>Verificamos que o CNPJ " + cnpjDestinado + " - " + razao + " possui " + qntNotas.ToString() + " notas ";
            html += "pendentes de manifesta&ccedil;&atilde;o.</B></FONT></TD></TR>";
            html += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            html += "<TD><FONT size=-1 ";
            html += "face=\"Arial, Helvetica, sans-serif\"><B>Acesse o sistema SybeRa e proceda com a manifesta&ccedil;&atilde;o.</B> </FONT></TD></TR>";
            html += "</TBODY></TABLE>";
            html += "<CENTER></CENTER></CENTER>";
            html += "</BODY></HTML>";

            return html;
        }

        /// <summary>
        /// Returns true when at least one RESNFE row for the CNPJ has CSITCONF from 1 to 4, CSITNFE
        /// 1 and no DATADOWNLOAD; only the row count is used. initNFDestinada uses a true result to
        /// keep requesting batches even when ultNSU has reached maxNSU.
        /// </summary>
        private static bool ExisteNotaManifestadaSemXml(string cnpjDestinado, Configs cfg)
        {
            bool retorno = false;

            string comandoMysql = "SELECT * FROM RESNFE WHERE CSITCONF IN (1,2,3,4) AND CSITNFE = 1 AND DATADOWNLOAD IS NULL AND CNPJ = ?";
            try
            {
                Mysql bdOrigem = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                DataView dataViewOrigem = consultaComParametros(bdOrigem, comandoMysql, cnpjDestinado);

                if (dataViewOrigem.Count == 0)
                    retorno = false;
                else
                    retorno = true;

                dataViewOrigem.Dispose();
                bdOrigem.close();

                return retorno;
            }
            catch (Exception ex)
            {
                string msgException = ex.Message.Replace('\n', ' ');

                Logs.addLog("ThreadProcessaNFDestinada", "ExisteNotaManifestadaSemXml()", msgException, cfg, null, null);

                Thread.Sleep(5000);
                throw;
            }
        }

        private static void insertResCanc(string cnpjDestinado, string nsu, string chnfe, string cpf_cnpj, string xnome, string ie, string demi, string tpnf, string vnf, string digval, string dhrecbto, string csitnfe, string xmlprocEventoNFe, Configs cfg)
        {
            string comandoMysql = "";
            try
            {
                Mysql bdOrigem = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand comandoOrigem = null;

                // Existence is checked by key alone, whatever the stored cnpj is.
                comandoMysql = "SELECT CHNFE FROM RESCANC WHERE CHNFE = ?";
                DataView dataViewOrigem = consultaComParametros(bdOrigem, comandoMysql, chnfe);

                if (dataViewOrigem.Count == 0)
                {
                    comandoMysql = " INSERT INTO RESCANC  (cnpj, nsu, chnfe, cpf_cnpj, xnome, ie, demi, tpnf, vnf, digval, dhrecbto, csitnfe, xmlprocEventoNFe)  VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
                    comandoOrigem = bdOrigem.getStatement(comandoMysql);
                    comandoOrigem.Parameters.Clear();
                    comandoOrigem.Parameters.AddWithValue("@cnpj", cnpjDestinado);
                    comandoOrigem.Parameters.AddWithValue("@nsu", nsu);
                    comandoOrigem.Parameters.AddWithValue("@chnfe", chnfe);
                    comandoOrigem.Parameters.AddWithValue("@cpf_cnpj", cpf_cnpj);
                    comandoOrigem.Parameters.AddWithValue("@xnome", xnome);
                    comandoOrigem.Parameters.AddWithValue("@ie", ie);
                    comandoOrigem.Parameters.AddWithValue("@demi", demi);
                    comandoOrigem.Parameters.AddWithValue("@tpnf", tpnf);
                    comandoOrigem.Parameters.AddWithValue("@vnf", Convert.ToDouble(vnf));
                    comandoOrigem.Parameters.AddWithValue("@digval", digval);
                    comandoOrigem.Parameters.AddWithValue("@dhrecbto", dhrecbto);
                    comandoOrigem.Parameters.AddWithValue("@csitnfe", Convert.ToInt32(csitnfe));
                    comandoOrigem.Parameters.AddWithValue("@xmlprocEventoNFe", xmlprocEventoNFe);
                    comandoOrigem.ExecuteNonQuery();
                    comandoOrigem.Dispose();
                }
                else
                {
                    comandoMysql = " UPDATE RESCANC SET  cnpj = ?, nsu = ?, cpf_cnpj = ?, xnome = ?, ie = ?, demi = ?, tpnf = ?, vnf = ?, digval = ?, dhrecbto = ?, csitnfe = ?,  xmlprocEventoNFe = ?  WHERE chnfe = ?";
                    comandoOrigem = bdOrigem.getStatement(comandoMysql);
                    comandoOrigem.Parameters.Clear();
                    comandoOrigem.Parameters.AddWithValue("@cnpj", cnpjDestinado);
                    comandoOrigem.Parameters.AddWithValue("@nsu", nsu);
                    comandoOrigem.Parameters.AddWithValue("@cpf_cnpj", cpf_cnpj);
                    comandoOrigem.Parameters.AddWithValue("@xnome", xnome);
                    comandoOrigem.Parameters.AddWithValue("@ie", ie);
                    comandoOrigem.Parameters.AddWithValue("@demi", demi);
                    comandoOrigem.Parameters.AddWithValue("@tpnf", tpnf);
                    comandoOrigem.Parameters.AddWithValue("@vnf", Convert.ToDouble(vnf));
                    comandoOrigem.Parameters.AddWithValue("@digval", digval);
                    comandoOrigem.Parameters.AddWithValue("@dhrecbto", dhrecbto);
                    comandoOrigem.Parameters.AddWithValue("@csitnfe", Convert.ToInt32(csitnfe));
                    comandoOrigem.Parameters.AddWithValue("@xmlprocEventoNFe", xmlprocEventoNFe);
                    comandoOrigem.Parameters.AddWithValue("@chnfe", chnfe);
                    comandoOrigem.ExecuteNonQuery();
                    comandoOrigem.Dispose();
                }

                //atualiza para csitnfe = 3 nas notas com cancelamento

                if (cfg.protocoloBanco_.Equals("MySQL ODBC 5.1 Driver", StringComparison.OrdinalIgnoreCase) || cfg.protocoloBanco_.Equals("MySQL ODBC 5.3 ANSI Driver", StringComparison.OrdinalIgnoreCase) || cfg.protocoloBanco_.Equals("MySQL ODBC 5.3 Unicode Driver", StringComparison.OrdinalIgnoreCase))
                {
                    // The join UPDATE syntax depends on the driver named in cfg.protocoloBanco_,
                    // compared case-insensitively. The three MySQL names and any unlisted name use
                    // the MySQL multi-table form, while the two PostgreSQL names use UPDATE ...
                    // FROM. Unlike updateCancelamentos, this update does not require csitnfe to be
                    // 1 first.
                    comandoOrigem = bdOrigem.getStatement("UPDATE resnfe r, rescanc c SET r.csitnfe = 3 WHERE c.chnfe = r.chnfe");
                    comandoOrigem.Parameters.Clear();
                    comandoOrigem.ExecuteNonQuery();
                    comandoOrigem.Dispose();
                }
                else if (cfg.protocoloBanco_.Equals("PostgreSQL ANSI", StringComparison.OrdinalIgnoreCase) || cfg.protocoloBanco_.Equals("PostgreSQL ANSI(x64)", StringComparison.OrdinalIgnoreCase))
                {
                    comandoOrigem = bdOrigem.getStatement("UPDATE resnfe as r SET csitnfe = 3 from rescanc c  WHERE c.chnfe = r.chnfe");
                    comandoOrigem.Parameters.Clear();
                    comandoOrigem.ExecuteNonQuery();
                    comandoOrigem.Dispose();
                }
                else //ODBC 5.1 default
                {
                    comandoOrigem = bdOrigem.getStatement("UPDATE resnfe r, rescanc c SET r.csitnfe = 3 WHERE c.chnfe = r.chnfe");
                    comandoOrigem.Parameters.Clear();
                    comandoOrigem.ExecuteNonQuery();
                    comandoOrigem.Dispose();
                }

                dataViewOrigem.Dispose();

                bdOrigem.close();
            }
            catch (Exception ex)
            {
                string msgException = ex.Message.Replace('\n', ' ');

                Logs.addLog("ThreadProcessaNFDestinada", "insertResCanc()", msgException, cfg, null, "cnpj - " + cnpjDestinado + "\nchnfe - " + chnfe);

                Thread.Sleep(5000);
                throw;
            }
        }

        /// <summary>
        /// Upserts into RESCCE keyed by the issuer's cpf_cnpj, chnfe and nseqevento. tpevento is
        /// overwritten on update rather than used as a key. Unlike the other helpers, cfg comes
        /// before the XML argument in the parameter list.
        /// </summary>
        private static void insertResCCE(string cnpjDestinado, string cpf_cnpj, string nsu, string chnfe, string dhevento, string tpevento, string nseqevento, string descevento, string xcorrecao, string tpnf, string dhrecbto, Configs cfg, string xmlrescce)
        {
            string comandoMysql = "";
            try
            {
                Mysql bdOrigem = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand comandoOrigem = null;

                comandoMysql = "SELECT CHNFE FROM RESCCE WHERE cpf_cnpj = ? and CHNFE = ? and nseqevento = ?";
                // The check filters the issuer's cpf_cnpj column, as the update below does; the
                // insert stores the company in cnpj and the issuer in cpf_cnpj.
                DataView dataViewOrigem = consultaComParametros(bdOrigem, comandoMysql, cpf_cnpj, chnfe, nseqevento);

                if (dataViewOrigem.Count == 0)
                {
                    comandoMysql = " INSERT INTO RESCCE  (cnpj, cpf_cnpj, nsu, chnfe, dhevento, tpevento, nseqevento, descevento, xcorrecao, tpnf, dhrecbto, xmlrescce)  VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
                    comandoOrigem = bdOrigem.getStatement(comandoMysql);
                    comandoOrigem.Parameters.Clear();
                    comandoOrigem.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                    comandoOrigem.Parameters.Add("@cpf_cnpj", OdbcType.Text).Value = cpf_cnpj;
                    comandoOrigem.Parameters.Add("@nsu", OdbcType.Text).Value = nsu;
                    comandoOrigem.Parameters.Add("@chnfe", OdbcType.Text).Value = chnfe;
                    comandoOrigem.Parameters.Add("@dhevento", OdbcType.Text).Value = dhevento;
                    comandoOrigem.Parameters.Add("@tpevento", OdbcType.Text).Value = tpevento;
                    comandoOrigem.Parameters.Add("@nseqevento", OdbcType.Text).Value = nseqevento;
                    comandoOrigem.Parameters.Add("@descevento", OdbcType.Text).Value = descevento;
                    comandoOrigem.Parameters.Add("@xcorrecao", OdbcType.Text).Value = xcorrecao;
                    comandoOrigem.Parameters.Add("@tpnf", OdbcType.Text).Value = tpnf;
                    comandoOrigem.Parameters.Add("@dhrecbto", OdbcType.Text).Value = dhrecbto;
                    comandoOrigem.Parameters.Add("@xmlrescce", OdbcType.Text).Value = xmlrescce;
                    comandoOrigem.ExecuteNonQuery();
                    comandoOrigem.Dispose();
                }
                else
                {
                    // The SET values come first and the three key values last, matching the order
                    // of the ? marks.
                    comandoMysql = " UPDATE RESCCE SET  nsu = ?,  cnpj = ?, dhevento = ?, tpevento = ?, descevento = ?, xcorrecao = ?, tpnf = ?, dhrecbto = ?, xmlrescce = ? WHERE cpf_cnpj = ? AND chnfe = ? AND nseqevento = ?";
                    comandoOrigem = bdOrigem.getStatement(comandoMysql);
                    comandoOrigem.Parameters.Clear();
                    comandoOrigem.Parameters.Add("@nsu", OdbcType.Text).Value = nsu;
                    comandoOrigem.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                    comandoOrigem.Parameters.Add("@dhevento", OdbcType.Text).Value = dhevento;
                    comandoOrigem.Parameters.Add("@tpevento", OdbcType.Text).Value = tpevento;
                    comandoOrigem.Parameters.Add("@descevento", OdbcType.Text).Value = descevento;
                    comandoOrigem.Parameters.Add("@xcorrecao", OdbcType.Text).Value = xcorrecao;
                    comandoOrigem.Parameters.Add("@tpnf", OdbcType.Text).Value = tpnf;
                    comandoOrigem.Parameters.Add("@dhrecbto", OdbcType.Text).Value = dhrecbto;
                    comandoOrigem.Parameters.Add("@xmlrescce", OdbcType.Text).Value = xmlrescce;
                    comandoOrigem.Parameters.Add("@cpf_cnpj", OdbcType.Text).Value = cpf_cnpj;
                    comandoOrigem.Parameters.Add("@chnfe", OdbcType.Text).Value = chnfe;
                    comandoOrigem.Parameters.Add("@nseqevento", OdbcType.Text).Value = nseqevento;
                    comandoOrigem.ExecuteNonQuery();
                    comandoOrigem.Dispose();
                }

                dataViewOrigem.Dispose();
                bdOrigem.close();
            }
            catch (Exception ex)
            {
                string msgException = ex.Message.Replace('\n', ' ');

                Logs.addLog("ThreadProcessaNFDestinada", "insertResCCE()", msgException, cfg, null, "cnpj - " + cnpjDestinado + "\nchnfe - " + chnfe);

                Thread.Sleep(5000);
                throw;
            }
        }

        #endregion
    }
}
