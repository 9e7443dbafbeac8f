/*
 * Records the results of electronic invoice processing in a MySQL integration database, reached
 * through ODBC. Each public static method opens its own connection from the Configs values, runs
 * one parameterised statement against the fs_nfxml, fs_nfcce or fs_nfinu tables, and closes it.
 * The methods share no state, so they can be called in any order. The two numbering-void updates
 * are the exception: the second finds its row by the Id_nota that the first one stores. Errors are
 * caught and passed to Logs.addLog together with the key, and are not rethrown.
 */
using BraroLio;
using System;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Text;
using System.Web;
using System.IO;
using System.Xml;

namespace BraroLio
{
    public class BancoIntegracao
    {
        /// <summary>
        /// Stores the status code and reason text on the fs_nfxml row whose chv_nfe matches the
        /// key. If no row matches, the update changes nothing and raises no error.
        /// </summary>
        public static void UpdateRetornoBancoIntegracao(string idNota, string cStat, string xMotivo, Configs cfg)
        {
            try
            {
                // Connects to the integration database cfg.bancoIntegracao_. The port is turned
                // into text by concatenating it with an empty string.
                Mysql mysql = new Mysql(cfg.servidor_, "" + cfg.portaBanco_, cfg.bancoIntegracao_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                const string sqlStr = " update fs_nfxml set des_cstat = ?, des_xmotivo = ?  where chv_nfe = ? ";
                // Removes every "#NFe" occurrence from the key, wherever it appears, so "#NFe123"
                // and "123#NFe" both become "123" before the lookup.
                idNota = idNota.Replace("#NFe", "");
                OdbcCommand cmd = mysql.getStatement(sqlStr);
                // ODBC binds "?" placeholders by position, not by name. The AddWithValue calls
                // must therefore follow the placeholder order in the SQL, and the "@..." names are
                // only labels.
                cmd.Parameters.AddWithValue("@des_cstat", cStat);
                cmd.Parameters.AddWithValue("@des_xmotivo", xMotivo);
                cmd.Parameters.AddWithValue("@chv_nfe", idNota);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                mysql.close();
                mysql = null;
            }
            catch (Exception ex)
            {
                // Any failure, including a null key or an unreachable server, ends up here. It is
                // logged with the key and swallowed, so the caller cannot tell that the row was
                // not updated.
                Logs.addLog("BancoIntegracao", "UpdateRetornoBancoIntegracao()", ex.Message, cfg, null, idNota);
            }
        }
        /// <summary>
        /// Writes the XML validation text into Des_StaXml of the matching fs_nfxml row, using the
        /// same connect, strip "#NFe", update and close sequence.
        /// </summary>
        public static void UpdateDesStaXmlNota(string idNota, string validacaoXML, Configs cfg)
        {
            try
            {
                Mysql mysql = new Mysql(cfg.servidor_, "" + cfg.portaBanco_, cfg.bancoIntegracao_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                const string sqlStr = " update fs_nfxml set Des_StaXml = ?  where chv_nfe = ? ";
                idNota = idNota.Replace("#NFe", "");
                OdbcCommand cmd = mysql.getStatement(sqlStr);
                cmd.Parameters.AddWithValue("@Des_StaXml", validacaoXML);
                cmd.Parameters.AddWithValue("@chv_nfe", idNota);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                mysql.close();
                mysql = null;
            }
            catch (Exception ex)
            {
                Logs.addLog("BancoIntegracao", "UpdateDesStaXmlNota()", ex.Message, cfg, null, idNota);
            }
        }

        /// <summary>
        /// Looks up the extra output folder stored for the note and, if one is set, saves the given
        /// XML there. Unlike the update methods, this one does not strip "#NFe" from the key. The
        /// key must therefore match chv_nfe as given, and it also becomes part of the file name.
        /// </summary>
        public static void geraXMLProcessamentoDiretorioAdicional(string idnota, string xml, Configs cfg)
        {
            try
            {
                Mysql mysql = new Mysql(cfg.servidor_, "" + cfg.portaBanco_, cfg.bancoIntegracao_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                var cmd = mysql.getStatement("select Des_DirNot from fs_nfxml where chv_nfe = ? ");
                cmd.Parameters.AddWithValue("@chv_nfe", idnota);
                OdbcDataReader rs = cmd.ExecuteReader();
                // Only the first matching row is read. If no row matches, no file is written and
                // the method just closes the reader and connection.
                if (rs.HasRows && rs.Read())
                {
                    var dirNot = rs.GetString(0);

                    if (dirNot != null)
                    {
                        // An empty folder value means no extra copy is wanted, so nothing is
                        // written.
                        if (dirNot.Length > 0)
                        {
                            // The file is named "<key>-procNFe.xml" and overwritten each time,
                            // in the UTF-8 its declaration names.
                            using (StreamWriter sw = new StreamWriter(dirNot + "\\" + idnota + "-procNFe.xml", false, new UTF8Encoding(false)))
                            {
                                sw.Write(xml);
                                sw.Close();
                            }
                        }
                    }

                }
                rs.Close();
                rs.Dispose();
                mysql.close();
                mysql = null;
            }
            catch (Exception ex)
            {
                Logs.addLog("BancoIntegracao", "geraXMLProcessamentoDiretorioAdicional()", ex.Message, cfg, null, idnota);
            }
        }


        /// <summary>
        /// Stores the authorised processed XML in xml_nfeproc of the matching fs_nfxml row.
        /// </summary>
        public static void UpdateXmlAutorizado(string idNota, string xml, Configs cfg)
        {
            try
            {
                Mysql mysql = new Mysql(cfg.servidor_, "" + cfg.portaBanco_, cfg.bancoIntegracao_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                const string sqlStr = " update fs_nfxml set xml_nfeproc = ?  where chv_nfe = ? ";
                idNota = idNota.Replace("#NFe", "");
                OdbcCommand cmd = mysql.getStatement(sqlStr);
                // The parameter label differs from the column name. This has no effect, because
                // the value binds to the first "?" by position.
                cmd.Parameters.AddWithValue("@xml_nfe", xml);
                cmd.Parameters.AddWithValue("@chv_nfe", idNota);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                mysql.close();
                mysql = null;
            }
            catch (Exception ex)
            {
                Logs.addLog("BancoIntegracao", "UpdateXmlAutorizado()", ex.Message, cfg, null, idNota);
            }
        }

        /// <summary>
        /// Stores the cancellation or numbering-void XML in xml_inu_can of the matching fs_nfxml
        /// row.
        /// </summary>
        public static void UpdateXmlCancelamento(string idNota, string xml_inu_can, Configs cfg)
        {
            try
            {

                Mysql mysql = new Mysql(cfg.servidor_, "" + cfg.portaBanco_, cfg.bancoIntegracao_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                const string sqlStr = " update fs_nfxml set xml_inu_can = ?  where chv_nfe = ? ";
                idNota = idNota.Replace("#NFe", "");
                OdbcCommand cmd = mysql.getStatement(sqlStr);
                cmd.Parameters.AddWithValue("@xml_inu_can", xml_inu_can);
                cmd.Parameters.AddWithValue("@chv_nfe", idNota);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                mysql.close();
                mysql = null;
            }
            catch (Exception ex)
            {
                Logs.addLog("BancoIntegracao", "UpdateXmlCancelamento()", ex.Message, cfg, null, idNota);
            }
        }

        /// <summary>
        /// Stores the response XML in xml_resposta of the matching fs_nfxml row.
        /// </summary>
        public static void UpdateXmlRespostaCancelamento(string idNota, string xml_resposta, Configs cfg)
        {
            try
            {

                Mysql mysql = new Mysql(cfg.servidor_, "" + cfg.portaBanco_, cfg.bancoIntegracao_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                const string sqlStr = " update fs_nfxml set xml_resposta = ?  where chv_nfe = ? ";
                idNota = idNota.Replace("#NFe", "");
                OdbcCommand cmd = mysql.getStatement(sqlStr);
                cmd.Parameters.AddWithValue("@xml_resposta", xml_resposta);
                cmd.Parameters.AddWithValue("@chv_nfe", idNota);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                mysql.close();
                mysql = null;
            }
            catch (Exception ex)
            {
                Logs.addLog("BancoIntegracao", "UpdateXmlRespostaCancelamento()", ex.Message, cfg, null, idNota);
            }
        }

        /// <summary>
        /// Does the same update as UpdateRetornoBancoIntegracao, but starts from a receipt number
        /// instead of the key. It first resolves the note id in the other database, then writes the
        /// status to the integration database.
        /// </summary>
        public static void UpdateRetornoBancoIntegracaoByNRec(string NRec, string cStat, string xMotivo, Configs cfg)
        {
            string sqlStr = "";
            try
            {
                // Keeps at most the first 2000 characters of the reason. For example, a
                // 2500-character reason is cut to characters 0 to 1999. A null reason throws here
                // and is logged.
                if (xMotivo.Length > 2000)
                    xMotivo = xMotivo.Substring(0, 2000);

                // This lookup uses cfg.banco_, the main database holding the notas table, not the
                // integration database.
                Mysql mysqlNfeW = new Mysql(cfg.servidor_, "" + cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                var cmd = mysqlNfeW.getStatement("select idnota from notas where nrec = ?");
                cmd.Parameters.AddWithValue("@nrec", NRec);

                OdbcDataReader rs = cmd.ExecuteReader();

                // Only the first note with this receipt number is updated. If there is none, the
                // integration database is never opened.
                if (rs.HasRows && rs.Read())
                {
                    // A second connection, to the integration database, is opened while the reader
                    // on the first connection is still open. It is closed before the reader.
                    Mysql mysql = new Mysql(cfg.servidor_, "" + cfg.portaBanco_, cfg.bancoIntegracao_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                    sqlStr = " update fs_nfxml set des_cstat = ?, des_xmotivo = ?  where chv_nfe = ? ";
                    string idNota = rs.GetString(0);
                    idNota = idNota.Replace("#NFe", "");
                    OdbcCommand cmdInt = mysql.getStatement(sqlStr);
                    cmdInt.Parameters.AddWithValue("@des_cstat", cStat);
                    cmdInt.Parameters.AddWithValue("@des_xmotivo", xMotivo);
                    cmdInt.Parameters.AddWithValue("@chv_nfe", idNota);
                    cmdInt.ExecuteNonQuery();
                    cmdInt.Dispose();
                    mysql.close();
                    
                }


                rs.Close();
                rs.Dispose();
                cmd.Dispose();
                mysqlNfeW.close();

                mysqlNfeW = null;
                
            }
            catch (Exception ex)
            {
                // The log entry is tagged with the receipt number, because no note key may have
                // been found yet.
                Logs.addLog("BancoIntegracao", "UpdateRetornoBancoIntegracaoByNRec()", ex.Message, cfg, null, "nRec " + NRec);
            }
        }


        /// <summary>
        /// Marks the correction-letter rows in fs_nfcce for this key as printed by setting
        /// flg_impresso to 1. Every row with the key is affected, whatever its event id.
        /// </summary>
        public static void UpdateReimpressaoDeCCE(string idNota, Configs cfg)
        {
            try
            {
                Mysql mysql = new Mysql(cfg.servidor_, "" + cfg.portaBanco_, cfg.bancoIntegracao_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                const string sqlStr = " update fs_nfcce set flg_impresso = 1  where chv_nfe = ? ";
                idNota = idNota.Replace("#NFe", "");
                OdbcCommand cmd = mysql.getStatement(sqlStr);
                cmd.Parameters.AddWithValue("@chv_nfe", idNota);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                mysql.close();
                mysql = null;
            }
            catch (Exception ex)
            {
                Logs.addLog("BancoIntegracao", "UpdateReimpressaoDeCCE()", ex.Message, cfg, null, idNota);
            }
        }

        /// <summary>
        /// Marks the note itself in fs_nfxml as printed by setting flg_impresso to 1.
        /// </summary>
        public static void UpdateReimpressaoDeNota(string idNota, Configs cfg)
        {
            try
            {
                Mysql mysql = new Mysql(cfg.servidor_, "" + cfg.portaBanco_, cfg.bancoIntegracao_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                const string sqlStr = " update fs_nfxml set flg_impresso = 1  where chv_nfe = ? ";
                idNota = idNota.Replace("#NFe", "");
                OdbcCommand cmd = mysql.getStatement(sqlStr);
                cmd.Parameters.AddWithValue("@chv_nfe", idNota);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                mysql.close();
                mysql = null;
            }
            catch (Exception ex)
            {
                Logs.addLog("BancoIntegracao", "UpdateReimpressaoDeNota()", ex.Message, cfg, null, idNota);
            }
        }


        /// <summary>
        /// Sets flg_cancelado to 0 on the matching fs_nfxml row.
        /// </summary>
        public static void UpdateFlagDeCancelamentoDeNota(string idNota, Configs cfg)
        {
            try
            {
                Mysql mysql = new Mysql(cfg.servidor_, "" + cfg.portaBanco_, cfg.bancoIntegracao_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                const string sqlStr = " update fs_nfxml set flg_cancelado = 0  where chv_nfe = ? ";
                idNota = idNota.Replace("#NFe", "");
                OdbcCommand cmd = mysql.getStatement(sqlStr);
                cmd.Parameters.AddWithValue("@chv_nfe", idNota);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                mysql.close();
                mysql = null;
            }
            catch (Exception ex)
            {
                Logs.addLog("BancoIntegracao", "UpdateFlagDeCancelamentoDeNota()", ex.Message, cfg, null, idNota);
            }
        }

        /// <summary>
        /// Finds the numbering-void request by Seq_Inu, marks it processed and stores the note id
        /// on it. No "#NFe" stripping is done here.
        /// </summary>
        public static void UpdateFlagDeInutilizacaoDeNumeracao(string Seq_Inu, string Id_nota, Configs cfg)
        {
            try
            {
                Mysql mysql = new Mysql(cfg.servidor_, "" + cfg.portaBanco_, cfg.bancoIntegracao_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                // Within this class, only this statement writes Id_nota on fs_nfinu.
                // UpdateRetornoDeInutilizacaoDeNumeracao finds its row by that value, so until
                // this has run for a request, that later update matches nothing.
                const string sqlStr = " update fs_nfinu set Flg_Processado = 1, Id_nota = ? where Seq_Inu = ? ";

                OdbcCommand cmd = mysql.getStatement(sqlStr);
                cmd.Parameters.AddWithValue("@Id_nota", Id_nota);
                cmd.Parameters.AddWithValue("@Seq_Inu", Seq_Inu);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                mysql.close();
                mysql = null;
            }
            catch (Exception ex)
            {
                Logs.addLog("BancoIntegracao", "UpdateFlagDeInutilizacaoDeNumeracao()", ex.Message, cfg, null, Seq_Inu);
            }
        }

        /// <summary>
        /// Stores the sent XML, the response XML, the status code and the reason on the fs_nfinu
        /// row whose Id_Nota matches.
        /// </summary>
        public static void UpdateRetornoDeInutilizacaoDeNumeracao(string Id_nota, string Xml_Inu, string Xml_Retorno, string Des_Cstat, string Des_Xmotivo, Configs cfg)
        {
            try
            {
                Mysql mysql = new Mysql(cfg.servidor_, "" + cfg.portaBanco_, cfg.bancoIntegracao_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                const string sqlStr = " update fs_nfinu set Xml_Inu = ?, Xml_Retorno = ?, Des_Cstat = ?, Des_Xmotivo = ? where Id_Nota = ? ";

                OdbcCommand cmd = mysql.getStatement(sqlStr);
                cmd.Parameters.AddWithValue("@Xml_Inu", Xml_Inu);
                cmd.Parameters.AddWithValue("@Xml_Retorno", Xml_Retorno);
                cmd.Parameters.AddWithValue("@Des_Cstat", Des_Cstat);
                cmd.Parameters.AddWithValue("@Des_Xmotivo", Des_Xmotivo);
                cmd.Parameters.AddWithValue("@Id_nota", Id_nota);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                mysql.close();
                mysql = null;
            }
            catch (Exception ex)
            {
                Logs.addLog("BancoIntegracao", "UpdateRetornoDeInutilizacaoDeNumeracao()", ex.Message, cfg, null, Id_nota);
            }
        }


        /// <summary>
        /// Saves the signed correction-letter XML and both pairs of status and reason onto the
        /// single fs_nfcce row identified by key and event sequence.
        /// </summary>
        public static void UpdateCCe(string idNota, string xmlAssinado, string cstat, string xmotivo, string cstatCC, string xmotivoCC, string xmlRetorno,  Configs cfg)
        {
            try
            {
                // The signed XML is parsed only to read the event sequence number. Malformed XML
                // throws, and the exception is logged without any update.
                XmlDocument xml = new XmlDocument();
                xml.InnerXml = xmlAssinado;
                // Takes the text of the first nSeqEvento element. If the element is missing, the
                // lookup fails and no row is updated.
                string idEvento = xml.GetElementsByTagName("nSeqEvento")[0].InnerText;

                Mysql mysql = new Mysql(cfg.servidor_, "" + cfg.portaBanco_, cfg.bancoIntegracao_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                const string sqlStr = " update fs_nfcce set xml_assinado = ?, des_cstat = ?, des_xmotivo = ?, des_cstatcc = ?,  des_xmotivocc = ?, xml_retorno = ? where chv_nfe = ? and id_Evento = ? ";
                idNota = idNota.Replace("#NFe", "");
                OdbcCommand cmd = mysql.getStatement(sqlStr);
                cmd.Parameters.AddWithValue("@xml_assinado", xmlAssinado);
                cmd.Parameters.AddWithValue("@des_cstat", cstat);
                cmd.Parameters.AddWithValue("@des_xmotivo", xmotivo);
                cmd.Parameters.AddWithValue("@des_cstatcc", cstatCC);
                cmd.Parameters.AddWithValue("@des_xmotivocc", xmotivoCC);
                cmd.Parameters.AddWithValue("@xml_retorno", xmlRetorno);
                cmd.Parameters.AddWithValue("@chv_nfe", idNota);
                cmd.Parameters.AddWithValue("@id_Evento", idEvento);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                mysql.close();
                mysql = null;
            }
            catch (Exception ex)
            {
                Logs.addLog("BancoIntegracao", "UpdateCCe()", ex.Message, cfg, null, idNota);
            }
        }

        /// <summary>
        /// Returns the trimmed xml_aux text of the matching fs_nfxml row. It returns null when no
        /// row matches or any error occurs.
        /// </summary>
        public static string getXMLAuxilizarDeColunasDeDanfe(string idnota, Configs cfg)
        {
            string sql = "";
            string xmlAux = null;
            try
            {
                Mysql mysql = new Mysql(cfg.servidor_, "" + cfg.portaBanco_, cfg.bancoIntegracao_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                idnota = idnota.Replace("#NFe", "");
                sql = "SELECT xml_aux FROM fs_nfxml where chv_nfe = ?";
                OdbcCommand cmd = mysql.getStatement(sql);
                cmd.Parameters.AddWithValue("@chv_nfe", idnota);
                DataSet ds = new DataSet();
                using (OdbcDataAdapter adapter = new OdbcDataAdapter(cmd))
                {
                    adapter.Fill(ds);
                }
                // After a successful Fill, the query result is always the first table.
                DataView dv = ds.Tables[0].DefaultView;
                if (dv != null)
                {
                    if (dv.Count > 0)
                    {
                        // A database NULL in xml_aux becomes an empty string through ToString, not
                        // null. Callers can therefore see "" as well as null.
                        xmlAux = dv[0]["xml_aux"].ToString().Trim();
                    }
                }
                dv.Dispose();
                cmd.Dispose();
                mysql.close();
                return xmlAux;
            }
            catch (Exception ex)
            {
                Logs.addLog("BancoIntegracao", "getXMLAuxilizarDeColunasDeDanfe()", ex.Message + "\n" + sql, cfg, null, idnota);
                return null;
            }
        }
    }
}
