/*
 * Scans the input directory for files ending in "-resCTEDest.xml" and loads them into the
 * database, using each file name minus that suffix as the destination CNPJ. For cStat 138 it
 * replaces the CNPJNSUCTE row, then Base64-decodes and gunzips every docZip entry through
 * Descompacta and routes it by its second attribute to an upsert helper for RESNFE, RESNFE_OUTROS,
 * RESEVENTO, RESCANC, RESCCE or RESMANIFESTO. The upsert helpers each open their own connection,
 * log and rethrow, so a failing upsert stops its file, which stays for the next scan. After
 * deletion, either a new request is generated from the last NSU or cancellations are copied into
 * RESNFE.
 */
using System;
using System.IO;
using System.Text;
using BraroLio;
using System.Xml;
using System.Data.Odbc;
using System.Data;
using System.Threading;
using System.IO.Compression;
using MailBee.SmtpMail;
using System.Globalization;

namespace WeldeRen
{
    /// <summary>
    /// All members are static and the class holds no fields, so the state of a pass lives only in
    /// the locals of initCTEDestinado.
    /// </summary>
    public class ThreadProcessaCTEDestinado
    {
        /// <summary>
        /// Runs passes over the input directory for as long as Sincronize.inExec() returns true; it
        /// does no waiting of its own.
        /// </summary>
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                // Each call is one full pass and catches its own errors. It sleeps 15 s at the end
                // of a pass or after an outer failure, so this loop does not spin on an empty
                // directory. An interrupt is the exception: it ends the pass at once and the
                // condition is checked again.
                initCTEDestinado();
            }
        }

        /// <summary>
        /// Returns the gzip payload decoded as UTF-8. The output buffer is sized at 100 bytes per
        /// input character, so a 400-character Base64 string gives a 40,000-byte buffer. Only the
        /// bytes actually read are decoded, so no zero bytes follow the real content.
        /// </summary>
        public static string Descompacta(string compressedText)
        {
            // Text that is not valid Base64 throws FormatException here. Nothing in this method
            // catches it, so the caller's handler decides what happens.
            byte[] gZipBuffer = Convert.FromBase64String( compressedText);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The whole compressed payload is copied into the memory stream before any
                // decompression starts.
                memoryStream.Write(gZipBuffer, 0, gZipBuffer.Length);

                var buffer = new byte[compressedText.Length * 100];

                // Rewinding is required. After Write the position sits at the end, and a
                // GZipStream reading from there would get nothing and return an empty string.
                memoryStream.Position = 0;
                int total = 0;
                // The GZipStream is created without leaveOpen, so disposing it also disposes
                // memoryStream. The outer using then disposes it a second time, which MemoryStream
                // tolerates.
                using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                {
                    // The reads fill at most buffer.Length bytes. Content beyond that is
                    // not read.
                    int lidos;
                    // Read may return fewer bytes than requested, so total advances until the
                    // stream reports 0 or the buffer is full. Data that is not valid gzip throws
                    // InvalidDataException to the caller.
                    while (total < buffer.Length && (lidos = gZipStream.Read(buffer, total, buffer.Length - total)) > 0)
                        total += lidos;
                }

                return  Encoding.UTF8.GetString(buffer, 0, total);
            }
        }

        /// <summary>
        /// One pass does the following for each file: it reads the status header, records NSU
        /// state, stores the documents, deletes the file and decides whether to request more. Then
        /// it sleeps 15 s. A failing file is logged with its name and the last entry NSU, then
        /// skipped after a 5 s pause. Failures outside the file loop are logged and followed by a
        /// 15 s pause.
        /// </summary>
        public static void initCTEDestinado()
        {
            // cfg stays null if getConfs throws. For that reason the outer catch logs through the
            // overload that takes no Configs.
            Configs cfg = null;
            // The same suffix serves as the search pattern for the directory and is stripped from
            // the file name to obtain the CNPJ.
            string ext = "-resCTEDest.xml";
            // fileName and nsuDoc live outside the loop so the per-file catch can put them in its
            // log. nsuDoc can still hold the NSU of an entry from an earlier file when a file
            // fails before reaching its first entry.
            string fileName = "";

            XmlDocument doc = new XmlDocument();
            XmlNodeList docxml = null;
            
            // NSUMax and NSU are rewritten for every file before use, from the response or from
            // the fallback. They are compared as text once the entries are stored.
            string NSUMax = "";
            string NSU = "";
            string nsuDoc = "";
            // xml keeps the decompressed text of the current entry. The fallback path searches it
            // as plain text when it cannot be parsed.
            string xml = "";
            try
            {
                cfg = Configs.getConfs();
                // Files are taken in whatever order the file system returns them. An empty result
                // goes straight to the 15 s sleep, and a missing directory throws into the outer
                // catch.
                string[] files = Directory.GetFiles(cfg.dirInput_, "*" + ext);
                foreach (string file in files)
                {
                    try
                    {
                        fileName = file;
                        XmlDocument xdoc = new XmlDocument();
                        // Load reads the whole response. Malformed XML throws into the per-file
                        // catch, so the file is kept and read again on every scan.
                        xdoc.Load(file);
                        // GetElementsByTagName(...)[0] yields null when the tag is absent, so a
                        // missing header field ends in a NullReferenceException and the file is
                        // kept. Convert.ToInt32 throws on non-numeric tpAmb or cStat text.
                        int tpAmb = Convert.ToInt32(xdoc.GetElementsByTagName("tpAmb")[0].InnerText.Trim());
                        string verAplic = xdoc.GetElementsByTagName("verAplic")[0].InnerText.Trim();
                        int cStat = Convert.ToInt32(xdoc.GetElementsByTagName("cStat")[0].InnerText.Trim());
                        // xMotivo is stored untrimmed, while the other header fields are trimmed.
                        string xMotivo = xdoc.GetElementsByTagName("xMotivo")[0].InnerText;
                        string dhResp = xdoc.GetElementsByTagName("dhResp")[0].InnerText.Trim();
                        // Example: a file named 12345-resCTEDest.xml in any folder gives cnpjDest
                        // "12345". Replace removes every occurrence of the suffix, not just the
                        // trailing one.
                        string cnpjDest = Path.GetFileName(file).Replace(ext, "").Trim();

                        // Both values are read together. If either tag is missing, the null access
                        // throws and both values are replaced by the fallback.
                        try
                        {
                            NSUMax = xdoc.GetElementsByTagName("maxNSU")[0].InnerText.Trim();
                            NSU = xdoc.GetElementsByTagName("ultNSU")[0].InnerText.Trim();
                        }
                        catch (Exception)
                        {
                            // "-1" reaches updateNSUCTE as indcont -1. In the text comparison
                            // after the file, it differs from the stored NSU unless that value is
                            // itself "-1", so a new request follows.
                            NSUMax = "-1";
                            // The stored position for this CNPJ is read back through getNSUCTE,
                            // with 1 as its last argument.
                            NSU = BraroLio.NfeDestinada.getNSUCTE(cfg, cnpjDest, 1);
                        }

                        // Only cStat 138 leads to document processing. Any other value only
                        // updates the status columns of CNPJNSU.
                        if (cStat == 138)
                        {
                            // The NSU row is replaced before any entry is stored, so it already
                            // reflects this response even if a later entry fails and the file is
                            // retried. Example: maxNSU "000000000000120" gives indcont 120, while
                            // a value above 2147483647 or with non-digits throws before anything
                            // is written.
                            updateNSUCTE(cnpjDest, tpAmb, verAplic, cStat, xMotivo, dhResp, Convert.ToInt32(NSUMax), NSU, cfg);

                            // One XmlDocument serves every entry of the file. Each successful
                            // InnerXml assignment replaces the content left by the previous entry.
                            doc = new System.Xml.XmlDocument();
                            docxml = xdoc.GetElementsByTagName("docZip");
                            foreach (XmlNode doc2 in docxml)
                            {
                                // Decode and gunzip errors are not caught here. They abort the
                                // file through the per-file catch.
                                xml = Descompacta(doc2.InnerText);
                                try { 
                                    // Trim matters because the parser rejects whitespace before an
                                    // XML declaration. A parse failure does not abort the file; it
                                    // diverts the entry to the text-search path below.
                                    doc.InnerXml = xml.Trim();
                                }
                                catch (Exception)
                                {
                                    try
                                    {
                                        // Attributes[1] is the second attribute of the docZip
                                        // element, which every branch below inspects for the
                                        // document kind. If it does not exist the access throws,
                                        // and the catch below skips the entry.
                                        if (doc2.Attributes[1].Value.Contains("procCTe"))
                                        {
                                            // The 15 skips the literal `<infNFe Id="NFe` (7 + 1 +
                                            // 4 + 3 characters), and the next 44 characters are
                                            // taken as the key. If the marker is absent, the
                                            // entry is skipped.
                                            int iIni = xml.IndexOf("<infNFe Id=\"NFe");
                                            if (iIni < 0)
                                                continue;
                                            string chNFe = xml.Substring(iIni + 15, 44);
                                            // Status 140 and the message "Download
                                            // disponibilizado" are recorded for the extracted key,
                                            // with doc.InnerXml passed in all three XML positions.
                                            ThreadDownloadNfeManifestada_desativada.updateSucessDownloadNFe(chNFe, 140, "Download disponibilizado", doc.InnerXml, doc.InnerXml, doc.InnerXml);

                                            // The configured type maps to the situation a stored
                                            // note must have before it is saved. 0 gives 1, 1
                                            // gives 4, and any other value leaves -1, which
                                            // matches only a stored situation of -1.
                                            int csitconf = -1;                                            
                                            switch (cfg.tipoManifestoSalvaNotaDetinadaAutomaticamente_)
                                            {
                                                case 0: csitconf = 1;
                                                    break;
                                                case 1: csitconf = 4;
                                                    break;
                                            }
                                            // The && chain short-circuits, so with automatic
                                            // saving off neither database lookup runs.
                                            // notaJaSalvaAutomaticamente is checked so that a note
                                            // already flagged is not saved again.
                                            if (((cfg.salvaNotaDestinadaAutomaticamente_) && (!BraroLio.NfeDestinada.notaJaSalvaAutomaticamente(chNFe, cfg)) &&
                                                    csitconf == BraroLio.NfeDestinada.getSitConfOfNFe(cfg, chNFe)))
                                            {
                                                BraroLio.NfeDestinada.salvaXmlDownloadNfeManifestada(chNFe, doc.InnerXml, cfg.dirOutputNfeEntrada_ + "\\" + cnpjDest + "\\");
                                                // The flag is set only after the save call returns.
                                                // A save that throws therefore leaves the note
                                                // eligible for the next attempt.
                                                BraroLio.NfeDestinada.setNotaJaSalvaAutomaticamente(chNFe, cfg);

                                                if (cfg.salvaTXTAutomaticoNotaManifestada_)
                                                {
                                                    BraroLio.ConvertLayoutTxtToXml cvlayout = new BraroLio.ConvertLayoutTxtToXml();
                                                    cvlayout.convertNfeToTxt(cfg.dirOutputNfeEntrada_ + "\\" + cnpjDest + "\\" + chNFe + "-procNFe.xml",
                                                        cfg.dirOutputNfeEntrada_ + "\\" + cnpjDest + "\\NFe" + chNFe + ".txt");
                                                }
                                            }
                                        }
                                        // After the fallback, the entry never reaches the normal
                                        // dispatch, whether or not anything was saved.
                                        continue;                                        
                                    }
                                    catch (Exception)
                                    {
                                        // Any failure in the fallback, including key extraction
                                        // and the save itself, is dropped without a log, and the
                                        // next entry is processed.
                                        continue;
                                    }
                                }
                                
                                // The first attribute of docZip is this entry's NSU for every
                                // upsert below. It is set before dispatch so that a failure log
                                // names the entry that failed.
                                nsuDoc = doc2.Attributes[0].Value;
                                // Dispatch tests Contains on the second attribute in a fixed
                                // order: procCTe, procNFe, resEvento, procEventoNFe. An entry
                                // matching none of them is passed over without any write.
                                if (doc2.Attributes[1].Value.Contains("procCTe"))
                                {
                                    string cpf_cnpj = "";
                                    // The first CNPJ in document order wins, whichever parent
                                    // element it sits under. With no CNPJ the first CPF is used,
                                    // and with neither the null access aborts the file.
                                    if (doc.GetElementsByTagName("CNPJ").Count > 0)
                                        cpf_cnpj = doc.GetElementsByTagName("CNPJ")[0].InnerText;
                                    else
                                        cpf_cnpj = doc.GetElementsByTagName("CPF")[0].InnerText;

                                    // Each lookup takes the first matching element in document
                                    // order. A missing tag throws and aborts the file, leaving it
                                    // for the next scan.
                                    string chCTe = doc.GetElementsByTagName("chCTe")[0].InnerText;
                                    string nome = doc.GetElementsByTagName("xNome")[0].InnerText;
                                    string ie = doc.GetElementsByTagName("IE")[0].InnerText;
                                    // tpCTe and vTPrest fill the tpNF and vNF slots, so these rows
                                    // share RESNFE's columns with the procNFe rows.
                                    string tpNF = doc.GetElementsByTagName("tpCTe")[0].InnerText;
                                    // insertResNFe later parses this value with en-US rules, so a
                                    // dot is read as the decimal separator.
                                    string vNF = doc.GetElementsByTagName("vTPrest")[0].InnerText;
                                    string digVal = doc.GetElementsByTagName("digVal")[0].InnerText;
                                    // demi keeps the date part, a T, and the first 8 characters of
                                    // the time part, so a value shaped like
                                    // YYYY-MM-DDThh:mm:ss-03:00 becomes YYYY-MM-DDThh:mm:ss. A
                                    // value without a T, or with fewer than 8 time characters,
                                    // throws.
                                    string demi = doc.GetElementsByTagName("dhEmi")[0].InnerText.Trim().Split('T')[0] + "T" + doc.GetElementsByTagName("dhEmi")[0].InnerText.Trim().Split('T')[1].Substring(0, 8);
                                    // Only the date part of dhRecbto is kept.
                                    string dhRecbto = doc.GetElementsByTagName("dhRecbto")[0].InnerText.Trim().Split('T')[0];
                                    // This cStat is not mapped as it is in the procNFe branch, so
                                    // insertResNFe stores the raw code, for example 100, as
                                    // csitnfe.
                                    string cstat = doc.GetElementsByTagName("cStat")[0].InnerText;
                                    // Every row inserted from here starts with csitconf 0, the
                                    // value verificaExistenciaDeNotasAManifestar counts.
                                    string csitconf = "0";

                                    int csitconfemcurso = -1;
                                    // csitconfemcurso becomes 4 only when automatic
                                    // acknowledgement is enabled and cStat is exactly "100".
                                    // Otherwise it stays -1. The comparison is on untrimmed text,
                                    // so "100 " would not match.
                                    if ((cfg.manifestaCienciaAutomatico_) && (doc.GetElementsByTagName("cStat")[0].InnerText.Equals("100")))
                                        csitconfemcurso = 4;

                                    // The chCTe value goes into RESNFE's chnfe column.
                                    // insertResNFe inserts or updates by that key alone.
                                    insertResNFe(cnpjDest, nsuDoc, chCTe, cpf_cnpj, nome, ie, demi, tpNF, vNF, digVal, dhRecbto, cstat, csitconf, csitconfemcurso, cfg);

                                }
                                else if (doc2.Attributes[1].Value.Contains("procNFe"))
                                {
                                    //REMETENTE
                                    XmlNode Remetente = doc.GetElementsByTagName("emit")[0];
                                    // FirstChild is the first child node of the first emit
                                    // element, whatever its tag. Its text becomes the issuer
                                    // document stored as cpf_cnpj.
                                    string cnpjRemetente = Remetente.FirstChild.InnerText;
                                    //DESTINATARIO
                                    XmlNode Destinatario = doc.GetElementsByTagName("dest")[0];
                                    // The text of the first child of dest decides below whether
                                    // the note belongs to this file's CNPJ.
                                    string cnpjDestino = Destinatario.FirstChild.InnerText;



                                    string chNFe = doc.GetElementsByTagName("chNFe")[0].InnerText;
                                    // xNome, IE and the other lookups take the first occurrence in
                                    // the whole document, so they read from whichever element
                                    // containing that tag comes first.
                                    string nome = doc.GetElementsByTagName("xNome")[0].InnerText;
                                    string ie = doc.GetElementsByTagName("IE")[0].InnerText;
                                    string tpNF = doc.GetElementsByTagName("tpNF")[0].InnerText;
                                    string vNF = doc.GetElementsByTagName("vNF")[0].InnerText;
                                    string digVal = doc.GetElementsByTagName("digVal")[0].InnerText;
                                    string demi = doc.GetElementsByTagName("dhEmi")[0].InnerText.Trim().Split('T')[0] + "T" + doc.GetElementsByTagName("dhEmi")[0].InnerText.Trim().Split('T')[1].Substring(0, 8);
                                    string dhRecbto = doc.GetElementsByTagName("dhRecbto")[0].InnerText.Trim().Split('T')[0];
                                    string cstat = doc.GetElementsByTagName("cStat")[0].InnerText;
                                    // Convert.ToInt32 throws on non-numeric text. Example: cStat
                                    // 110 becomes "2", 101 becomes "3", and 100 or any other code
                                    // becomes "1".
                                    switch (Convert.ToInt32(cstat))
                                    {
                                        case 100: cstat = "1";
                                            break;
                                        case 110: cstat = "2";
                                            break;
                                        case 101: cstat = "3";
                                            break;
                                        default:
                                            cstat = "1";
                                            break;
                                    }
                                    string csitconf = "0";

                                    int csitconfemcurso = -1;
                                    // Unmapped codes also become "1", so csitconfemcurso can be 4
                                    // for any code other than 110 and 101.
                                    if ((cfg.manifestaCienciaAutomatico_) && (cstat.Trim().Equals("1")))
                                        csitconfemcurso = 4;

                                    // cnpjDest was already trimmed from the file name. A note
                                    // whose destination differs is stored in RESNFE_OUTROS under
                                    // that other destination, with no download status and no save.
                                    if (cnpjDestino.Trim().Equals(cnpjDest))
                                    {
                                        insertResNFe(cnpjDest, nsuDoc, chNFe, cnpjRemetente, nome, ie, demi, tpNF, vNF, digVal, dhRecbto, cstat, csitconf, csitconfemcurso, cfg);
                                        // This runs only after the RESNFE upsert succeeds, so a
                                        // failed upsert leaves the download status unchanged.
                                        ThreadDownloadNfeManifestada_desativada.updateSucessDownloadNFe(chNFe, 140, "Download disponibilizado", doc.InnerXml, doc.InnerXml, doc.InnerXml);
                                        // The mapping matches the fallback path: setting 0
                                        // requires stored situation 1, setting 1 requires 4, and
                                        // any other setting requires -1.
                                        int csitconf2 = -1;
                                        switch (cfg.tipoManifestoSalvaNotaDetinadaAutomaticamente_)
                                        {
                                            case 0:
                                                csitconf2 = 1;
                                                break;
                                            case 1:
                                                csitconf2 = 4;
                                                break;
                                        }

                                        if (((cfg.salvaNotaDestinadaAutomaticamente_) && (!BraroLio.NfeDestinada.notaJaSalvaAutomaticamente(chNFe, cfg)) &&
                                                csitconf2 == BraroLio.NfeDestinada.getSitConfOfNFe(cfg, chNFe)))
                                        {

                                            // The save and the flag follow the same order as in
                                            // the fallback path. Here, though, an exception
                                            // reaches the per-file catch and the file is kept.
                                            BraroLio.NfeDestinada.salvaXmlDownloadNfeManifestada(chNFe, doc.InnerXml, cfg.dirOutputNfeEntrada_ + "\\" + cnpjDest + "\\");
                                            BraroLio.NfeDestinada.setNotaJaSalvaAutomaticamente(chNFe, cfg);

                                            if (cfg.salvaTXTAutomaticoNotaManifestada_)
                                            {
                                                BraroLio.ConvertLayoutTxtToXml cvlayout = new BraroLio.ConvertLayoutTxtToXml();
                                                cvlayout.convertNfeToTxt(cfg.dirOutputNfeEntrada_ + "\\" + cnpjDest + "\\" + chNFe + "-procNFe.xml",
                                                    cfg.dirOutputNfeEntrada_ + "\\" + cnpjDest + "\\NFe" + chNFe + ".txt");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // cnpjDestino is the untrimmed text from dest and becomes
                                        // the row's cnpj column.
                                        insertResNFe_OUTROS(cnpjDestino, nsuDoc, chNFe, cnpjRemetente, nome, ie, demi, tpNF, vNF, digVal, dhRecbto, cstat, csitconf, csitconfemcurso, cfg);
                                    }
                                }
                                else if (doc2.Attributes[1].Value.Contains("resEvento"))
                                {
                                    // chNFee and the other event fields take the first occurrence
                                    // of each tag in the decompressed document.
                                    string chNFee = doc.GetElementsByTagName("chNFe")[0].InnerText;
                                    string dhEvento = doc.GetElementsByTagName("dhEvento")[0].InnerText;
                                    string tpEvento = doc.GetElementsByTagName("tpEvento")[0].InnerText;
                                    string nSeqEvento = doc.GetElementsByTagName("nSeqEvento")[0].InnerText;
                                    string xEvento = doc.GetElementsByTagName("xEvento")[0].InnerText;
                                    string dhRecbto = doc.GetElementsByTagName("dhRecbto")[0].InnerText;
                                    string nprot = doc.GetElementsByTagName("nProt")[0].InnerText;
                                    string cOrgao = doc.GetElementsByTagName("cOrgao")[0].InnerText;
                                    // Only CNPJ is read here. A document carrying only CPF yields
                                    // null, and the file aborts.
                                    string cpf_cnpj = doc.GetElementsByTagName("CNPJ")[0].InnerText;
                                    string xmlResEvento = doc.InnerXml;


                                    // The row is upserted by key, event type and sequence, so
                                    // processing the same event again updates its row.
                                    insertResEvento(cnpjDest, chNFee, dhEvento, tpEvento, nSeqEvento, xEvento, dhRecbto, nprot, cOrgao, nsuDoc, cpf_cnpj, xmlResEvento, cfg);

                                }
                                else if (doc2.Attributes[1].Value.Contains("procEventoNFe"))
                                {

                                    // After trimming, tpEvento selects the branch. 110111 goes to
                                    // RESCANC, 110110 to RESCCE, and 210200, 210210, 210220 and
                                    // 210240 to RESMANIFESTO. Any other code stores nothing.
                                    string tpEvento = doc.GetElementsByTagName("tpEvento")[0].InnerText;
                                    if (tpEvento.Trim().Equals("110111"))
                                    {
                                        string chNFee = doc.GetElementsByTagName("chNFe")[0].InnerText;

                                        string cpf_cnpj = "";
                                        if (doc.GetElementsByTagName("CNPJ").Count > 0)
                                            cpf_cnpj = doc.GetElementsByTagName("CNPJ")[0].InnerText;
                                        else
                                            cpf_cnpj = doc.GetElementsByTagName("CPF")[0].InnerText;

                                        string chNFe = doc.GetElementsByTagName("chNFe")[0].InnerText;
                                        string nome = "";
                                        string ie = "";
                                        // For this event demi is the raw dhEvento and dhRecbto is
                                        // the raw dhRegEvento, not cut down as in the note
                                        // branches.
                                        string demi = doc.GetElementsByTagName("dhEvento")[0].InnerText;
                                        string tpNF = "";
                                        // A fixed vNF of "0.0", plus empty name, IE, type and
                                        // digest, fill the columns RESCANC shares with RESNFE.
                                        string vNF = "0.0";
                                        string digVal = "";
                                        string dhRecbto = doc.GetElementsByTagName("dhRegEvento")[0].InnerText;
                                        string xmlprocEventoNFe = doc.InnerXml;

                                        // csitnfe "3" is written to RESCANC. insertResCanc then
                                        // marks every RESNFE row with a matching key as 3.
                                        insertResCanc(cnpjDest, nsuDoc, chNFe, cpf_cnpj, nome, ie, demi, tpNF, vNF, digVal, dhRecbto, "3", xmlprocEventoNFe, cfg);
                                    }
                                    else if (tpEvento.Trim().Equals("110110"))
                                    {
                                        //CARTA DE CORREÇÃO

                                        string chNFe = doc.GetElementsByTagName("chNFe")[0].InnerText;
                                        // Only CNPJ is read for this event, with no CPF fallback.
                                        string cpf_cnpj = doc.GetElementsByTagName("CNPJ")[0].InnerText;

                                        string dhevento = doc.GetElementsByTagName("dhEvento")[0].InnerText;
                                        string nseqevento = doc.GetElementsByTagName("nSeqEvento")[0].InnerText;
                                        string descevento = doc.GetElementsByTagName("descEvento")[0].InnerText;
                                        string xcorrecao = doc.GetElementsByTagName("xCorrecao")[0].InnerText;
                                        // tpnf is stored empty for correction rows.
                                        string tpnf = "";
                                        string dhrecbto = doc.GetElementsByTagName("dhRegEvento")[0].InnerText;


                                        string xmlrescce = doc.InnerXml;
                                        insertResCCE(cnpjDest, cpf_cnpj, nsuDoc, chNFe, dhevento, tpEvento, nseqevento, descevento, xcorrecao, tpnf, dhrecbto, cfg, xmlrescce);

                                    }
                                    else if ((tpEvento.Trim().Equals("210200")) || (tpEvento.Trim().Equals("210210")) || (tpEvento.Trim().Equals("210220")) || (tpEvento.Trim().Equals("210240")))
                                    {
                                        //MANIFESTAÇÃO DO DESTINATARIO
                                        string chNFe = doc.GetElementsByTagName("chNFe")[0].InnerText;
                                        // The try/catch gives the same CNPJ-then-CPF choice as the
                                        // Count checks in the other branches: a missing CNPJ
                                        // throws on InnerText, and CPF is read instead.
                                        string cpf_cnpj;
                                        try
                                        {
                                            cpf_cnpj = doc.GetElementsByTagName("CNPJ")[0].InnerText;
                                        }
                                        catch (Exception)
                                        {
                                            cpf_cnpj = doc.GetElementsByTagName("CPF")[0].InnerText;
                                        }

                                        string dhevento = doc.GetElementsByTagName("dhEvento")[0].InnerText;
                                        string nseqevento = doc.GetElementsByTagName("nSeqEvento")[0].InnerText;
                                        string verevento = doc.GetElementsByTagName("verEvento")[0].InnerText;
                                        string descevento = doc.GetElementsByTagName("descEvento")[0].InnerText;

                                        string xmlManifesto = doc.InnerXml;

                                        string nprot = doc.GetElementsByTagName("nProt")[0].InnerText;
                                        string cstat = doc.GetElementsByTagName("cStat")[0].InnerText;
                                        string xmotivo = doc.GetElementsByTagName("xMotivo")[0].InnerText;
                                        // Maps the event code to the value passed to updateResNfe:
                                        // 210200 gives 1, 210220 gives 2, 210240 gives 3 and
                                        // 210210 gives 4. The -1 default is not reached, because
                                        // the enclosing condition admits only these four codes.
                                        int tpManifestacao = -1;
                                        switch (Convert.ToInt32(tpEvento.Trim()))
                                        {
                                            case 210200:
                                                tpManifestacao = 1;
                                                break;
                                            case 210220:
                                                tpManifestacao = 2;
                                                break;
                                            case 210240:
                                                tpManifestacao = 3;
                                                break;
                                            case 210210:
                                                tpManifestacao = 4;
                                                break;
                                        }
                                        // The manifest row is written first. If the date
                                        // conversion in the next call throws, that row stays, and
                                        // the retry of the file updates it rather than adding a
                                        // second row.
                                        insertResManifesto(chNFe, nsuDoc, cnpjDest, dhevento, tpEvento, nseqevento, verevento, descevento, xmlManifesto, cpf_cnpj, cfg);
                                        // Convert.ToDateTime parses dhevento with the current
                                        // culture. cstat and xmotivo are each passed twice, and
                                        // tpManifestacao is passed both as text and as a number.
                                        ThreadManifestaDestinatario.updateResNfe(chNFe, Convert.ToDateTime(dhevento), cstat, xmotivo, DateTime.Now, tpManifestacao.ToString(), cstat, xmotivo, xmlManifesto, tpManifestacao);
                                    }
                                }



                            }
                        }
                        else
                        {
                            // This is an UPDATE only, so a CNPJ with no CNPJNSU row still has none
                            // afterwards. The NSU columns are not touched.
                            updateErroNSU(cnpjDest, tpAmb, verAplic, cStat, xMotivo, dhResp, cfg);
                        }

                        // The file is deleted only once every entry has been handled without an
                        // escaping exception. A file that failed earlier is still present and is
                        // read again on the next scan, where the upserts update the rows already
                        // written.
                        File.Delete(file);

                        // NSU and NSUMax are compared as text, so "050" and "50" count as
                        // different. Example: ultNSU 50 with maxNSU 120 differs, so a request from
                        // 50 is generated. When they are equal, the pending-download query runs;
                        // it is skipped by short-circuit otherwise. Its result decides between
                        // another request and updateCancelamentos.
                        if (!NSU.Equals(NSUMax) || ExisteNotaManifestadaSemXml(cnpjDest, cfg))
                        {
                            // The per-CNPJ settings are loaded only when a new request is needed.
                            Certificado cfgCNPJ = Configs.getConfigCNPJ(cnpjDest);
                            BraroLio.NfeDestinada.geraArquivosdePedidodeNfeDestinada(cfg, cfgCNPJ, cnpjDest, NSU);
                        }
                        else
                        {
                            // This runs after the file is already deleted. Its rethrown errors
                            // reach the per-file catch, but no file remains to retry.
                            updateCancelamentos(cfg);
                        }
                    }
                    catch (Exception eSeg)
                    {
                        // Newlines are replaced so the message stays on one log line. The extra
                        // text names the file and the last entry NSU.
                        string msg = eSeg.Message.Replace('\n', ' ');
                        Logs.addLog("ThreadProcessaNFDestinada", "initThread()", msg, cfg, null, fileName + "\nnsu " + nsuDoc + "\n");
                        // fileName is cleared here, and the next file sets it again before any
                        // code there can throw.
                        fileName = null;
                        // The 5 s pause slows the loop when files keep failing, but the remaining
                        // files of this scan are still processed. An interrupt during this pause
                        // is not caught here; it reaches the outer catch and ends the pass.
                        Thread.Sleep(5000);
                        continue;
                    }
                }
                // This pause follows each full scan. It is inside the outer try, so an interrupt
                // ends the pass silently and initThread checks inExec again.
                Thread.Sleep(15000);
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception eSeg)
            {
                // Failures outside the per-file loop land here, for example a missing input
                // directory or a failing getConfs. This log call does not receive cfg, which may
                // be null.
                string msg = eSeg.Message.Replace('\n', ' ');
                Logs.addLog("ThreadProcessaNFDestinada", "initThread()", msg, "");
                try
                {
                    // This pause has its own interrupt handler because it runs outside the try
                    // that catches interrupts.
                    Thread.Sleep(15000);
                }
                catch (ThreadInterruptedException)
                {
                }
            }
        }

        private static DataView retornaDataView(Mysql conn, string sqlexp, params string[] valores)
        {
            OdbcCommand cmd = conn.getStatement(sqlexp);
            cmd.Parameters.Clear();
            foreach (string valor in valores)
                cmd.Parameters.AddWithValue("@p", valor);
            DataSet ds = new DataSet();
            using (OdbcDataAdapter da = new OdbcDataAdapter(cmd))
            {
                // Fill loads the whole result into the DataSet. The statement must produce a
                // result set, or Tables[0] below throws.
                da.Fill(ds);
            }
            cmd.Dispose();
            // The default view of the first table is returned, and callers read its Count and
            // rows.
            return ds.Tables[0].DefaultView;
        }

        /// <summary>
        /// Marks as 3 every RESNFE row still at CSITNFE 1 whose key appears in RESCANC. It works
        /// across all CNPJs, not only the one just processed. Errors are logged and rethrown.
        /// </summary>
        private static void updateCancelamentos(Configs cfg)
        {
            string sqlexp = "";
            try
            {
                Mysql conn = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand cmd = null;
                // Only rows still at 1 change, so running this after every caught-up file repeats
                // harmlessly.
                sqlexp = "UPDATE RESNFE SET CSITNFE = 3 WHERE CHNFE IN (SELECT CHNFE FROM RESCANC ) AND CSITNFE = 1 ";
                cmd = conn.getStatement(sqlexp);
                cmd.Parameters.Clear();
                cmd.ExecuteNonQuery();
                cmd.Dispose();

                conn.close();
            }
            catch (Exception eSeg)
            {
                string msg = eSeg.Message.Replace('\n', ' ');
                Logs.addLog("ThreadProcessaNFDestinada", "updateCancelamentos()", msg, cfg, null, "");
                throw;
            }
        }
        /// <summary>
        /// Writes the status header of a response without documents into the existing CNPJNSU row
        /// of the CNPJ. ODBC binds ? marks by position, so the Add calls must keep the order of the
        /// SET columns with the WHERE value last; the parameter names are only labels.
        /// </summary>
        private static void updateErroNSU(string cnpjDestinado, int tpamb, string veraplic, int cstat, string xmotivo, string dhResp, Configs cfg)
        {
            string sqlexp = "";
            try
            {
                Mysql conn = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand cmd = null;

                sqlexp = " UPDATE CNPJNSU SET " +
                          " tpamb = ?, veraplic = ?, cstat = ?, xmotivo = ?, dhresp = ? " +
                          " WHERE cnpj = ? ";


                cmd = conn.getStatement(sqlexp);
                cmd.Parameters.Clear();

                cmd.Parameters.Add("@tpamb", OdbcType.Int).Value = tpamb;
                cmd.Parameters.Add("@veraplic", OdbcType.Text).Value = veraplic;
                cmd.Parameters.Add("@cstat", OdbcType.Int).Value = cstat;
                cmd.Parameters.Add("@xmotivo", OdbcType.Text).Value = xmotivo;
                cmd.Parameters.Add("@dhresp", OdbcType.Text).Value = dhResp;
                cmd.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;

                cmd.ExecuteNonQuery();
                cmd.Dispose();

                conn.close();
            }
            catch (Exception eSeg)
            {
                string msg = eSeg.Message.Replace('\n', ' ');
                Logs.addLog("ThreadProcessaNFDestinada", "updateErroNSU()", msg, cfg, null, cnpjDestinado);
                // The 5 s pause comes before the rethrow. When called from initCTEDestinado, the
                // per-file catch adds another 5 s, so a failure costs about 10 s.
                Thread.Sleep(5000);
                throw;
            }
        }
        /// <summary>
        /// Replaces the CNPJNSU row of a CNPJ by deleting every row for it and inserting a new one
        /// with the position data, which leaves exactly one row afterwards. The delete and the
        /// insert are two separate commands on one connection.
        /// </summary>
        private static void updateNSU(string cnpjDestinado, int tpamb, string veraplic, int cstat, string xmotivo, string dhResp, int indcont, string ultnsu, Configs cfg)
        {
            string sqlexp = "";
            try
            {
                Mysql conn = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand cmd = null;

                // Deleting first means the insert never meets an existing row for this CNPJ,
                // whatever was stored before.
                sqlexp = "DELETE FROM CNPJNSU WHERE CNPJ = ?";

                cmd = conn.getStatement(sqlexp);
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                cmd.ExecuteNonQuery();
                cmd.Dispose();

                sqlexp = " INSERT INTO CNPJNSU " +
                                " (cnpj, tpamb, veraplic, cstat, xmotivo, dhresp, indcont, ultnsu) " +
                                " VALUES (?, ?, ?, ?, ?, ?, ?, ?)";


                cmd = conn.getStatement(sqlexp);
                cmd.Parameters.Clear();

                cmd.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                cmd.Parameters.Add("@tpamb", OdbcType.Int).Value = tpamb;
                cmd.Parameters.Add("@veraplic", OdbcType.Text).Value = veraplic;
                cmd.Parameters.Add("@cstat", OdbcType.Int).Value = cstat;
                cmd.Parameters.Add("@xmotivo", OdbcType.Text).Value = xmotivo;
                cmd.Parameters.Add("@dhresp", OdbcType.Text).Value = dhResp;
                cmd.Parameters.Add("@indcont", OdbcType.Int).Value = indcont;
                cmd.Parameters.Add("@ultnsu", OdbcType.Text).Value = ultnsu;

                cmd.ExecuteNonQuery();
                cmd.Dispose();

                conn.close();
            }
            catch (Exception eSeg)
            {
                string msg = eSeg.Message.Replace('\n', ' ');
                Logs.addLog("ThreadProcessaNFDestinada", "updateNSU()", msg, cfg, null, cnpjDestinado + " - " + ultnsu);
                Thread.Sleep(5000);
                throw;
            }
        }

        /// <summary>
        /// Does the same delete-then-insert as updateNSU, on CNPJNSUCTE. initCTEDestinado passes
        /// indcont as maxNSU converted to an integer, or -1 when that tag was missing. ultnsu is
        /// the ultNSU text or the stored fallback.
        /// </summary>
        private static void updateNSUCTE(string cnpjDestinado, int tpamb, string veraplic, int cstat, string xmotivo, string dhResp, int indcont, string ultnsu, Configs cfg)
        {
            string sqlexp = "";
            try
            {
                Mysql conn = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand cmd = null;

                // After this delete, the insert below is the only row for the CNPJ, even if
                // duplicates existed before.
                sqlexp = "DELETE FROM CNPJNSUCTE WHERE CNPJ = ?";

                cmd = conn.getStatement(sqlexp);
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                cmd.ExecuteNonQuery();
                cmd.Dispose();

                sqlexp = " INSERT INTO CNPJNSUCTE " +
                                " (cnpj, tpamb, veraplic, cstat, xmotivo, dhresp, indcont, ultnsu) " +
                                " VALUES (?, ?, ?, ?, ?, ?, ?, ?)";


                cmd = conn.getStatement(sqlexp);
                cmd.Parameters.Clear();

                cmd.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                cmd.Parameters.Add("@tpamb", OdbcType.Int).Value = tpamb;
                cmd.Parameters.Add("@veraplic", OdbcType.Text).Value = veraplic;
                cmd.Parameters.Add("@cstat", OdbcType.Int).Value = cstat;
                cmd.Parameters.Add("@xmotivo", OdbcType.Text).Value = xmotivo;
                cmd.Parameters.Add("@dhresp", OdbcType.Text).Value = dhResp;
                cmd.Parameters.Add("@indcont", OdbcType.Int).Value = indcont;
                cmd.Parameters.Add("@ultnsu", OdbcType.Text).Value = ultnsu;

                cmd.ExecuteNonQuery();
                cmd.Dispose();

                conn.close();
            }
            catch (Exception eSeg)
            {
                string msg = eSeg.Message.Replace('\n', ' ');
                Logs.addLog("ThreadProcessaNFDestinada", "updateNSUCTE()", msg, cfg, null, cnpjDestinado + " - " + ultnsu);
                Thread.Sleep(5000);
                throw;
            }
        }

        /// <summary>
        /// Upserts one RESNFE row by chnfe, with a SELECT deciding between INSERT and UPDATE. The
        /// UPDATE leaves csitnfe, csitconf and csitconfemcurso alone, so situations set after the
        /// first insert survive when the same entry is processed again.
        /// </summary>
        private static void insertResNFe(string cnpjDestinado, string nsu, string chnfe, string cpf_cnpj, string xnome, string ie,
            string demi,  string tpnf, string vnf, string digval, string dhrecbto, string csitnfe, string csitconf, int csitconfemcurso, Configs cfg)
        {
            string sqlexp = "";
            try
            {
                Mysql conn = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand cmd = null;

                // Existence is checked by chnfe only, so the same key arriving under another CNPJ
                // or NSU overwrites those columns of the existing row.
                sqlexp = "SELECT CHNFE FROM RESNFE WHERE CHNFE = ?";
                DataView dv = retornaDataView(conn, sqlexp, chnfe);
                if (dv.Count == 0)
                {

                    sqlexp = " INSERT INTO RESNFE " +
                                    " (cnpj, nsu, chnfe, cpf_cnpj, xnome, ie, demi, tpnf, vnf, digval, dhrecbto, csitnfe, csitconf, csitconfemcurso) " +
                                    " VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

                    cmd = conn.getStatement(sqlexp);
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                    cmd.Parameters.Add("@nsu", OdbcType.Text).Value = nsu;
                    cmd.Parameters.Add("@chnfe", OdbcType.Text).Value = chnfe;
                    cmd.Parameters.Add("@cpf_cnpj", OdbcType.Text).Value = cpf_cnpj;
                    cmd.Parameters.Add("@xnome", OdbcType.Text).Value = xnome;
                    cmd.Parameters.Add("@ie", OdbcType.Text).Value = ie;
                    cmd.Parameters.Add("@demi", OdbcType.Text).Value = demi;
                    cmd.Parameters.Add("@tpnf", OdbcType.Text).Value = tpnf;
                    // vnf is parsed with en-US rules. "1234.56" gives 1234.56 on any machine,
                    // while "1234,56" reads the comma as a thousands separator and gives 123456.
                    // Text that does not parse throws and aborts the file.
                    cmd.Parameters.Add("@vnf", OdbcType.Double).Value = decimal.Parse(vnf, CultureInfo.GetCultureInfo("en-US"));
                    cmd.Parameters.Add("@digval", OdbcType.Text).Value = digval;
                    cmd.Parameters.Add("@dhrecbto", OdbcType.Text).Value = dhrecbto;
                    // csitnfe and csitconf arrive as text and must hold integers, or
                    // Convert.ToInt32 throws.
                    cmd.Parameters.Add("@csitnfe", OdbcType.Int).Value = Convert.ToInt32(csitnfe);
                    cmd.Parameters.Add("@csitconf", OdbcType.Int).Value = Convert.ToInt32(csitconf);
                    cmd.Parameters.Add("@csitconfemcurso", OdbcType.Int).Value = csitconfemcurso;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
                else
                {
                    // The parameter order here differs from the INSERT: chnfe moves to the end to
                    // match the WHERE mark.
                    sqlexp = " UPDATE RESNFE SET " +
                              " cnpj= ?, nsu= ?,cpf_cnpj= ?, xnome= ?,  ie= ?,  demi= ?,  tpnf= ?,  vnf= ?,  digval= ?,  dhrecbto= ? " +
                              " WHERE  chnfe= ? ";


                    cmd = conn.getStatement(sqlexp);
                    cmd.Parameters.Clear();

                    cmd.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                    cmd.Parameters.Add("@nsu", OdbcType.Text).Value = nsu;
                    cmd.Parameters.Add("@cpf_cnpj", OdbcType.Text).Value = cpf_cnpj;
                    cmd.Parameters.Add("@xnome", OdbcType.Text).Value = xnome;
                    cmd.Parameters.Add("@ie", OdbcType.Text).Value = ie;
                    cmd.Parameters.Add("@demi", OdbcType.Text).Value = demi;
                    cmd.Parameters.Add("@tpnf", OdbcType.Text).Value = tpnf;
                    cmd.Parameters.Add("@vnf", OdbcType.Double).Value = decimal.Parse(vnf, CultureInfo.GetCultureInfo("en-US"));
                    cmd.Parameters.Add("@digval", OdbcType.Text).Value = digval;
                    cmd.Parameters.Add("@dhrecbto", OdbcType.Text).Value = dhrecbto;
                    cmd.Parameters.Add("@chnfe", OdbcType.Text).Value = chnfe;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }

                // dv is disposed only after the write, and the connection is closed last.
                dv.Dispose();

                conn.close();
            }
            catch (Exception eSeg)
            {
                string msg = eSeg.Message.Replace('\n', ' ');
                Logs.addLog("ThreadProcessaNFDestinada", "insertResNFe()", msg, cfg, null, "cnpj - " + cnpjDestinado + "\nchnfe - " + chnfe);
                Thread.Sleep(5000);
                throw;
            }
        }
        /// <summary>
        /// Performs the same upsert as insertResNFe against RESNFE_OUTROS, for notes whose
        /// destination is not the file's CNPJ. The cnpj column holds that other destination. It is
        /// also keyed by chnfe alone, and its UPDATE likewise keeps the situation columns.
        /// </summary>
        private static void insertResNFe_OUTROS(string cnpjDestinado, string nsu, string chnfe, string cpf_cnpj, string xnome, string ie,
            string demi, string tpnf, string vnf, string digval, string dhrecbto, string csitnfe, string csitconf, int csitconfemcurso, Configs cfg)
        {
            string sqlexp = "";
            try
            {
                Mysql conn = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand cmd = null;

                sqlexp = "SELECT CHNFE FROM RESNFE_OUTROS WHERE CHNFE = ?";
                DataView dv = retornaDataView(conn, sqlexp, chnfe);
                if (dv.Count == 0)
                {

                    sqlexp = " INSERT INTO RESNFE_OUTROS " +
                                    " (cnpj, nsu, chnfe, cpf_cnpj, xnome, ie, demi, tpnf, vnf, digval, dhrecbto, csitnfe, csitconf, csitconfemcurso) " +
                                    " VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

                    cmd = conn.getStatement(sqlexp);
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                    cmd.Parameters.Add("@nsu", OdbcType.Text).Value = nsu;
                    cmd.Parameters.Add("@chnfe", OdbcType.Text).Value = chnfe;
                    cmd.Parameters.Add("@cpf_cnpj", OdbcType.Text).Value = cpf_cnpj;
                    cmd.Parameters.Add("@xnome", OdbcType.Text).Value = xnome;
                    cmd.Parameters.Add("@ie", OdbcType.Text).Value = ie;
                    cmd.Parameters.Add("@demi", OdbcType.Text).Value = demi;
                    cmd.Parameters.Add("@tpnf", OdbcType.Text).Value = tpnf;
                    // vnf gets the same en-US parsing as in insertResNFe, so a dot is the decimal
                    // separator.
                    cmd.Parameters.Add("@vnf", OdbcType.Double).Value = decimal.Parse(vnf, CultureInfo.GetCultureInfo("en-US"));
                    cmd.Parameters.Add("@digval", OdbcType.Text).Value = digval;
                    cmd.Parameters.Add("@dhrecbto", OdbcType.Text).Value = dhrecbto;
                    cmd.Parameters.Add("@csitnfe", OdbcType.Int).Value = Convert.ToInt32(csitnfe);
                    cmd.Parameters.Add("@csitconf", OdbcType.Int).Value = Convert.ToInt32(csitconf);
                    cmd.Parameters.Add("@csitconfemcurso", OdbcType.Int).Value = csitconfemcurso;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
                else
                {
                    sqlexp = " UPDATE RESNFE_OUTROS SET " +
                              " cnpj= ?, nsu= ?,cpf_cnpj= ?, xnome= ?,  ie= ?,  demi= ?,  tpnf= ?,  vnf= ?,  digval= ?,  dhrecbto= ? " +
                              " WHERE  chnfe= ? ";


                    cmd = conn.getStatement(sqlexp);
                    cmd.Parameters.Clear();

                    cmd.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                    cmd.Parameters.Add("@nsu", OdbcType.Text).Value = nsu;
                    cmd.Parameters.Add("@cpf_cnpj", OdbcType.Text).Value = cpf_cnpj;
                    cmd.Parameters.Add("@xnome", OdbcType.Text).Value = xnome;
                    cmd.Parameters.Add("@ie", OdbcType.Text).Value = ie;
                    cmd.Parameters.Add("@demi", OdbcType.Text).Value = demi;
                    cmd.Parameters.Add("@tpnf", OdbcType.Text).Value = tpnf;
                    cmd.Parameters.Add("@vnf", OdbcType.Double).Value = decimal.Parse(vnf, CultureInfo.GetCultureInfo("en-US"));
                    cmd.Parameters.Add("@digval", OdbcType.Text).Value = digval;
                    cmd.Parameters.Add("@dhrecbto", OdbcType.Text).Value = dhrecbto;
                    cmd.Parameters.Add("@chnfe", OdbcType.Text).Value = chnfe;

                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }

                dv.Dispose();

                conn.close();
            }
            catch (Exception eSeg)
            {
                string msg = eSeg.Message.Replace('\n', ' ');
                Logs.addLog("ThreadProcessaNFDestinada", "insertResNFe_OUTROS()", msg, cfg, null, "cnpj - " + cnpjDestinado + "\nchnfe - " + chnfe);
                Thread.Sleep(5000);
                throw;
            }
        }
        /// <summary>
        /// Upserts a cancellation into RESCANC by chnfe, then writes situation 3 into RESNFE for
        /// every key present in RESCANC. Unlike insertResNFe, it binds with AddWithValue, so the
        /// ODBC types follow the .NET values.
        /// </summary>
        private static void insertResCanc(string cnpjDestinado, string nsu, string chnfe, string cpf_cnpj, string xnome, string ie,
            string demi, string tpnf, string vnf, string digval, string dhrecbto, string csitnfe, string xmlprocEventoNFe, Configs cfg)
        {
            string sqlexp = "";
            try
            {
                Mysql conn = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand cmd = null;

                sqlexp = "SELECT CHNFE FROM RESCANC WHERE CHNFE = ?";
                DataView dv = retornaDataView(conn, sqlexp, chnfe);
                if (dv.Count == 0)
                {

                    sqlexp = " INSERT INTO RESCANC " +
                                " (cnpj, nsu, chnfe, cpf_cnpj, xnome, ie, demi, tpnf, vnf, digval, dhrecbto, csitnfe, xmlprocEventoNFe) " +
                                " VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

                    cmd = conn.getStatement(sqlexp);
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@cnpj", cnpjDestinado);
                    cmd.Parameters.AddWithValue("@nsu", nsu);
                    cmd.Parameters.AddWithValue("@chnfe", chnfe);
                    cmd.Parameters.AddWithValue("@cpf_cnpj", cpf_cnpj);
                    cmd.Parameters.AddWithValue("@xnome", xnome);
                    cmd.Parameters.AddWithValue("@ie", ie);
                    cmd.Parameters.AddWithValue("@demi", demi);
                    cmd.Parameters.AddWithValue("@tpnf", tpnf);
                    cmd.Parameters.AddWithValue("@vnf", Convert.ToDouble(vnf));
                    cmd.Parameters.AddWithValue("@digval", digval);
                    cmd.Parameters.AddWithValue("@dhrecbto", dhrecbto);
                    cmd.Parameters.AddWithValue("@csitnfe", Convert.ToInt32(csitnfe));
                    cmd.Parameters.AddWithValue("@xmlprocEventoNFe", xmlprocEventoNFe);

                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
                else
                {
                    // This UPDATE also rewrites csitnfe and the stored event XML. chnfe, bound
                    // last, must match the WHERE mark.
                    sqlexp = " UPDATE RESCANC SET " +
                              " cnpj = ?, nsu = ?, cpf_cnpj = ?, xnome = ?, ie = ?, demi = ?, tpnf = ?, vnf = ?, digval = ?, dhrecbto = ?, csitnfe = ?, " +
                              " xmlprocEventoNFe = ? " +
                              " WHERE chnfe = ?";


                    cmd = conn.getStatement(sqlexp);
                    cmd.Parameters.Clear();

                    cmd.Parameters.AddWithValue("@cnpj", cnpjDestinado);
                    cmd.Parameters.AddWithValue("@nsu", nsu);
                    cmd.Parameters.AddWithValue("@cpf_cnpj", cpf_cnpj);
                    cmd.Parameters.AddWithValue("@xnome", xnome);
                    cmd.Parameters.AddWithValue("@ie", ie);
                    cmd.Parameters.AddWithValue("@demi", demi);
                    cmd.Parameters.AddWithValue("@tpnf", tpnf);
                    cmd.Parameters.AddWithValue("@vnf", Convert.ToDouble(vnf));
                    cmd.Parameters.AddWithValue("@digval", digval);
                    cmd.Parameters.AddWithValue("@dhrecbto", dhrecbto);
                    cmd.Parameters.AddWithValue("@csitnfe", Convert.ToInt32(csitnfe));
                    cmd.Parameters.AddWithValue("@xmlprocEventoNFe", xmlprocEventoNFe);
                    cmd.Parameters.AddWithValue("@chnfe", chnfe);

                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }

                // The join syntax is chosen from the driver name, compared case-insensitively. The
                // three MySQL driver names and any unknown name get the multi-table UPDATE; the
                // two PostgreSQL names get UPDATE ... FROM. Unlike updateCancelamentos, this
                // touches every matching RESNFE row whatever its current situation.
                if (cfg.protocoloBanco_.Equals("MySQL ODBC 5.1 Driver", StringComparison.OrdinalIgnoreCase) ||
                    cfg.protocoloBanco_.Equals("MySQL ODBC 5.3 ANSI Driver", StringComparison.OrdinalIgnoreCase) ||
                    cfg.protocoloBanco_.Equals("MySQL ODBC 5.3 Unicode Driver", StringComparison.OrdinalIgnoreCase))
                {
                    cmd = conn.getStatement("UPDATE resnfe r, rescanc c SET r.csitnfe = 3 WHERE c.chnfe = r.chnfe");
                    cmd.Parameters.Clear();
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
                else if (cfg.protocoloBanco_.Equals("PostgreSQL ANSI", StringComparison.OrdinalIgnoreCase) ||
                    cfg.protocoloBanco_.Equals("PostgreSQL ANSI(x64)", StringComparison.OrdinalIgnoreCase))
                {
                    // PostgreSQL does not accept a qualified target column in SET, so csitnfe is
                    // written without the alias.
                    cmd = conn.getStatement("UPDATE resnfe as r SET csitnfe = 3 from rescanc c  WHERE c.chnfe = r.chnfe");
                    cmd.Parameters.Clear();
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
                else
                {
                    // Any driver name not listed falls back to the MySQL multi-table form.
                    cmd = conn.getStatement("UPDATE resnfe r, rescanc c SET r.csitnfe = 3 WHERE c.chnfe = r.chnfe");
                    cmd.Parameters.Clear();
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                }
                                
                dv.Dispose();
                conn.close();
            }
            catch (Exception eSeg)
            {
                string msg = eSeg.Message.Replace('\n', ' ');
                Logs.addLog("ThreadProcessaNFDestinada", "insertResCanc()", msg, cfg, null, "cnpj - " + cnpjDestinado + "\nchnfe - " + chnfe);
                Thread.Sleep(5000);
                throw;
            }
        }
        /// <summary>
        /// The existence check and the update both match the issuer document against the
        /// cpf_cnpj column. Both filters also use chnfe and nseqevento, so each
        /// correction sequence is one row.
        /// </summary>
        private static void insertResCCE(string cnpjDestinado, string cpf_cnpj, string nsu, string chnfe, string dhevento, string tpevento, string nseqevento, 
            string descevento, string xcorrecao, string tpnf, string dhrecbto, Configs cfg, string xmlrescce)
        {
            string sqlexp = "";
            try
            {
                Mysql conn = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand cmd = null;

                sqlexp = "SELECT CHNFE FROM RESCCE WHERE cpf_cnpj = ? and CHNFE = ? and nseqevento = ?";
                // The three values must stay in the order of the ? marks: cpf_cnpj, chnfe,
                // nseqevento.
                DataView dv = retornaDataView(conn, sqlexp, cpf_cnpj, chnfe, nseqevento);
                if (dv.Count == 0)
                {

                    // tpnf is whatever the caller passes; initCTEDestinado passes an empty string.
                    sqlexp = " INSERT INTO RESCCE " +
                                    " (cnpj, cpf_cnpj, nsu, chnfe, dhevento, tpevento, nseqevento, descevento, xcorrecao, tpnf, dhrecbto, xmlrescce) " +
                                    " VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

                    cmd = conn.getStatement(sqlexp);
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                    cmd.Parameters.Add("@cpf_cnpj", OdbcType.Text).Value = cpf_cnpj;
                    cmd.Parameters.Add("@nsu", OdbcType.Text).Value = nsu;
                    cmd.Parameters.Add("@chnfe", OdbcType.Text).Value = chnfe;
                    cmd.Parameters.Add("@dhevento", OdbcType.Text).Value = dhevento;
                    cmd.Parameters.Add("@tpevento", OdbcType.Text).Value = tpevento;
                    cmd.Parameters.Add("@nseqevento", OdbcType.Text).Value = nseqevento;
                    cmd.Parameters.Add("@descevento", OdbcType.Text).Value = descevento;
                    cmd.Parameters.Add("@xcorrecao", OdbcType.Text).Value = xcorrecao;
                    cmd.Parameters.Add("@tpnf", OdbcType.Text).Value = tpnf;
                    cmd.Parameters.Add("@dhrecbto", OdbcType.Text).Value = dhrecbto;
                    cmd.Parameters.Add("@xmlrescce", OdbcType.Text).Value = xmlrescce;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
                else
                {
                    // The key columns are not rewritten. Only the other fields and the stored XML
                    // are refreshed, with nsu and cnpj taken from the latest response.
                    sqlexp = " UPDATE RESCCE SET " +
                                " nsu = ?,  cnpj = ?, dhevento = ?, tpevento = ?, descevento = ?, xcorrecao = ?, tpnf = ?, dhrecbto = ?, xmlrescce = ? " +
                                " WHERE cpf_cnpj = ? AND chnfe = ? AND nseqevento = ?";


                    cmd = conn.getStatement(sqlexp);
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("@nsu", OdbcType.Text).Value = nsu;
                    cmd.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                    cmd.Parameters.Add("@dhevento", OdbcType.Text).Value = dhevento;
                    cmd.Parameters.Add("@tpevento", OdbcType.Text).Value = tpevento;
                    cmd.Parameters.Add("@descevento", OdbcType.Text).Value = descevento;
                    cmd.Parameters.Add("@xcorrecao", OdbcType.Text).Value = xcorrecao;
                    cmd.Parameters.Add("@tpnf", OdbcType.Text).Value = tpnf;
                    cmd.Parameters.Add("@dhrecbto", OdbcType.Text).Value = dhrecbto;
                    cmd.Parameters.Add("@xmlrescce", OdbcType.Text).Value = xmlrescce;
                    cmd.Parameters.Add("@cpf_cnpj", OdbcType.Text).Value = cpf_cnpj;
                    cmd.Parameters.Add("@chnfe", OdbcType.Text).Value = chnfe;
                    cmd.Parameters.Add("@nseqevento", OdbcType.Text).Value = nseqevento;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }

                dv.Dispose();

                conn.close();
            }
            catch (Exception eSeg)
            {
                string msg = eSeg.Message.Replace('\n', ' ');
                Logs.addLog("ThreadProcessaNFDestinada", "insertResCCE()", msg, cfg, null, "cnpj - " + cnpjDestinado + "\nchnfe - " + chnfe);
                Thread.Sleep(5000);
                throw;
            }
        }

        /// <summary>
        /// Upserts a resEvento summary into RESEVENTO. The UPDATE sets every non-key column from
        /// the latest response, including cnpj, cpf_cnpj and the stored XML.
        /// </summary>
        private static void insertResEvento(string cnpjDestinado, string chnfe, string dhEvento, string tpEvento, string nSeqEvento, string xEvento, string dhRecbto,
            string nprot, string cOrgao, string nsu, string cpf_cnpj, string xmlResEvento, Configs cfg)
        {

            string sqlexp = "";
            try
            {
                Mysql conn = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand cmd = null;

                // The values reach the ? marks in the order chnfe, tpEvento, nSeqEvento, and the
                // UPDATE below uses the same three columns as its filter.
                sqlexp = "SELECT CHNFE FROM RESEVENTO WHERE CHNFE = ? AND TPEVENTO = ? AND NSEQEVENTO = ?";
                DataView dv = retornaDataView(conn, sqlexp, chnfe, tpEvento, nSeqEvento);
                if (dv.Count == 0)
                {

                    // Parameters follow the column list, with cnpj after nsu and cpf_cnpj last,
                    // because they bind by position.
                    sqlexp = " INSERT INTO RESEVENTO " +
                                    " (chnfe, dhEvento, tpEvento, nSeqEvento, xEvento, dhRecbto, nprot, cOrgao, nsu, cnpj, xmlResEvento, cpf_cnpj) " +
                                    " VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

                    cmd = conn.getStatement(sqlexp);
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@chnfe", chnfe);
                    cmd.Parameters.AddWithValue("@dhEvento", dhEvento);
                    cmd.Parameters.AddWithValue("@tpEvento", tpEvento);
                    cmd.Parameters.AddWithValue("@nSeqEvento", nSeqEvento);
                    cmd.Parameters.AddWithValue("@xEvento", xEvento);
                    cmd.Parameters.AddWithValue("@dhRecbto", dhRecbto);
                    cmd.Parameters.AddWithValue("@nprot", nprot);
                    cmd.Parameters.AddWithValue("@cOrgao", cOrgao);
                    cmd.Parameters.AddWithValue("@nsu", nsu);
                    cmd.Parameters.AddWithValue("@cnpj", cnpjDestinado);
                    cmd.Parameters.AddWithValue("@xmlResEvento", xmlResEvento);
                    cmd.Parameters.AddWithValue("@cpf_cnpj", cpf_cnpj);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
                else
                {
                    sqlexp = " UPDATE RESEVENTO SET " +
                              " dhEvento = ? , " +
                              " cpf_cnpj = ?, xEvento = ? , " +
                              " dhRecbto = ? , nprot = ? , cOrgao = ? , nsu = ? , cnpj = ?, " +
                               " xmlResEvento = ?" +
                              " WHERE  chnfe= ? AND tpEvento = ? AND nSeqEvento = ?";

                    cmd = conn.getStatement(sqlexp);
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@dhEvento", dhEvento);
                    cmd.Parameters.AddWithValue("@cpf_cnpj", cpf_cnpj);
                    cmd.Parameters.AddWithValue("@xEvento", xEvento);
                    cmd.Parameters.AddWithValue("@dhRecbto", dhRecbto);
                    cmd.Parameters.AddWithValue("@nprot", nprot);
                    cmd.Parameters.AddWithValue("@cOrgao", cOrgao);
                    cmd.Parameters.AddWithValue("@nsu", nsu);
                    cmd.Parameters.AddWithValue("@cnpj", cnpjDestinado);
                    cmd.Parameters.AddWithValue("@xmlResEvento", xmlResEvento);
                    cmd.Parameters.AddWithValue("@chnfe", chnfe);
                    cmd.Parameters.AddWithValue("@tpEvento", tpEvento);
                    cmd.Parameters.AddWithValue("@nSeqEvento", nSeqEvento);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }

                dv.Dispose();

                conn.close();
            }
            catch (Exception eSeg)
            {
                string msg = eSeg.Message.Replace('\n', ' ');
                Logs.addLog("ThreadProcessaNFDestinada", "insertResEvento()", msg, cfg, null, "cnpj - " + cnpjDestinado + "\nchnfe - " + chnfe);
                Thread.Sleep(5000);
                throw;
            }
        }

        /// <summary>
        /// Existence is checked by chnfe, tpEvento and nseqevento, the same filter the update
        /// uses. A second event type for the same key therefore gets its own row.
        /// </summary>
        private static void insertResManifesto(string chnfe, string nsu, string cnpjDestinado, string dhevento, string tpEvento, string nseqevento, string verevento, string descevento,
            string xmlManifesto, string cpf_cnpj, Configs cfg)
        {
            string sqlexp = "";
            try
            {
                Mysql conn = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand cmd = null;

                sqlexp = "SELECT CHNFE FROM RESMANIFESTO WHERE CHNFE = ? AND TPEVENTO = ? AND NSEQEVENTO = ?";
                // The values must stay in the order chnfe, tpEvento, nseqevento to match the ?
                // marks.
                DataView dv = retornaDataView(conn, sqlexp, chnfe, tpEvento, nseqevento);
                if (dv.Count == 0)
                {

                    sqlexp = " INSERT INTO RESMANIFESTO " +
                                    " (chnfe, nsu, cnpj, dhevento, tpEvento, nseqevento, verevento, descevento, xmlmanifesto, cpf_cnpj) " +
                                    " VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

                    cmd = conn.getStatement(sqlexp);
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@chnfe", chnfe);
                    cmd.Parameters.AddWithValue("@nsu", nsu);
                    cmd.Parameters.AddWithValue("@cnpj", cnpjDestinado);
                    cmd.Parameters.AddWithValue("@dhevento", dhevento);
                    cmd.Parameters.AddWithValue("@tpEvento", tpEvento);
                    cmd.Parameters.AddWithValue("@nseqevento", nseqevento);
                    cmd.Parameters.AddWithValue("@verevento", verevento);
                    cmd.Parameters.AddWithValue("@descevento", descevento);
                    cmd.Parameters.AddWithValue("@xmlmanifesto", xmlManifesto);
                    cmd.Parameters.AddWithValue("@cpf_cnpj", cpf_cnpj);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
                else
                {
                    // The key columns stay as they are. nsu, cnpj, date, version, description, XML
                    // and cpf_cnpj are replaced.
                    sqlexp = " UPDATE RESMANIFESTO SET " +
                                  " nsu = ?, cnpj = ?, dhevento = ?, verevento = ?, descevento = ?, xmlmanifesto = ?, cpf_cnpj = ? " +
                                  " WHERE chnfe = ? AND tpEvento = ? AND nseqevento = ?";

                    cmd = conn.getStatement(sqlexp);
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@nsu", nsu);
                    cmd.Parameters.AddWithValue("@cnpj", cnpjDestinado);
                    cmd.Parameters.AddWithValue("@dhevento", dhevento);
                    cmd.Parameters.AddWithValue("@verevento", verevento);
                    cmd.Parameters.AddWithValue("@descevento", descevento);
                    cmd.Parameters.AddWithValue("@xmlmanifesto", xmlManifesto);
                    cmd.Parameters.AddWithValue("@cpf_cnpj", cpf_cnpj);
                    cmd.Parameters.AddWithValue("@chnfe", chnfe);
                    cmd.Parameters.AddWithValue("@tpEvento", tpEvento);
                    cmd.Parameters.AddWithValue("@nseqevento", nseqevento);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }

                dv.Dispose();

                conn.close();
            }
            catch (Exception eSeg)
            {
                string msg = eSeg.Message.Replace('\n', ' ');
                Logs.addLog("ThreadProcessaNFDestinada", "insertResManifesto()", msg, cfg, null, "cnpj - " + cnpjDestinado + "\nchnfe - " + chnfe);
                Thread.Sleep(5000);
                throw;
            }
        }


        /// <summary>
        /// Counts the RESNFE rows of the CNPJ still at CSITCONF 0, the value initCTEDestinado gives
        /// new rows. It e-mails that count when it is positive and the CNPJ has a notice address
        /// configured. Errors are logged, followed by a 5 s pause, and rethrown.
        /// </summary>
        public static void verificaExistenciaDeNotasAManifestar(string cnpjDestinado, string razao, Configs cfg)
        {
            string sqlexp = "";
            try
            {
                Mysql conn = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                sqlexp = "SELECT count(r.cnpj) as total FROM RESNFE r  WHERE R.CNPJ = ?  AND R.CSITCONF = 0";
                DataView dv = retornaDataView(conn, sqlexp, cnpjDestinado);
                // COUNT returns one row even with no matches, so the total decides. Example: a
                // total of 0 sends nothing, while a total of 3 sends a mail reporting 3 notes.
                if (dv.Count > 0)
                {
                    if (Convert.ToInt32(dv[0]["total"].ToString()) > 0)
                    {
                        Certificado cfgCNPJ = Configs.getConfigCNPJ(cnpjDestinado);
                        // An address list that is empty or only blanks disables the mail.
                        if (cfgCNPJ.emailAvisoManifestacaoDestinatario_.Trim().Length > 0)
                        {
                            // Send failures are logged inside sendMailExisteManifestacaoNota and
                            // do not reach this method's catch.
                            sendMailExisteManifestacaoNota(cnpjDestinado, razao, cfgCNPJ.emailAvisoManifestacaoDestinatario_, Convert.ToInt32(dv[0]["total"].ToString()));
                        }
                    }
                }
                dv.Dispose();
                conn.close();
            }
            catch (Exception eSeg)
            {
                string msg = eSeg.Message.Replace('\n', ' ');
                Logs.addLog("ThreadProcessaNFDestinada", "verificaExistenciaDeNotasAManifestar()", msg, cfg, null, "cnpj - " + cnpjDestinado);
                Thread.Sleep(5000);
                throw;
            }
        }
        /// <summary>
        /// Sends one HTML notice through the monitoring SMTP settings, read again from getConfs.
        /// Errors of any kind are logged and become false instead of being rethrown, unlike the
        /// database helpers.
        /// </summary>
        private static bool sendMailExisteManifestacaoNota(string cnpj, string razao, string destinatario, int qntNotas)
        {
            Configs cfg = BraroLio.Configs.getConfs();
            MailBee.SmtpMail.Smtp mailer = null;

            // The license key is set on the library's global state before the Smtp object is
            // created.
            MailBee.Global.LicenseKey = "YOUR-MAILBEE-LICENSE-KEY";
            try
            {
                mailer = new Smtp();
                // Both lists are cleared, so only the single configured server below is used.
                mailer.DnsServers.Clear();
                mailer.SmtpServers.Clear();

                mailer.SmtpServers.Add(cfg.smtpMonitoramento_, cfg.userMonitoramento_, cfg.passMonitoramento_, MailBee.AuthenticationMethods.Auto);
                // The port and timeout apply to the server just added, at index 0.
                mailer.SmtpServers[0].Port = cfg.portaSmtpMonitoramento_;
                mailer.SmtpServers[0].Timeout = int.MaxValue;
                mailer.From.AsString = cfg.addrMonitoramento_;
                char[] delimiterChars = { ';' };
                // The list is split on ';' and each part is trimmed, so "first; second" gives the
                // recipients "first" and "second". A trailing ';' adds an empty last part, which
                // is also passed to To.Add.
                string[] emails = destinatario.Split(delimiterChars);
                mailer.To.Add(emails[0].Trim());
                for (int i = 1; i < emails.Length; i++)
                    mailer.To.Add(emails[i].Trim());
                mailer.Subject = "Notas pendentes de manifestação";
                mailer.BodyHtmlText = montaHtmlMail(cnpj, razao, qntNotas);

                // The flag returned by Send is passed back unchanged.
                bool res = mailer.Send();
                return res;
            }
            catch (MailBee.MailBeeException msExc)
            {
                Logs.addLog("ThreadProcessaNFDestinada", "sendMailExisteManifestacaoNota()", msExc.Message, cnpj + "\n" + destinatario);
                return false;
            }
            catch (Exception ex)
            {
                Logs.addLog("ThreadProcessaNFDestinada", "sendMailExisteManifestacaoNota()", ex.Message, cnpj + "\n" + destinatario);
                return false;
            }
        }
        /// <summary>
        /// Builds a fixed HTML body: a header row and two message rows in an 850-pixel table. The
        /// CNPJ, company name and count are inserted as plain text. Accented words use entities
        /// such as &amp;ccedil; and &amp;atilde;, so the markup itself is ASCII. Example: qntNotas
        /// 3 puts "possui 3 notas" in the first message row.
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
            html += "<TR align=left borderColor=#ffffff bgColor=#ffffff>" +
                    "<TD><FONT size=-1 ";

            html += "face=\"Arial, Helvetica, sans-serif\"><B><br>Verificamos que o CNPJ " + cnpjDestinado + " - " + razao + " possui " + qntNotas.ToString() + " notas " +
                    "pendentes de manifesta&ccedil;&atilde;o.</B></FONT></TD></TR>";

            html += "<TR align=left borderColor=#ffffff bgColor=#ffffff>" +
                    "<TD><FONT size=-1 ";

            html += "face=\"Arial, Helvetica, sans-serif\"><B>Acesse o sistema SybeRa e proceda com a manifesta&ccedil;&atilde;o.</B> </FONT></TD></TR>";



            html += "</TBODY></TABLE>";
            html += "<CENTER></CENTER></CENTER>";
            html += "</BODY></HTML>";

            return html;
        }

        /// <summary>
        /// Returns true when the CNPJ has at least one RESNFE row with CSITCONF from 1 to 4,
        /// CSITNFE still 1 and no DATADOWNLOAD. initCTEDestinado uses it to keep requesting even
        /// when NSU has caught up with maxNSU.
        /// </summary>
        private static bool ExisteNotaManifestadaSemXml(string cnpjDestinado, Configs cfg)
        {
            bool rs = false;
            // The query text is fixed, with the CNPJ as its only parameter.
            string sqlexp = "SELECT * FROM RESNFE WHERE CSITCONF IN (1,2,3,4) AND CSITNFE = 1 AND DATADOWNLOAD IS NULL AND CNPJ = ?";
            try
            {
                Mysql conn = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                DataView dv = retornaDataView(conn, sqlexp, cnpjDestinado);
                if (dv.Count == 0)
                    rs = false;
                else
                    rs = true;
                dv.Dispose();

                conn.close();

                return rs;

            }
            catch (Exception eSeg)
            {
                string msg = eSeg.Message.Replace('\n', ' ');
                Logs.addLog("ThreadProcessaNFDestinada", "ExisteNotaManifestadaSemXml()", msg, cfg, null, null);
                Thread.Sleep(5000);
                // Errors are logged, followed by a 5 s pause, and rethrown. When called from
                // initCTEDestinado, this happens after the file is already deleted.
                throw;
            }
        }
    }
}
