/*
 * Runs a background loop that copies notes from the integration database to a remote storage
 * service over HTTP. initThread calls initBackupStorage repeatedly while Sincronize.inExec()
 * holds. Each pass opens a database connection, selects rows with cstat 100 and storage -1, and
 * reads version, environment, emission date and issuer identifier from each signed XML. It posts a
 * form built from GeraXmlNfe.geraFormatoRemessa and sets storage to 1 when the reply is one of
 * three accepted strings. The pass then waits up to about a minute before returning.
 */
namespace WeldeRen
{
    #region Using NameSpaces
    using System;
    using System.Threading;
    using System.Data;
    using BraroLio;
    #endregion

    /// <summary>
    /// Componente Serviço que controla a thread que atualiza o Storage.
    /// </summary>
    /// <version>1.00</version>
    public class ThreadIntegracaoBancoBackupStorage
    {
        /// <summary>
        /// Método que Inicia uma nova Thread ThreadIntegracaoBancoBackupStorage.
        /// </summary>
        public static void initThread()
        {
            // Each call of initBackupStorage is one full pass, including its own wait, so this
            // loop needs no pause of its own.
            while (Sincronize.inExec())
            {
                initBackupStorage();
            }
        }

        /// <summary>
        /// Método responsável por enviar as notas autorizadas para o Storage.
        /// </summary>
        public static void initBackupStorage()
        {
            // Configuration is read at the start of every pass, so changed settings take effect on
            // the next pass.
            Configs c = Configs.getConfs();
            // These are declared outside the try blocks so the outer catch can log the key of the
            // last note reached. They are overwritten by each row.
            string idNota = "";
            string versao = "";
            string tpAmb = "";
            string dhEmi = "";
            string cnpj = "";

            try
            {
                // With the integration database off, the pass returns before the wait at the end,
                // and initThread calls it again straight away.
                if (!c.usaBancoIntegracao_)
                {
                    return;
                }

                #region Processamento de Notas
                Mysql mysql = null;
                System.Data.Odbc.OdbcCommand vSelect = null;
                try
                {
                    // A new connection is opened on every pass and closed in the finally block
                    // below, whether the pass ends normally, early or with an exception.
                    mysql = new Mysql(c.servidor_, c.portaBanco_, c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);

                    // Rows that are accepted get storage = 1 and drop out of later passes. Rows
                    // with any other reply keep storage = -1 and are selected again on the next
                    // pass, in idnota order.
                    string sql =
                        " SELECT idnota, xmlassinado, xmlprocret from notas" +
                        " where cstat = 100 and storage = -1" +
                        " order by idnota";

                    // Prepared once per pass and reused for every accepted row. ODBC binds the ?
                    // placeholder by position, so the name given to the parameter below is not
                    // matched against the SQL.
                    vSelect = mysql.getStatement("update notas set storage = 1 where idnota = ?");
                    // The whole result set is loaded into memory before the loop starts, so the
                    // updates made inside the loop do not change the rows being walked.
                    DataView rs = mysql.RetornaDataSet(sql).Tables[0].DefaultView;

                    if (rs == null)
                        return;

                    // One document is reused for every row; assigning InnerXml replaces its
                    // previous contents.
                    System.Xml.XmlDocument SignedXML = new System.Xml.XmlDocument();
                    string retorno = "";

                    for (int i = 0; i < rs.Count; i++)
                    {
                        // The key is upper-cased and its "#NFE" prefix removed. For example,
                        // "#NFe123" becomes "#NFE123" and then "123". The update below adds "#NFe"
                        // back before matching the row.
                        idNota = rs[i]["idnota"].ToString().ToUpper().Replace("#NFE",""); //cria idNota

                        // An unreadable note, or one missing infNFe, tpAmb, dhEmi or emit, throws
                        // here. The note is logged and skipped, and the remaining rows of this pass
                        // still run.
                        String sCNPJ;
                        try
                        {
                            SignedXML.InnerXml = rs[i]["xmlassinado"].ToString();
                            versao = SignedXML.GetElementsByTagName("infNFe")[0].Attributes["versao"].InnerText;
                            tpAmb = SignedXML.GetElementsByTagName("tpAmb")[0].InnerText;
                            dhEmi = SignedXML.GetElementsByTagName("dhEmi")[0].InnerText;
                            System.Xml.XmlNode nodemit = SignedXML.GetElementsByTagName("emit")[0];
                            // The text of the first child of emit is taken as the issuer
                            // identifier, whichever element that child is.
                            sCNPJ = nodemit.FirstChild.InnerText;
                            cnpj = sCNPJ;
                        }
                        catch (Exception ex)
                        {
                            Logs.addLog("ThreadIntegracaoBancoBackupStorage",
                                "initBackupStorage()",
                                ex.Message.Replace('\n', ' '),
                                c, null, "Chave Nota - " + idNota);
                            continue;
                        }

                        // The posted payload combines the signed note with the stored protocol
                        // return.
                        string parametroretorno = GeraXmlNfe.geraFormatoRemessa(rs[i]["xmlassinado"].ToString(), rs[i]["xmlprocret"].ToString());

                        string resposta = "";
                        // A new WebClient is created for every note and disposed when its upload
                        // ends.
                        using (System.Net.WebClient WC = new System.Net.WebClient())
                        {
                            System.Collections.Specialized.NameValueCollection nf = new System.Collections.Specialized.NameValueCollection();
						
                            if (c.usaProxy_)
                            {
					            // The second constructor argument sets BypassProxyOnLocal, so
					            // local addresses skip the proxy. Host, port and credentials come
					            // from configuration.
					            System.Net.WebProxy proxy = new System.Net.WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
					            System.Net.NetworkCredential credentials = new System.Net.NetworkCredential(c.userProxy_, c.senhaProxy_);					
					            proxy.Credentials = credentials;
					            WC.Proxy = proxy;
                            }

                            // Convert.ToDateTime parses with the current culture. A value it
                            // cannot parse throws outside the per-note try, so the outer catch
                            // ends the whole pass, and the remaining rows wait for the next pass.
                            dhEmi =  Convert.ToDateTime(dhEmi).ToString("MM/dd/yyyy");
                            nf.Add("api", "YOUR_STORAGE_API_KEY");
                            nf.Add("xml", parametroretorno);
                            nf.Add("data", dhEmi);
                            nf.Add("cnpj", sCNPJ);
                            // A tpAmb of "1", after trimming, sends "P"; every other value,
                            // including empty, sends "H".
                            if (tpAmb.Trim().Equals("1"))
                            {
                                nf.Add("ambiente", "P");
                            }
                            else
                            {
                                nf.Add("ambiente", "H");
                            }
                            nf.Add("versao", versao);
                            nf.Add("chave", idNota.Replace("#NFe", ""));

                            // UploadValues sends the fields as a form-encoded POST. A network
                            // failure or an error HTTP status throws WebException, which reaches
                            // the outer catch and stops this pass.
                            byte[] respInBytes = WC.UploadValues("http://intranet.storage.example/storage/api/GravaNFe", "POST", nf);
                            // The reply bytes are decoded as UTF-8 before being compared below.
                            retorno = System.Text.Encoding.UTF8.GetString(respInBytes);
                        }

                        // The comparison trims the reply and ignores case. Any reply other than
                        // these three, including an empty one, is only logged, and the row stays
                        // pending for retry.
                        if (retorno.ToString().Trim().Equals("1|Nota gravada com sucesso.", StringComparison.OrdinalIgnoreCase) ||
                            retorno.ToString().Trim().Equals("0|Cnpj informado nao cadastrado no Storage.", StringComparison.OrdinalIgnoreCase) ||
                            retorno.ToString().Trim().Equals("0|Nota ja existe no Storage.", StringComparison.OrdinalIgnoreCase))
                        {
                            vSelect.Parameters.Clear();
                            // "#NFe" is put back in front of the stripped key so it matches the
                            // stored idnota value.
                            vSelect.Parameters.Add("@IDNOTA", System.Data.Odbc.OdbcType.VarChar).Value = "#NFe" + idNota;
                            vSelect.ExecuteNonQuery();

                            // Of the accepted replies, only these two are logged. A plain success
                            // leaves no log entry.
                            if (retorno.ToString().Trim().Equals("0|Cnpj informado nao cadastrado no Storage.", StringComparison.OrdinalIgnoreCase) ||
                                retorno.ToString().Trim().Equals("0|Nota ja existe no Storage.", StringComparison.OrdinalIgnoreCase))
                            {
                                Logs.addLog("ThreadIntegracaoBancoBackupStorage",
                                                            "initBackupStorage()",
                                                            retorno.ToString().Trim(),
                                                            c, null, "Chave Nota - " + idNota);
                            }
                        }
                        else
                        {
                            Logs.addLog("ThreadIntegracaoBancoBackupStorage",
                                                        "initBackupStorage()",
                                                        retorno.ToString().Trim(),
                                                        c, null, "Chave Nota - " + idNota);
                        }
                    }

                    rs.Dispose();
                }
                catch (Exception e)
                {
                    // Newlines are flattened so the message stays on a single log line.
                    string msg = e.Message.Replace('\n', ' ');
                    Logs.addLog("ThreadIntegracaoBancoBackupStorage",
                        "initBackupStorage()",
                        msg,
                        c, null, "Chave Nota - " + idNota);
                    // After a failure the pass pauses 5 seconds and then still runs the normal
                    // wait below.
                    System.Threading.Thread.Sleep(5000);
                }
                finally
                {
                    // The finally block runs on the early return above as well, so the statement
                    // and connection are released on every path out of the try.
                    if (vSelect != null)
                        vSelect.Dispose();
                    if (mysql != null)
                        mysql.close();
                }
                #endregion

                // Trace: y starts at 1 and grows after each sleep, breaking once it reaches 7.
                // That makes at most six 10-second sleeps, about 60 seconds. inExec() is checked
                // before every sleep, so shutdown cuts the wait short.
                int y = 1;
                while (Sincronize.inExec())
                {
                    Thread.Sleep(10000);
                    y++;
                    if (y > 6)
                        break;
                }
            }
            catch (ThreadInterruptedException)
            {
                /* Nothing */
            }
        }
    }
}
