/*
 * Polls the resnfe table for rows that request a recipient action (csitconfemcurso other than -1).
 * For each row it builds an NF-e recipient event, signs it, wraps it in an envEvento batch, sends
 * it to the national event reception web service and writes the answer back to the same row.
 * initThread calls initManifesta in a loop while Sincronize.inExec() holds. Each pass reads the
 * configuration, opens its own Mysql connection, processes the rows and sleeps 60 seconds.
 * updateResNfe stores an accepted event and updateResNfeErroEvento stores a rejected one; each
 * opens its own connection and sets csitconfemcurso back to -1. An accepted event that matches the
 * configured auto-save type can also trigger a download, a save and an optional TXT conversion of
 * the destined note.
 */
using System;
using System.Xml;
using System.Net;
using System.Security.Cryptography.X509Certificates;

using BraroLio;
using System.Data;

namespace WeldeRen
{
    /// <summary>
    /// Classe para controlar Confirmação, Desconhecimento e Operação não realizada sobre Notas destinadas do webservice SEFAZ
    /// </summary>
    public class ThreadManifestaDestinatario
    {
        /// <summary>
        /// An interrupt is swallowed inside initManifesta, so this loop only ends when inExec()
        /// returns false, checked between passes.
        /// </summary>
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initManifesta();
            }
        }

        /// <summary>
        /// Runs one pass: it sends a signed recipient event for every resnfe row whose
        /// csitconfemcurso is not -1, then stores the outcome. Both the success path and the error
        /// path set csitconfemcurso back to -1, so a row is sent once per request and is not
        /// retried automatically; only a row that throws stays pending for the next pass.
        /// </summary>
        public static void initManifesta()
        {
            Configs c = null;
            Certificado certificado = null;

            string xmlNotaTratado = "";
            // Declared before the try so that both catch handlers can log the access key of the
            // row being processed.
            string chaveNfe = "";
            try
            {

                c = Configs.getConfs();

                Mysql mysql = new Mysql(c.servidor_, System.Convert.ToString(c.portaBanco_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                // -1 in csitconfemcurso means no action pending; any other value is the action
                // code to send.
                string sql = "select * from resnfe where csitconfemcurso <> -1";
                DataView dataView = mysql.RetornaDataSet(sql).Tables[0].DefaultView;
                if (dataView != null)
                {
                    for (int intPont = 0; (intPont < dataView.Count); intPont++)
                    {
                        try
                        {
                        string cnpjDestino = dataView[intPont]["cnpj"].ToString();
                        chaveNfe = dataView[intPont]["chnfe"].ToString();
                        string csitconf = dataView[intPont]["csitconfemcurso"].ToString();
                        // The certificate is looked up per recipient document, so rows in one pass
                        // may be signed with different certificates and sent to different
                        // environments (tpAmb).
                        certificado = Configs.getConfigCNPJ(cnpjDestino);
                        
                        string tpEvento = "";
                        string descEvento = "";

                        string justificativa = dataView[intPont]["xjust"].ToString();
                        // csitconf must parse as an integer; a non-numeric value throws, the row
                        // is logged and it stays pending. Codes outside 1 to 4 leave tpEvento and
                        // descEvento empty.
                        switch (Convert.ToInt32(csitconf))
                        {
                            case 1:
                                tpEvento = "210200";
                                descEvento = "Confirmacao da Operacao";
                                break;
                            case 2:
                                tpEvento = "210220";
                                descEvento = "Desconhecimento da Operacao";
                                break;
                            case 3:
                                tpEvento = "210240";
                                descEvento = "Operacao nao Realizada";
                                break;
                            case 4:
                                tpEvento = "210210";
                                descEvento = "Ciencia da Operacao";
                                break;
                        }

                        DateTime dt = DateTime.Today;
                        // The parts are not zero-padded, and DateTime.Today carries a midnight
                        // time, so hour, minute, second and millisecond each add a single "0" to
                        // the batch id.
                        string IdLote = Convert.ToString(dt.Year) +
                                        Convert.ToString(dt.Month) +
                                        Convert.ToString(dt.Day) +
                                        Convert.ToString(dt.Hour) +
                                        Convert.ToString(dt.Minute) +
                                        Convert.ToString(dt.Second) +
                                        Convert.ToString(dt.Millisecond);

                        // A dhEvento such as "2024-01-31T10:15:00-03:00": the offset is signed
                        // also when it is not negative ("+00:00").
                        dt = DateTime.Now;
                        string dtevento = dt.ToString("s") + dt.ToString("zzz");

                        string eventVersion = "01";

                        string xml = "";
                        // Id is "ID", the six-digit event type, the access key and "01". The
                        // signature reference _URI is built from it, so the two must stay in step.
                        string Id = "ID" + tpEvento + chaveNfe + eventVersion;

                        // Only xJust goes through SecurityElement.Escape; all other values are
                        // inserted into the XML text exactly as read.
                        xml = "<evento xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n<infEvento Id=\"" + Id + "\">\n"
                             + "<cOrgao>91</cOrgao>\n"
                              + "<tpAmb>" + certificado.ambiente_ + "</tpAmb>\n";
                        // A document of 14 or more characters is sent as CNPJ and a shorter one as
                        // CPF.
                        if (cnpjDestino.Length >= 14)
                            xml = xml + "<CNPJ>" + cnpjDestino + "</CNPJ>\n";
                        else
                            xml = xml + "<CPF>" + cnpjDestino + "</CPF>\n";
                        xml = xml + "<chNFe>" + chaveNfe + "</chNFe>\n"
                                        + "<dhEvento>" + dtevento + "</dhEvento>\n"
                                        + "<tpEvento>" + tpEvento + "</tpEvento>\n"
                                        + "<nSeqEvento>1</nSeqEvento>\n"
                                        + "<verEvento>1.00</verEvento>\n"
                                        + "<detEvento versao=\"1.00\">\n"
                                        + "<descEvento>" + descEvento + "</descEvento>\n";
                        // The justification is added only for type 210240, which is action code 3.
                        if(tpEvento.Equals("210240"))
                            xml = xml + "<xJust>" + System.Security.SecurityElement.Escape(justificativa) + "</xJust>\n";
                        xml += "</detEvento>\n</infEvento>\n</evento>\n";

                        string _URI = "#" + Id;

                        XmlDocument doc = new XmlDocument();
                        // Malformed XML throws here, and the row handler logs it.
                        doc.InnerXml = xml;

                        // Signing must happen before doc.InnerXml is copied into the envelope,
                        // because the signature element is part of that string.
                        SignVerify.SignXML(doc, certificado.codCertificado_, _URI, certificado.senhaCertificado_, certificado);

                        xmlNotaTratado = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                                    "<envEvento xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n" +
                                    "<idLote>" + IdLote + "</idLote>" + doc.InnerXml + "</envEvento>";


                        NfeRecepcaoEvento.NFeRecepcaoEvento4 wsProxy = new NfeRecepcaoEvento.NFeRecepcaoEvento4();



                        if (c.usaProxy_)
                        {
                            System.Net.IWebProxy wp = new WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                            NetworkCredential wpcred = new NetworkCredential(c.userProxy_, c.senhaProxy_);
                            wp.Credentials = wpcred;
                            wsProxy.Proxy = wp;
                        }


                        string URL;
                        URL = "";

                        URL = "https://www.nfe.fazenda.gov.br/NFeRecepcaoEvento4/NFeRecepcaoEvento4.asmx";

                        wsProxy.Url = URL;
                        X509Certificate2 cert = null;

                        // The certificate used for signing also authenticates the TLS connection
                        // as the client certificate.
                        cert = SignVerify.GetSelectedCertificate(certificado.codCertificado_, certificado);

                        wsProxy.ClientCertificates.Add(cert);
                        XmlNode res = null;

                        // doc is reused: loading the envelope replaces the signed event.
                        // DocumentElement.ParentNode is the document node itself, so the whole
                        // envelope is passed to the service.
                        doc.InnerXml = xmlNotaTratado;
                        wsProxy.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap12;

                        // ServicePointManager is process-wide, so this TLS 1.2 setting also
                        // applies to every other connection the process opens afterwards.
                        System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                        res = wsProxy.nfeRecepcaoEventoNF(doc.DocumentElement.ParentNode);


                        XmlDocument responseOfSEFAZ = new XmlDocument();
                        responseOfSEFAZ.InnerXml = res.OuterXml;

                        // The first cStat and xMotivo in document order are taken as the batch
                        // status and reason.
                        int codResEnvio = Convert.ToInt32(responseOfSEFAZ.GetElementsByTagName("cStat")[0].InnerText);
                        string motivoResEnvio = responseOfSEFAZ.GetElementsByTagName("xMotivo")[0].InnerText;

                        // lote processado
                        if (codResEnvio == 128)
                        {
                            // When the batch status is 128, the second cStat and xMotivo in
                            // document order are read as the result of this event.
                            int cstat = Convert.ToInt32(responseOfSEFAZ.GetElementsByTagName("cStat")[1].InnerText);
                            string motivo = responseOfSEFAZ.GetElementsByTagName("xMotivo")[1].InnerText;

                            int tpevento = Convert.ToInt32(responseOfSEFAZ.GetElementsByTagName("tpEvento")[0].InnerText);
                            string xeventoconfirmacao = responseOfSEFAZ.GetElementsByTagName("xEvento")[0].InnerText;
                            string dhregeventoconfirmacao = responseOfSEFAZ.GetElementsByTagName("dhRegEvento")[0].InnerText;
                            // The whole response is kept and stored as the event XML column of the
                            // row.
                            string xmlconfirmacao = responseOfSEFAZ.InnerXml.ToString();

                            string nprot = "";

                            // Stays -1 unless the event status is 135 or 136.
                            int csitConf = -1;

                            // Only 135 and 136 count as accepted; any other event status is stored
                            // through updateResNfeErroEvento.
                            if (cstat == 135 || cstat == 136)
                            {
                                nprot = responseOfSEFAZ.GetElementsByTagName("nProt")[0].InnerText;
                                // The requested action code chooses the column group in
                                // updateResNfe and is compared with the auto-save type below.
                                csitConf = Convert.ToInt32(csitconf);
                                // The boolean result is not checked; if the update fails,
                                // csitconfemcurso keeps its value and the row is selected again on
                                // the next pass.
                                updateResNfe(chaveNfe, Convert.ToDateTime(dhregeventoconfirmacao), cstat.ToString(),
                                                    motivo, DateTime.Now, csitconf, codResEnvio.ToString(),
                                                    motivoResEnvio, xmlconfirmacao, csitConf);

                                int tipoManifestoSalvaNota = -1;
                                // Setting 0 maps to action 1 and setting 1 maps to action 4; any
                                // other setting leaves -1, which never equals an accepted code, so
                                // nothing is saved.
                                switch (c.tipoManifestoSalvaNotaDetinadaAutomaticamente_)
                                {
                                    case 0: tipoManifestoSalvaNota = 1; break;
                                    case 1: tipoManifestoSalvaNota = 4; break;
                                }

                                // Saving needs all three: the auto-save setting on, no saved flag
                                // for this key yet, and the accepted action equal to the mapped
                                // code.
                                if (c.salvaNotaDestinadaAutomaticamente_ && !NfeDestinada.notaJaSalvaAutomaticamente(chaveNfe, c) && csitConf == tipoManifestoSalvaNota)
                                {
                                    string doc_response = NfeDestinada.getDownXmlOfChNfe(c, chaveNfe);

                                    // An empty or whitespace-only download skips saving and leaves
                                    // the saved flag unset.
                                    if (doc_response.Trim().Length > 0)
                                    {
                                        // Files go to the dirOutputNfeEntrada_\<cnpjDestino>\
                                        // folder.
                                        NfeDestinada.salvaXmlDownloadNfeManifestada(chaveNfe, doc_response, c.dirOutputNfeEntrada_ + "\\" + cnpjDestino + "\\");

                                        //salva a flag no banco de dados para nao salvar a nota novamente
                                        NfeDestinada.setNotaJaSalvaAutomaticamente(chaveNfe, c);
                                        if(c.salvaTXTAutomaticoNotaManifestada_) 
                                        {
                                            ConvertLayoutTxtToXml converter = new ConvertLayoutTxtToXml();
                                            // Reads <key>-procNFe.xml from the same recipient
                                            // folder and writes NFe<key>.txt next to it.
                                            converter.convertNfeToTxt(c.dirOutputNfeEntrada_ + "\\" + cnpjDestino + "\\" + chaveNfe + "-procNFe.xml", c.dirOutputNfeEntrada_ + "\\" + cnpjDestino + "\\NFe" + chaveNfe + ".txt");

                                        }
                                    }

                                }
                            }
                            else
                            {
                                /*Erro no evento, mudar a situaçao da nota par -1*/
                                updateResNfeErroEvento(chaveNfe, DateTime.Now, csitconf.ToString(),
                                                    cstat.ToString(), motivo);
                            }
                        }
                        else
                        {
                            /*Erro no evento, mudar a situaçao da nota par -1*/
                            updateResNfeErroEvento(chaveNfe, DateTime.Now, csitconf.ToString(),
                                                codResEnvio.ToString(), motivoResEnvio);
                        }
                        }
                        catch (System.Threading.ThreadInterruptedException)
                        {
                            // Rethrown so that an interrupt is not logged as a row error; the
                            // outer handler then ends the pass without sleeping.
                            throw;
                        }
                        catch (System.Exception exRow)
                        {
                            // The rows after a failing one are still sent in this pass.
                            Logs.addLog("ThreadManifestaDestinatario", "initThread()", exRow.Message, chaveNfe);
                        }
                    }
                }

                // Reached only if the query did not throw; row failures are caught inside the loop
                // and do not prevent this.
                dataView.Dispose();
                mysql.close();

                // A fixed pause between passes, so each row is polled at most about once a minute.
                System.Threading.Thread.Sleep(60000);
            }
            catch (System.Threading.ThreadInterruptedException)
            {
                //Somente termina a thread, nao precisa de nenhum comando especifico ;)
            }
            catch (System.Exception ex)
            {
                // Failures outside the row loop, such as configuration, connection or query
                // errors, end up here, and the pass still sleeps before the next one.
                Logs.addLog("ThreadManifestaDestinatario", "initThread()", ex.Message, chaveNfe);
                System.Threading.Thread.Sleep(60000);
            }
        }


        /// <summary>
        /// Records a rejected or failed event. It stores the date, the requested action code, the
        /// status and the reason as the last event, and sets csitconfemcurso to -1. The row is then
        /// not selected again until a new action is requested. Any exception is logged and the
        /// method returns false.
        /// </summary>
        public static bool updateResNfeErroEvento(string chnfe,
                                         DateTime dataultimoevento, string csitconfultimoevento,
                                         string cstatultimoevento, string xmotivoultimoevento)
        {
            try
            {

                Configs c = Configs.getConfs();
                Mysql mysql = new Mysql(c.servidor_, System.Convert.ToString(c.portaBanco_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                // ODBC binds ? markers by position and ignores parameter names, so the
                // AddWithValue calls below must follow the order of the ? markers in this SQL.
                string sql = " update resnfe set dataultimoevento = ?, csitconfultimoevento = ? ," +
                             " cstatultimoevento = ?, xmotivoultimoevento = ?, csitconfemcurso = ? "+
                             " where chnfe = ? ";

                int csitconfemcurso = -1;

                System.Data.Odbc.OdbcCommand stmt = mysql.getStatement(sql);
                stmt.Parameters.AddWithValue("@dataultimoevento", dataultimoevento);
                stmt.Parameters.AddWithValue("@csitconfultimoevento", csitconfultimoevento);
                stmt.Parameters.AddWithValue("@cstatultimoevento", cstatultimoevento);
                stmt.Parameters.AddWithValue("@xmotivoultimoevento", xmotivoultimoevento);
                stmt.Parameters.AddWithValue("@csitconfemcurso", csitconfemcurso);
                stmt.Parameters.AddWithValue("@chnfe", chnfe);
                stmt.ExecuteNonQuery();
                stmt.Dispose();
                mysql.close();
                mysql = null;

                return true;
            }
            catch (System.Exception ex)
            {
                Logs.addLog("ThreadManifestaDestinatario", "updateResNfeErroEvento()", ex.Message, chnfe);
                return false;
            }
        }


        /// <summary>
        /// Records an accepted event. The csitconf argument picks which column group receives the
        /// registration date, status, reason and XML: 1 confirmacao, 2 desconhecimento, 3
        /// naorealizada, 4 ciencia. The last-event columns are written for every code, and
        /// csitconfemcurso goes back to -1. Any exception is logged and the method returns false.
        /// </summary>
        public static bool updateResNfe(string chnfe, DateTime dataconfirmacao, string cstatconfirmacao,
                                         string xmotivoconfirmacao, DateTime dataultimoevento, string csitconfultimoevento,
                                         string cstatultimoevento, string xmotivoultimoevento, string xmlconfirmacao,
                                         int csitconf)
        {

            string sql = "";
            try
            {
                Configs c = Configs.getConfs();
                Mysql mysql = new Mysql(c.servidor_, System.Convert.ToString(c.portaBanco_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);

                switch (csitconf)
                {
                    case 1:
                        sql = " update resnfe set csitconf = ?, " +
                                    " dataconfirmacao = ?, cstatconfirmacao = ?," +
                                    " xmotivoconfirmacao = ?, xmlconfirmacao = ?, " +
                                    " dataultimoevento = ?, csitconfultimoevento = ? ," +
                                    " cstatultimoevento = ?, xmotivoultimoevento = ?, csitconfemcurso = ? " +
                                    " where chnfe = ? ";
                        break;
                    case 2:
                        sql = " update resnfe set csitconf = ?, " +
                                    " datadesconhecimento = ?, cstatdesconhecimento = ?," +
                                    " xmotivodesconhecimento = ?, xmldesconhecimento = ?, " +
                                    " dataultimoevento = ?, csitconfultimoevento = ? ," +
                                    " cstatultimoevento = ?, xmotivoultimoevento = ?, csitconfemcurso = ? " +
                                    " where chnfe = ? ";
                        break;
                    case 3:
                        sql = " update resnfe set csitconf = ?, " +
                                    " datanaorealizada = ?, cstatnaorealizada = ?," +
                                    " xmotivonaorealizada = ?, xmlnaorealizada = ?, " +
                                    " dataultimoevento = ?, csitconfultimoevento = ? ," +
                                    " cstatultimoevento = ?, xmotivoultimoevento = ?, csitconfemcurso = ? " +
                                    " where chnfe = ? ";
                        break;
                    case 4:
                        sql = " update resnfe set csitconf = ?, " +
                                    " dataciencia = ?, cstatciencia = ?," +
                                    " xmotivociencia = ?, xmlciencia = ?, " +
                                    " dataultimoevento = ?, csitconfultimoevento = ? ," +
                                    " cstatultimoevento = ?, xmotivoultimoevento = ?, csitconfemcurso = ? " +
                                    " where chnfe = ? ";
                        break;
                }

                int csitconfemcurso = -1;

                System.Data.Odbc.OdbcCommand stmt = mysql.getStatement(sql);
                stmt.Parameters.AddWithValue("@csitconf", csitconf);
                // Parameters are bound in SQL order: csitconf, then the four event-specific
                // values, then the five last-event values, then chnfe. Both switches must cover
                // the same codes.
                switch (csitconf)
                {
                    case 1:
                        stmt.Parameters.AddWithValue("@dataconfirmacao", dataconfirmacao);
                        stmt.Parameters.AddWithValue("@cstatconfirmacao", cstatconfirmacao);
                        stmt.Parameters.AddWithValue("@xmotivoconfirmacao", xmotivoconfirmacao);
                        stmt.Parameters.AddWithValue("@xmlconfirmacao", xmlconfirmacao);
                        break;
                    case 2:
                        stmt.Parameters.AddWithValue("@datadesconhecimento", dataconfirmacao);
                        stmt.Parameters.AddWithValue("@cstatdesconhecimento", cstatconfirmacao);
                        stmt.Parameters.AddWithValue("@xmotivodesconhecimento", xmotivoconfirmacao);
                        stmt.Parameters.AddWithValue("@xmldesconhecimento", xmlconfirmacao);
                        break;
                    case 3:
                        stmt.Parameters.AddWithValue("@datanaorealizada", dataconfirmacao);
                        stmt.Parameters.AddWithValue("@cstatnaorealizada", cstatconfirmacao);
                        stmt.Parameters.AddWithValue("@xmotivonaorealizada", xmotivoconfirmacao);
                        stmt.Parameters.AddWithValue("@xmlnaorealizada", xmlconfirmacao);
                        break;
                    case 4:
                        stmt.Parameters.AddWithValue("@dataciencia", dataconfirmacao);
                        stmt.Parameters.AddWithValue("@cstatciencia", cstatconfirmacao);
                        stmt.Parameters.AddWithValue("@xmotivociencia", xmotivoconfirmacao);
                        stmt.Parameters.AddWithValue("@xmlciencia", xmlconfirmacao);
                        break;
                }
                
                stmt.Parameters.AddWithValue("@dataultimoevento", dataultimoevento);
                stmt.Parameters.AddWithValue("@csitconfultimoevento", csitconfultimoevento);
                stmt.Parameters.AddWithValue("@cstatultimoevento", cstatultimoevento);
                stmt.Parameters.AddWithValue("@xmotivoultimoevento", xmotivoultimoevento);
                stmt.Parameters.AddWithValue("@csitconfemcurso", csitconfemcurso);
                stmt.Parameters.AddWithValue("@chnfe", chnfe);
                stmt.ExecuteNonQuery();
                stmt.Dispose();
                mysql.close();
                mysql = null;

                return true;
            }
            catch (System.Exception ex)
            {
                // The method name in this log entry is "updateResNfeConfirmacao()", so search the
                // log for that name.
                Logs.addLog("ThreadManifestaDestinatario", "updateResNfeConfirmacao()", ex.Message, chnfe);
                return false;
            }
        }
    }
}
