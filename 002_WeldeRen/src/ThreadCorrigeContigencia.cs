/*
 * Cancels the notes left with status 8888 in the NOTAS table. initThread runs
 * initCorrigeNotasContigencia while Sincronize.inExec() holds and then waits 15 minutes; the pass
 * itself adds another 15 seconds after its loop. For each selected row, the code takes the emitter
 * from the signed note and the protocol number from the stored return, builds a cancellation
 * event, signs it and stores the signed event. It then wraps the event in an envEvento batch and
 * sends it to an event reception endpoint chosen from the key and the state. The service answer
 * decides the status written back through dbNfe.updateStatusNota.
 */
using BraroLio;
using System;
using System.Data;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;

namespace WeldeRen
{
    public class ThreadCorrigeContigencia
    {
        #region initThread()
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initCorrigeNotasContigencia();
                Thread.Sleep(1000 * 60 * 15);
            }
        }
        #endregion

        #region initCorrigeNotasContigencia()
        public static void initCorrigeNotasContigencia()
        {
            Configs c = Configs.getConfs();
            // One document is reused. It first holds the signed note, to find the emitter, and
            // then the stored return, to find nProt.
            XmlDocument XmlNotaFiscalEletronica = new XmlDocument();
            string chave = "";
            string xmlAssinado = "";
            string xmlNormal = "";
            string protocolo = "";
            string motivo = "";
            string xmlCan = "";
            string cnpjOuCpf = "";

            try
            {
                try
                {
                    Mysql banco = new Mysql(c.servidor_, c.portaBanco_, c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                    // Without a connection the pass returns at once, and the caller's 15-minute
                    // wait follows.
                    if (!banco.Conectado)
                        return;

                    //pega as notas que estao aptas a serem certificadas
                    string strSql = " SELECT * FROM NOTAS WHERE CSTAT = 8888 ";
                    // Rows that never leave status 8888 are selected again on every pass.
                    DataView dataview = banco.RetornaDataSet(strSql).Tables[0].DefaultView;
                    if (dataview != null)
                    {
                        for (int k = 0; k < dataview.Count; k++)
                        {
                            try
                            {

                                // IDNOTA holds the key with a #NFe prefix. Stripping it leaves the
                                // bare 44-digit key for the event Id and chNFe, and every dbNfe
                                // call below adds the prefix back.
                                chave = dataview[k]["IDNOTA"].ToString().Replace("#NFe", "");
                                xmlAssinado = dataview[k]["XMLNOTA"].ToString();
                                xmlNormal = dataview[k]["XMLPROCRET"].ToString();
                                // XMOTIVO of the row becomes the cancellation justification xJust.
                                motivo = dataview[k]["XMOTIVO"].ToString();

                                //resgata o cnpj para carregar o certificado
                                XmlNotaFiscalEletronica.InnerXml = xmlAssinado;
                                // The first child of emit is taken as the emitter's CNPJ or CPF.
                                // It picks the certificate and decides which identifier tag the
                                // event uses.
                                XmlNode raiz = XmlNotaFiscalEletronica.GetElementsByTagName("emit")[0];
                                cnpjOuCpf = raiz.FirstChild.InnerText;
                                Certificado cert = Configs.getConfigCNPJ(cnpjOuCpf);

                                //cancela a nota
                                xmlCan = "<evento xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n" +
                                "<infEvento Id=\"ID110111" + chave + "01\">\n" +
                                "<cOrgao>" + WebAddr.getCodUf(cert.uf_).ToString() + "</cOrgao>\n" +
                                "<tpAmb>" + cert.ambiente_ + "</tpAmb>\n";
                                // An identifier of 14 or more characters is written as CNPJ, and a
                                // shorter one, such as an 11-digit CPF, as CPF.
                                if (cnpjOuCpf.Length >= 14)
                                    xmlCan += "<CNPJ>" + cnpjOuCpf + "</CNPJ>\n";
                                else
                                    xmlCan += "<CPF>" + cnpjOuCpf + "</CPF>\n";

                                //required=true (Informe a data e hora de geração do evento)
                                DateTime data_hora_atual = DateTime.Now;
                                // Identify the local time zone of the system
                                TimeZone curTimeZone = TimeZone.CurrentTimeZone;
                                //Returns the current UTC offset. This does not include any Daylight Savings Time offset. 
                                //If the tl.IsDaylightSavingTime property returns true, the value returned does not include the Daylight Savings Time offset. 
                                TimeSpan currentOffset = curTimeZone.GetUtcOffset(DateTime.Now);
                                // The offset in "-03:00" style, signed also when it is not negative ("+00:00").
                                String diferenca_UTC = data_hora_atual.ToString("s") + data_hora_atual.ToString("zzz");

                                //abre o xml de retorno para resgatar o numero do protocolo
                                XmlNotaFiscalEletronica.InnerXml = xmlNormal;
                                // The first nProt in the stored return is copied into detEvento as
                                // the protocol being cancelled. A return without nProt throws, and
                                // the row is logged and skipped.
                                protocolo = XmlNotaFiscalEletronica.GetElementsByTagName("nProt")[0].InnerText;

                                // dhEvento is the local time in "s" format followed by its "zzz"
                                // offset, for example yyyy-MM-ddTHH:mm:ss-03:00 on a machine at
                                // UTC-3. xJust is escaped so that & or < in the reason keep the
                                // event well-formed.
                                xmlCan += "<chNFe>" + chave + "</chNFe>\n" +
                                "<dhEvento>" + diferenca_UTC + "</dhEvento>\n" +
                                "<tpEvento>110111</tpEvento>\n" +
                                "<nSeqEvento>1</nSeqEvento>\n" +
                                "<verEvento>1.00</verEvento>\n" +
                                "<detEvento versao=\"1.00\">\n" +
                                "<descEvento>Cancelamento</descEvento>\n" +
                                "<nProt>" + protocolo + "</nProt>\n" +
                                "<xJust>" + System.Security.SecurityElement.Escape(motivo) + "</xJust>\n" +
                                "</detEvento>\n" +
                                "</infEvento>\n" +
                                "</evento>\n";

                                // Parsing the built string fails at this point if it is not
                                // well-formed, before anything is signed or stored. The Id is
                                // ID110111 plus the 44-digit key plus 01, which is 54 characters,
                                // matching tpEvento 110111 and nSeqEvento 1.
                                XmlDocument XMLCanDoc = new XmlDocument();
                                XMLCanDoc.InnerXml = xmlCan;

                                XmlNode infEvento = XMLCanDoc.GetElementsByTagName("infEvento")[0];
                                string nomeArquivo = infEvento.Attributes["Id"].Value.ToUpper();

                                string chNFe = XMLCanDoc.GetElementsByTagName("chNFe")[0].InnerText;
                                // The stored version of the note decides which service code is
                                // passed to the address lookup below.
                                string versaoNfe = dbNfe.getVersaoNotabyIDNota("#NFe" + chNFe);

                                // The characters at indexes 20 and 21 of the key go to getAddrWWW
                                // as its last argument. The character at index 34 (the
                                // emission-type digit in the NF-e key layout) chooses among the
                                // contingency addresses.
                                string refUF = chNFe.Substring(20, 2);
                                string ambiente = chNFe.Substring(34, 1);
                                //obtem o Id de 44 digitos da NFe para ligá-la à sua assinatura
                                string refNFe = "#" + XMLCanDoc.GetElementsByTagName("infEvento")[0].Attributes["Id"].Value;

                                //gera a nota assinada da NFe
                                SignVerify.SignXML(XMLCanDoc, cert.codCertificado_, refNFe, cert.senhaCertificado_, cert);

                                // The signed event is saved before it is sent, so it is stored
                                // even when the call below fails.
                                dbNfe.updateXMLCancelamentoSigned("#NFe" + chNFe, XMLCanDoc.InnerXml, c);

                                String arquivoXML = XMLCanDoc.InnerXml;

                                string numeroNFe = chNFe;

                                //Envia ao WebService SEFAZ
                                arquivoXML = arquivoXML.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");
                                DateTime today = DateTime.Today;

                                // DateTime.Today carries a midnight time, so hour, minute, second
                                // and millisecond each add "0". Month and day are not zero-padded,
                                // so the batch id is the year, month and day digits followed by
                                // 0000.
                                string alea = Convert.ToString(today.Year) + Convert.ToString(today.Month) + Convert.ToString(today.Day) + Convert.ToString(today.Hour) + Convert.ToString(today.Minute) + Convert.ToString(today.Second) + Convert.ToString(today.Millisecond);

                                // The declaration was stripped above so that the event can sit
                                // inside envEvento, which carries the only declaration.
                                arquivoXML = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><envEvento xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n" +
                                    "<idLote>" + alea + "</idLote>" + arquivoXML + "</envEvento>";
                                XMLCanDoc.InnerXml = arquivoXML;

                                string url = "";
                                // Notes stored as version 3.10 pass 16 to the address lookups, and
                                // every other version passes 404.
                                int modelo;
                                //verifica se esta fora do ar se estiver autorizanod em cintigencia no SVAN
                                if (versaoNfe.Trim().Equals("3.10"))
                                    modelo = 16;
                                else
                                    modelo = 404;

                                // Digits 3, 6 and 7 at index 34 select the SCAN, SVC-AN and SVC-RS
                                // addresses. Any other digit uses the regular address for the
                                // certificate's state.
                                if (ambiente.Equals("3"))
                                    url = WebAddr.getAddrWWW_SCAN(cert.ambiente_, modelo);
                                else if (ambiente.Equals("6"))
                                    url = WebAddr.getAddrWWW_SVC_AN(cert.ambiente_, modelo);
                                else if (ambiente.Equals("7"))
                                    url = WebAddr.getAddrWWW_SVC_RS(cert.ambiente_, modelo);
                                else
                                    url = WebAddr.getAddrWWW(cert.ambiente_, cert.uf_, modelo, refUF);

                                //envia a nota no XML , retorna o resultado no mesmo objeto
                                X509Certificate2 certificado = null;
                                certificado = SignVerify.GetSelectedCertificate(cert.codCertificado_, cert);
                                XmlNode retLoteCanNFe = null;
                                XmlDocument arquivo = new XmlDocument();
                                arquivo.InnerXml = arquivoXML;

                                #region SVAN
                                // Certificates for PA or MA use the SVAN proxy class. Both
                                // branches then set up the proxy, URL, certificate, SOAP 1.2 and
                                // TLS 1.2 in the same way and send the same batch.
                                if (cert.uf_.Equals("PA") || cert.uf_.Equals("MA"))
                                {
                                    NFeRecepcaoEvento4_SVAN.NFeRecepcaoEvento4 walocalhostCan = new NFeRecepcaoEvento4_SVAN.NFeRecepcaoEvento4();

                                    #region proxy
                                    //se tiver proxy ativo
                                    if (c.usaProxy_)
                                    {
                                        IWebProxy proxyObject = new WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                                        NetworkCredential networkCredential = new NetworkCredential(c.userProxy_, c.senhaProxy_);
                                        proxyObject.Credentials = networkCredential;
                                        walocalhostCan.Proxy = proxyObject;
                                    }
                                    #endregion proxy

                                    walocalhostCan.Url = url;
                                    walocalhostCan.ClientCertificates.Add(certificado);
                                    walocalhostCan.SoapVersion = SoapProtocolVersion.Soap12;
                                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                                    retLoteCanNFe = walocalhostCan.nfeRecepcaoEvento(arquivo.DocumentElement.ParentNode);
                                }
                                #endregion SVAN
                                else
                                {
                                    NFeRecepcaoEvento4.NFeRecepcaoEvento4 walocalhostCan = new NFeRecepcaoEvento4.NFeRecepcaoEvento4();

                                    #region proxy
                                    //se tiver proxy ativo
                                    if (c.usaProxy_)
                                    {
                                        IWebProxy proxyObject = new WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                                        NetworkCredential networkCredential = new NetworkCredential(c.userProxy_, c.senhaProxy_);
                                        proxyObject.Credentials = networkCredential;
                                        walocalhostCan.Proxy = proxyObject;
                                    }
                                    #endregion proxy

                                    walocalhostCan.Url = url;
                                    walocalhostCan.ClientCertificates.Add(certificado);
                                    walocalhostCan.SoapVersion = SoapProtocolVersion.Soap12;
                                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                                    retLoteCanNFe = walocalhostCan.nfeRecepcaoEvento(arquivo.DocumentElement.ParentNode);
                                }

                                // The answer is reparsed into its own document so its tags can be
                                // found by name.
                                XmlDocument xmld = new XmlDocument();
                                xmld.InnerXml = retLoteCanNFe.OuterXml;
                                int cStat = Convert.ToInt32(xmld.GetElementsByTagName("cStat")[0].InnerText);
                                string xMotivo = xmld.GetElementsByTagName("xMotivo")[0].InnerText;

                                // For batch status 128 or 155, the first cStat and xMotivo
                                // describe the batch. The second ones, in document order, are the
                                // event's own result and are what the note receives.
                                if (cStat == 128 || cStat == 155)
                                {
                                    int _cStat = Convert.ToInt32(xmld.GetElementsByTagName("cStat")[1].InnerText);
                                    string _xMotivo = xmld.GetElementsByTagName("xMotivo")[1].InnerText;

                                    // Event status 135 stores the full return as the cancellation
                                    // and rewrites the note as 101 with the message below. Any
                                    // other event status is written to the note as received.
                                    if (_cStat == 135)
                                    {
                                        protocolo = xmld.GetElementsByTagName("nProt")[0].InnerText;

                                        dbNfe.updateXMLCancelamento("#NFe" + chave, retLoteCanNFe.OuterXml, c);
                                        _xMotivo = "Cancelamento de NF-e homologado";
                                        _cStat = 101;
                                    }

                                    dbNfe.updateStatusNota("#NFe" + chave, _cStat, _xMotivo, c);
                                }
                                else
                                {
                                    // Any other batch status becomes the note's status. This moves
                                    // the row out of 8888, so it is not sent again.
                                    dbNfe.updateStatusNota("#NFe" + chave, cStat, xMotivo, c);
                                }


                            }
                            catch (Exception e)
                            {
                                // A failure on one row is logged under its key and the loop moves
                                // to the next row. A row that failed before updateStatusNota keeps
                                // 8888 and is tried again on the next pass.
                                Logs.addLog("ThreadCorrigeContigencia", "initCorrigeNotasContigencia()", e.Message, chave);
                            }

                        }

                    }
                    dataview.Dispose();
                    banco.close();

                    // This pause comes on top of the 15 minutes initThread waits after each pass.
                    Thread.Sleep(1000 * 15);
                }
                catch (Exception e)
                {
                    // A failure while connecting or querying is logged with the last key reached,
                    // and the pass ends. initThread still waits its 15 minutes before the next
                    // pass.
                    Logs.addLog("ThreadCorrigeContigencia", "initCorrigeNotasContigencia()", e.Message, chave);
                }
            }
            catch (System.Threading.ThreadInterruptedException)
            {

            }
        }
        #endregion initCorrigeNotasContigencia()

    }
}
