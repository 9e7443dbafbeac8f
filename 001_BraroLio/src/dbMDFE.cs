/*
 * Keeps MDF-e records in a MySQL database reached over ODBC, and converts two-letter state codes
 * to and from numbers. A record starts with getNumeroSequencialMDFe, which inserts a row under a
 * temporary id. gravaMDF then swaps in the real id and the XML, and the other methods key on that
 * id after stripping every "MDFe" substring from it. The set* methods write a waiting status into
 * cstat, and the matching getAll* methods select rows by that status and hand their XML on. The
 * update* methods store each reply and its status, and getProcMDF joins the signed XML with the
 * stored protocol. Every database method opens its own Mysql instance from registros.getConfs()
 * and closes it in finally. Exceptions thrown inside the try blocks are turned into a return
 * value: -1, false, an error string, null, or an XmlList marked with setErro.
 */
using System;
using System.Text;
using System.Data.Odbc;
using System.Data;
using System.Xml;

namespace BraroLio
{
    /// <summary>
    /// Static helpers only; no state is kept between calls, so every call opens and closes its own
    /// connection.
    /// </summary>
    public class dbMDFE
    {


        /// <summary>
        /// Maps a two-letter state code to its number using the fixed table below, and returns 0
        /// for any code not listed. The same 27 pairs appear in convertCodUFtoStr, so a round trip
        /// such as "SP" → 35 → "SP" gives back the input.
        /// </summary>
        public static int convertCodUFtoInt(string UF)
        {
            // The string switch compares exactly and is case-sensitive, so "sp" or " SP" falls
            // through to the default and yields 0; a null UF also reaches the default.
            switch (UF)
            {
                case "AC":
                    return 12;
                case "AL":
                    return 27;
                case "AM":
                    return 13;
                case "AP":
                    return 16;
                case "BA":
                    return 29;
                case "CE":
                    return 23;
                case "DF":
                    return 53;
                case "ES":
                    return 32;
                case "GO":
                    return 52;
                case "MA":
                    return 21;
                case "MG":
                    return 31;
                case "MS":
                    return 50;
                case "MT":
                    return 51;
                case "PA":
                    return 15;
                case "PB":
                    return 25;
                case "PE":
                    return 26;
                case "PI":
                    return 22;
                case "PR":
                    return 41;
                case "RJ":
                    return 33;
                case "RN":
                    return 24;
                case "RO":
                    return 11;
                case "RR":
                    return 14;
                case "RS":
                    return 43;
                case "SC":
                    return 42;
                case "SE":
                    return 28;
                case "SP":
                    return 35;
                case "TO":
                    return 17;
                // 0 is not used as a code in the table, so callers can test for it to spot an
                // unknown state.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Inverse of convertCodUFtoInt over the same 27 pairs: 35 gives "SP", and any number not
        /// in the table, including 0, gives the empty string.
        /// </summary>
        public static string convertCodUFtoStr(int cUF)
        {
            switch (cUF)
            {
                case 12:
                    return "AC";
                case 27:
                    return "AL";
                case 13:
                    return "AM";
                case 16:
                    return "AP";
                case 29:
                    return "BA";
                case 23:
                    return "CE";
                case 53:
                    return "DF";
                case 32:
                    return "ES";
                case 52:
                    return "GO";
                case 21:
                    return "MA";
                case 31:
                    return "MG";
                case 50:
                    return "MS";
                case 51:
                    return "MT";
                case 15:
                    return "PA";
                case 25:
                    return "PB";
                case 26:
                    return "PE";
                case 22:
                    return "PI";
                case 41:
                    return "PR";
                case 33:
                    return "RJ";
                case 24:
                    return "RN";
                case 11:
                    return "RO";
                case 14:
                    return "RR";
                case 43:
                    return "RS";
                case 42:
                    return "SC";
                case 28:
                    return "SE";
                case 35:
                    return "SP";
                case 17:
                    return "TO";
                // The empty string is the only result that is not a two-letter code, so callers
                // can tell a failed lookup from a real one.
                default:
                    return "";
            }
        }


        /// <summary>
        /// Reserves the next MDF-e number for a CNPJ. It inserts a row that carries only the cnpj
        /// and a freshly generated id, then reads the numero of that row back by the id. It returns
        /// that number, or -1 after passing an error message to DorvoTo.MessageErro. The row stays
        /// in the table with the temporary id until gravaMDF finds it by cnpj and numero and
        /// overwrites the id.
        /// </summary>
        public static int getNumeroSequencialMDFe(string cnpj)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            DataView tmpView = null;
            String strSQL;
            int numero = 0;

            try
            {
                regConfig conf = registros.getConfs();
                // Connection settings come from registros.getConfs() on each call; the port is
                // stored as a number and converted to text for the Mysql constructor.
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);

                // Four random bytes from the cryptographic generator become the random part of the
                // temporary id. This makes two calls in the same second unlikely to produce the
                // same key.
                byte[] aleatorio = new byte[4];
                using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
                    rng.GetBytes(aleatorio);
                // The 14-digit local timestamp is followed by the random Int32 with its sign bit
                // cleared by & Int32.MaxValue, so the suffix is never negative. For example, bytes
                // that read as -5 become 2147483643, giving an id such as the timestamp followed
                // by "2147483643". The id therefore contains only digits.
                String id = (DateTime.Now.ToString("ddMMyyyyHHmmss") + (BitConverter.ToInt32(aleatorio, 0) & Int32.MaxValue).ToString());

                // The insert supplies no numero, so the value read back afterwards is whatever the
                // database assigns to that column for the new row.
                strSQL = " INSERT INTO mdfe (cnpj, id) values (?, ?)";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@cnpj", cnpj);
                stmt.Parameters.AddWithValue("@id", id);
                stmt.ExecuteNonQuery();

                // The id is placed into the SQL text as a quoted literal. It is built entirely
                // from digits above, so it needs no escaping.
                strSQL = " SELECT numero FROM mdfe where id = '" + id + "'";
                tmpView = banco.RetornaDataSet(strSQL).Tables[0].DefaultView;
                // Only the first matching row is read. If the SELECT finds nothing, tmpView[0]
                // throws and the catch returns -1.
                numero = Convert.ToInt32(tmpView[0]["numero"].ToString());

                return numero;
            }
            catch (Exception ex) { DorvoTo.MessageErro("Erro getNumeroSequencialMDFe().\n" + ex.Message); return -1; }
            finally
            {
                // The view, then the command, then the connection are released, and each is
                // checked for null because the try may have failed before they were created.
                if (tmpView != null) tmpView.Dispose();
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Completes a record reserved by getNumeroSequencialMDFe. It finds the row by cnpj and
        /// numero, replaces the temporary id with the real one, and stores the XML, cstat, xmotivo
        /// and the send time. It returns true on success, or false after passing the error to
        /// DorvoTo.MessageErro.
        /// </summary>
        public static bool gravaMDF(string cnpj, int numero, string id, string xml, string cstat, string xmotivo)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            String strSQL;

            try
            {
                regConfig conf = registros.getConfs();
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);

                // OdbcCommand binds "?" placeholders by position, so the AddWithValue calls below
                // must follow the placeholder order; the "@" names are labels only.
                strSQL = " UPDATE mdfe SET id = ?, xml = ?, cstat = ?, xmotivo = ?, data_envio = ? where cnpj = ?  and numero = ?";
                stmt = banco.getStatement(strSQL);
                // Replace removes every "MDFe" occurrence, so "MDFe3519..." is stored as
                // "3519..."; all later lookups strip the prefix the same way before matching this
                // column.
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.Parameters.AddWithValue("@xml", xml);
                stmt.Parameters.AddWithValue("@cstat", cstat);
                stmt.Parameters.AddWithValue("@xmotivo", xmotivo);
                // data_envio takes the local clock time at the moment of saving.
                stmt.Parameters.AddWithValue("@data_envio", DateTime.Now);
                stmt.Parameters.AddWithValue("@cnpj", cnpj);
                stmt.Parameters.AddWithValue("@numero", numero);
                stmt.ExecuteNonQuery();

                // The number of affected rows is not checked, so true is returned even when no row
                // matched the cnpj and numero.
                return true;
            }
            catch (Exception ex) { DorvoTo.MessageErro("Erro gravaMDF().\n" + ex.Message); return false; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Returns the stored xml of one MDF-e wrapped in an XmlList. If no row exists, the list
        /// carries the message that the MDF has no XML yet; if the query fails, it carries the
        /// exception text.
        /// </summary>
        public static XmlList getXmlMDF(string id)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            OdbcDataReader reader = null;
            String strSQL;
            XmlList list = new XmlList();

            try
            {
                regConfig conf = registros.getConfs();
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);

                strSQL = " SELECT xml FROM mdfe where id = ?";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                // The reader keeps the connection busy until it is disposed in finally, which
                // happens before banco.close().
                reader = stmt.ExecuteReader();

                // Only the first row is used, so duplicate ids would silently return one of them.
                // GetString(0) throws on a NULL column, and the catch then turns that into an
                // error on the list.
                if (reader.Read())
                    list.addXML(reader.GetString(0));
                else
                    list.setErro("Este MDF ainda não possui xml!");

                return list;

            }
            catch (Exception ex) { list.setErro("Erro getXmlMDF().\n" + ex.Message); return list; }
            finally
            {
                // The reader is disposed before its command and the connection, which is the
                // reverse of the order they were opened in.
                if (reader != null) reader.Dispose();
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Same pattern as getXmlMDF but reads the xmlassinado column. A missing row gives the "no
        /// signed XML" message and a failing query gives the exception text, both through setErro.
        /// </summary>
        public static XmlList getXmlAssinadoMDF(string id)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            OdbcDataReader reader = null;
            String strSQL;
            XmlList list = new XmlList();

            try
            {
                regConfig conf = registros.getConfs();
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);

                strSQL = " SELECT xmlassinado FROM mdfe where id = ?";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                reader = stmt.ExecuteReader();

                if (reader.Read())
                    list.addXML(reader.GetString(0));
                else
                    list.setErro("Este MDFe não possui o xml assinado!");

                return list;
            }
            catch (Exception ex) { list.setErro("Erro getXmlAssinadoMDF().\n" + ex.Message); return list; }
            finally
            {
                if (reader != null) reader.Dispose();
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Bsca na tabela NOTAS
        /// </summary>
        public static String obtemXmlNFe(String id)
        {
            // The configuration is read before the try, so a failure in registros.getConfs() is
            // not caught here. Inside the try, null is returned both when no NOTAS row matches and
            // after a reported error, so the caller cannot tell these apart by the result alone.
            regConfig conf = registros.getConfs();
            Mysql banco = null;
            DataView tmpView = null;
            string retorno = null;

            try
            {
                String strSQL = " SELECT XMLNOTA FROM NOTAS WHERE IDNOTA = ?";
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                // retornaViewPorId binds the id to the single placeholder and fills a DataTable;
                // the id is used exactly as given, with no prefix removed.
                tmpView = retornaViewPorId(banco, strSQL, id);

                // An empty view leaves retorno null instead of throwing, which is how "not found"
                // is signalled.
                if (tmpView.Count != 0)
                    retorno = tmpView[0]["XMLNOTA"].ToString();

                return retorno;
            }
            catch (Exception ex) { DorvoTo.MessageErro("Erro obtemXmlNota().\n" + ex.Message); return null; }
            finally
            {
                if (tmpView != null) tmpView.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Busca na Tabela RESNFE
        /// </summary>
        public static String obtemXmlRESNFE(String id)
        {
            // Mirrors obtemXmlNFe against RESNFE: it returns PROCNFEDOWNLOAD for the matching
            // CHNFE, and null when nothing matches or after an error has been reported.
            regConfig conf = registros.getConfs();
            Mysql banco = null;
            DataView tmpView = null;
            string retorno = null;

            try
            {
                String strSQL = " SELECT PROCNFEDOWNLOAD FROM RESNFE WHERE CHNFE = ?";
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                // The key is the bare id, with no prefix added or removed.
                tmpView = retornaViewPorId(banco, strSQL, id);

                if (tmpView.Count != 0)
                    retorno = tmpView[0]["PROCNFEDOWNLOAD"].ToString();

                return retorno;
            }
            catch (Exception ex) { DorvoTo.MessageErro("Erro obtemXmlRESNFE().\n" + ex.Message); return null; }
            finally
            {
                if (tmpView != null) tmpView.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Verifica se eh uma NFe destinada
        /// </summary>
        public static bool isNfeDestinada(String id)
        {
            // Returns true only when the key is absent from NOTAS and present in RESNFE. Errors
            // are reported and give false, the same result as "not found".
            regConfig conf = registros.getConfs();
            Mysql banco = null;
            DataView tmpView = null;

            try
            {

                String strSQL = " SELECT IDNOTA FROM NOTAS WHERE IDNOTA = ?";
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                // In NOTAS the key is stored with a "#NFe" prefix, so id "3519..." is looked up as
                // "#NFe3519...".
                tmpView = retornaViewPorId(banco, strSQL, "#NFe" + id);

                // A match in NOTAS decides the answer at once; RESNFE is not consulted.
                if (tmpView.Count != 0)
                    return false;

                // The first view is disposed before the variable is reused, because finally only
                // disposes whatever tmpView points to at the end.
                tmpView.Dispose();

                strSQL = " SELECT CHNFE FROM RESNFE WHERE CHNFE = ?";
                // The same open connection is reused for the second query; RESNFE is matched on
                // the bare id.
                tmpView = retornaViewPorId(banco, strSQL, id);

                if (tmpView.Count != 0)
                    return true;

                return false;
            }
            catch (Exception ex) { DorvoTo.MessageErro("Erro obtemXmlRESNFE().\n" + ex.Message); return false; }
            finally
            {
                if (tmpView != null) tmpView.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Returns the stored retconsrecimdfe reply for the id. The list is empty when there is no
        /// row, and carries setErro text when the query fails.
        /// </summary>
        public static XmlList obtemXmlRetConsReciMDFe(String id)
        {
            regConfig conf = registros.getConfs();
            Mysql banco = null;
            DataView tmpView = null;
            XmlList list = new XmlList();

            try
            {
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);

                string strSQL = " SELECT retconsrecimdfe FROM mdfe WHERE id = ?";
                tmpView = retornaViewPorId(banco, strSQL, id.Replace("MDFe", ""));

                // A missing row is not reported as an error, so callers must check whether the
                // list holds anything.
                if (tmpView.Count != 0)
                    list.addXML(tmpView[0]["retconsrecimdfe"].ToString());


                return list;
            }
            catch (Exception ex) { list.setErro("Erro obtemXmlRetConsReciMDFe().\n" + ex.Message); return list; }
            finally
            {
                if (tmpView != null) tmpView.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Puts the record back into the waiting-to-send state using the cstat and xmotivo pair
        /// from StatusInternosMDF.STATUS_AGUARDANDO_ENVIO. getAllMDfToEnvio picks up rows in this
        /// state. It returns true, or false after reporting the error.
        /// </summary>
        public static bool setMDfToEnvio(string id)
        {
            regConfig conf = registros.getConfs();
            OdbcCommand stmt = null;
            Mysql banco = null;

            try
            {
                // coloca o registro como aguardando envio
                string cStat = StatusInternosMDF.STATUS_AGUARDANDO_ENVIO.getcStat();
                string xMotivo = StatusInternosMDF.STATUS_AGUARDANDO_ENVIO.getxMotivo();

                // Unlike setMDfToConsulta, this update leaves errogenerico as it was.
                string strSQL = "UPDATE mdfe set cstat = ?, xmotivo = ? WHERE id = ?";
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@cstat", cStat);
                stmt.Parameters.AddWithValue("@xmotivo", xMotivo);
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex) { DorvoTo.MessageErro("Erro setMDfToEnvio().\n" + ex.Message); return false; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Collects the xml of every row whose cstat is either the waiting-to-send code or the
        /// contingency code. An empty result gives an empty list without an error, and a failure
        /// stores only the exception message.
        /// </summary>
        public static XmlList getAllMDfToEnvio()
        {
            regConfig conf = registros.getConfs();
            OdbcCommand stmt = null;
            Mysql banco = null;
            DataView consultaView = null;
            XmlList list = new XmlList();

            try
            {
                string cStat = StatusInternosMDF.STATUS_AGUARDANDO_ENVIO.getcStat();
                string cStatCont = StatusInternosMDF.STATUS_EM_CONTIGENCIA.getcStat();
                // Both status codes come from StatusInternosMDF and are written into the SQL as
                // quoted literals rather than bound parameters.
                String strSQL = "SELECT xml FROM mdfe WHERE cstat in ( '" + cStat + "' , '" + cStatCont + "' )";
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                consultaView = banco.RetornaDataSet(strSQL).Tables[0].DefaultView;

                // Rows are added in the order the database returns them, because the query has no
                // ORDER BY.
                for (int i = 0; i < consultaView.Count; i++)
                    list.addXML(consultaView[i]["xml"].ToString());

                return list;
            }
            catch (Exception ex) { list.setErro(ex.Message); return list; }
            finally
            {
                if (consultaView != null) consultaView.Dispose();
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Stores the signed XML for the id. It returns null on success and an error string on
        /// failure, a convention shared by every update* and set* method that returns a string.
        /// </summary>
        public static string updateXmlAssinadoMDFe(string id, string xmlAssinado)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            String strSQL;

            try
            {
                regConfig conf = registros.getConfs();
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                strSQL = " UPDATE mdfe SET xmlassinado = ? where id = ?";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@xmlassinado", xmlAssinado);
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.ExecuteNonQuery();
                // null means success; any non-null result is error text the caller should show or
                // log.
                return null;
            }
            catch (Exception ex) { return "Erro updateXmlAssinadoMDFe().\n" + ex.Message; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Records the reply to a send. It stores the caller's cstat and xmotivo, the raw reply,
        /// and the send time, and clears errogenerico so that an earlier failure no longer shows.
        /// </summary>
        public static string updateRetornoEnviMDFe(string id, string cStat, string xMotivo, string retEnviMDFe)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            String strSQL;

            try
            {
                regConfig conf = registros.getConfs();
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                // Six placeholders are filled by the six AddWithValue calls below, in the same
                // order.
                strSQL = " UPDATE mdfe SET cstat = ?, xmotivo = ?, retenvimdfe = ?, data_envio = ?, errogenerico = ? where id = ?";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@cstat", cStat);
                stmt.Parameters.AddWithValue("@xmotivo", xMotivo);
                stmt.Parameters.AddWithValue("@retenvimdfe", retEnviMDFe);
                stmt.Parameters.AddWithValue("@data_envio", DateTime.Now);
                // The empty string, not NULL, is written to clear the error column.
                stmt.Parameters.AddWithValue("@errogenerico", "");
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.ExecuteNonQuery();
                return null;
            }
            catch (Exception ex) { return "Erro updateRetornoEnviMDFe().\n" + ex.Message; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Writes only errogenerico and leaves cstat untouched. The record therefore stays in
        /// whatever queue it was in while showing the last error.
        /// </summary>
        public static string updateErroGenericoMDFe(string id, string erroGenerico)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            String strSQL;

            try
            {
                regConfig conf = registros.getConfs();
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                strSQL = " UPDATE mdfe SET errogenerico = ? where id = ?";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@errogenerico", erroGenerico);
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.ExecuteNonQuery();

                return null;
            }
            catch (Exception ex) { return "Erro updateErroGenericoMDFe().\n" + ex.Message; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Lists id, cnpj and retenvimdfe for every row whose cstat is '103' or '105'. Each row
        /// becomes one three-value entry in an XMLRetRecepcao.
        /// </summary>
        public static XMLRetRecepcao getAllToRetRecepcao()
        {
            regConfig conf = registros.getConfs();
            OdbcCommand stmt = null;
            Mysql banco = null;
            DataView consultaView = null;
            XMLRetRecepcao list = new XMLRetRecepcao();

            try
            {
                // The two status codes are fixed literals here, not StatusInternosMDF values as in
                // the other queue queries.
                string strSQL = "SELECT id, cnpj, retenvimdfe FROM mdfe WHERE cstat in ( '103', '105' )";
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                consultaView = banco.RetornaDataSet(strSQL).Tables[0].DefaultView;

                // Each column is read with ToString(), so a NULL retenvimdfe arrives as an empty
                // string instead of failing.
                for (int i = 0; i < consultaView.Count; i++)
                    list.addXML(consultaView[i]["id"].ToString(), consultaView[i]["cnpj"].ToString(), consultaView[i]["retenvimdfe"].ToString());

                return list;
            }
            catch (Exception ex) { list.setErro(ex.Message); return list; }
            finally
            {
                if (consultaView != null) consultaView.Dispose();
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Stores the receipt query that was sent for the id in consrecimdfe. It returns null on
        /// success and an error string on failure.
        /// </summary>
        public static string updateXmlConsReciMDFe(string id, string consReciMDFe)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            String strSQL;

            try
            {
                regConfig conf = registros.getConfs();
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                strSQL = " UPDATE mdfe SET consrecimdfe = ? where id = ?";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@consrecimdfe", consReciMDFe);
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.ExecuteNonQuery();
                return null;
            }
            catch (Exception ex) { return "Erro updateXmlConsReciMDFe().\n" + ex.Message; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Records the reply to a receipt query. It stores cstat, xmotivo, the reply in
        /// retconsrecimdfe and the reply time, and clears errogenerico. getProcMDF later reads
        /// retconsrecimdfe to find the protocol.
        /// </summary>
        public static string updateRetornoConsReciMDFe(string id, string cStat, string xMotivo, string retConsReciMdfe)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            String strSQL;

            try
            {
                regConfig conf = registros.getConfs();
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                // Values are bound by position, so they land in retconsrecimdfe and
                // data_retconsrecimdfe whatever "@" labels are used below.
                strSQL = " UPDATE mdfe SET cstat = ?, xmotivo = ?, retconsrecimdfe = ?, data_retconsrecimdfe = ?, errogenerico = ? where id = ?";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@cstat", cStat);
                stmt.Parameters.AddWithValue("@xmotivo", xMotivo);
                // This label differs from the column name, but position alone decides where the
                // value goes.
                stmt.Parameters.AddWithValue("@retenvimdfe", retConsReciMdfe);
                stmt.Parameters.AddWithValue("@data_envio", DateTime.Now);
                stmt.Parameters.AddWithValue("@errogenerico", "");
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.ExecuteNonQuery();
                return null;
            }
            catch (Exception ex) { return "Erro updateRetornoConsReciMDFe().\n" + ex.Message; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Queues the record for cancellation by setting the STATUS_AGUARDANDO_CANCELAMENTO cstat
        /// and xmotivo. It also saves the cancellation reason and clears errogenerico.
        /// getAllMDfToCancelamento picks these rows up, and getMotivoCancelamentoMDF reads the
        /// reason back.
        /// </summary>
        public static string setMDfToCancelamento(string id, string motivoCancelamento)
        {
            regConfig conf = registros.getConfs();
            OdbcCommand stmt = null;
            Mysql banco = null;
            String strSQL = "";

            try
            {
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                string cStat = StatusInternosMDF.STATUS_AGUARDANDO_CANCELAMENTO.getcStat();
                string xMotivo = StatusInternosMDF.STATUS_AGUARDANDO_CANCELAMENTO.getxMotivo();

                // Five placeholders are matched in order by the five AddWithValue calls.
                strSQL = " UPDATE mdfe SET cstat = ?, xmotivo = ?, motivocancelamento = ?, errogenerico = ? where id = ?";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@cstat", cStat);
                stmt.Parameters.AddWithValue("@xmotivo", xMotivo);
                stmt.Parameters.AddWithValue("@motivocancelamento", motivoCancelamento);
                stmt.Parameters.AddWithValue("@errogenerico", "");
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.ExecuteNonQuery();
                return null;
            }
            catch (Exception ex) { return "Erro setMDfToCancelamento().\n" + ex.Message; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Returns the xml of every row waiting for cancellation. No rows gives an empty list, and
        /// a failure stores the bare exception message.
        /// </summary>
        public static XmlList getAllMDfToCancelamento()
        {
            regConfig conf = registros.getConfs();
            OdbcCommand stmt = null;
            Mysql banco = null;
            DataView consultaView = null;
            XmlList list = new XmlList();

            try
            {
                string cStat = StatusInternosMDF.STATUS_AGUARDANDO_CANCELAMENTO.getcStat();
                String strSQL = "SELECT xml FROM mdfe WHERE cstat = '" + cStat + "'";
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                consultaView = banco.RetornaDataSet(strSQL).Tables[0].DefaultView;

                for (int i = 0; i < consultaView.Count; i++)
                    list.addXML(consultaView[i]["xml"].ToString());

                return list;
            }
            catch (Exception ex) { list.setErro(ex.Message); return list; }
            finally
            {
                if (consultaView != null) consultaView.Dispose();
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }


        /// <summary>
        /// Returns the saved cancellation reason as the single entry of an XmlList.
        /// </summary>
        public static XmlList getMotivoCancelamentoMDF(string id)
        {
            regConfig conf = registros.getConfs();
            Mysql banco = null;
            String strSQL = "";
            DataView tmpView = null;
            XmlList list = new XmlList();

            try
            {
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);

                strSQL = " SELECT motivocancelamento FROM mdfe where id = ?";
                tmpView = retornaViewPorId(banco, strSQL, id.Replace("MDFe", ""));
                // There is no Count check here: if no row matches, tmpView[0] throws and the catch
                // puts the error on the list instead of the reason.
                list.addXML(tmpView[0]["motivocancelamento"].ToString());
                return list;

            }
            catch (Exception ex) { list.setErro("Erro setMDfToCancelamento().\n" + ex.Message); return list; }
            finally
            {
                if (tmpView != null) tmpView.Dispose();
                if (banco != null) banco.close();
            }
        }


        /// <summary>
        /// Stores the cancellation event XML in evcancmdfe. It returns null on success and an error
        /// string on failure.
        /// </summary>
        public static string updateXmlevCancMDFe(string id, string evCanc)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            String strSQL;

            try
            {
                regConfig conf = registros.getConfs();
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                strSQL = " UPDATE mdfe SET evcancmdfe = ? where id = ?";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@evcancmdfe", evCanc);
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.ExecuteNonQuery();
                return null;
            }
            catch (Exception ex) { return "Erro updateXmlevCancMDFe().\n" + ex.Message; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Records the reply to a cancellation event. It stores cstat, xmotivo, the reply in
        /// retcancmdfe and the cancellation time, and clears errogenerico.
        /// </summary>
        public static string updateRetornoevCancMDFe(string id, string cStat, string xMotivo, string retEnviMDFe)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            String strSQL;

            try
            {
                regConfig conf = registros.getConfs();
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                // The retEnviMDFe argument is what fills retcancmdfe.
                strSQL = " UPDATE mdfe SET cstat = ?, xmotivo = ?, retcancmdfe = ?, data_cancelamento = ?, errogenerico = ? where id = ?";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@cstat", cStat);
                stmt.Parameters.AddWithValue("@xmotivo", xMotivo);
                stmt.Parameters.AddWithValue("@retcancmdfe", retEnviMDFe);
                stmt.Parameters.AddWithValue("@data_cancelamento", DateTime.Now);
                stmt.Parameters.AddWithValue("@errogenerico", "");
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.ExecuteNonQuery();
                return null;
            }
            catch (Exception ex) { return "Erro updateRetornoevCancMDFe().\n" + ex.Message; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Queues the record for a status query by setting STATUS_AGUARDANDO_CONSULTA and clearing
        /// errogenerico. getAllToConsultaProtocolo picks these rows up. It returns true, or false
        /// after reporting the error.
        /// </summary>
        public static bool setMDfToConsulta(string id)
        {
            regConfig conf = registros.getConfs();
            OdbcCommand stmt = null;
            Mysql banco = null;

            try
            {
                // coloca o registro como aguardando consulta
                string cStat = StatusInternosMDF.STATUS_AGUARDANDO_CONSULTA.getcStat();
                string xMotivo = StatusInternosMDF.STATUS_AGUARDANDO_CONSULTA.getxMotivo();

                // Four placeholders are filled in the order cstat, xmotivo, errogenerico, id.
                string strSQL = "UPDATE mdfe set cstat = ?, xmotivo = ?, errogenerico = ? WHERE id = ?";
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@cstat", cStat);
                stmt.Parameters.AddWithValue("@xmotivo", xMotivo);
                stmt.Parameters.AddWithValue("@errogenerico", "");
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex) { DorvoTo.MessageErro("Erro setMDfToConsulta().\n" + ex.Message); return false; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Returns the xml of every row waiting for a status query. The error text is prefixed with
        /// the method name, unlike the other queue readers.
        /// </summary>
        public static XmlList getAllToConsultaProtocolo()
        {
            regConfig conf = registros.getConfs();
            OdbcCommand stmt = null;
            Mysql banco = null;
            DataView consultaView = null;
            XmlList list = new XmlList();

            try
            {
                string cStat = StatusInternosMDF.STATUS_AGUARDANDO_CONSULTA.getcStat();
                String strSQL = "SELECT xml FROM mdfe WHERE cstat = '" + cStat + "'";
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                consultaView = banco.RetornaDataSet(strSQL).Tables[0].DefaultView;

                for (int i = 0; i < consultaView.Count; i++)
                    list.addXML(consultaView[i]["xml"].ToString());

                return list;
            }
            catch (Exception ex) { list.setErro("Erro getAllToConsultaProtocolo() - " + ex.Message); return list; }
            finally
            {
                if (consultaView != null) consultaView.Dispose();
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Records the reply to a status query. When the trimmed cStat is "100", the same reply is
        /// also copied into retconsrecimdfe, which is where getProcMDF looks for protMDFe; any
        /// other status leaves retconsrecimdfe unchanged.
        /// </summary>
        public static string updateRetornoRetConsSitMDF(string id, string cStat, string xMotivo, string retConsSitMDF)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            String strSQL = "";

            try
            {
                // Trim() lets " 100" match. A null cStat throws here, and the catch returns that
                // as error text.
                if (cStat.Trim().Equals("100"))
                    strSQL = " UPDATE mdfe SET cstat = ?, xmotivo = ?, retconsrecimdfe = ?, retconssitmdfe = ?, data_retconssitmdfe = ?, errogenerico = ? where id = ?";
                else
                    strSQL = " UPDATE mdfe SET cstat = ?, xmotivo = ?, retconssitmdfe = ?, data_retconssitmdfe = ?, errogenerico = ? where id = ?";

                regConfig conf = registros.getConfs();
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@cstat", cStat);
                stmt.Parameters.AddWithValue("@xmotivo", xMotivo);

                // This extra parameter exists only in the "100" case. The test must stay identical
                // to the one that chose the SQL, or the number of parameters will not match the
                // number of placeholders.
                if (cStat.Trim().Equals("100"))
                    stmt.Parameters.AddWithValue("@retconsrecimdfe", retConsSitMDF);

                stmt.Parameters.AddWithValue("@retconssitmdfe", retConsSitMDF);
                stmt.Parameters.AddWithValue("@data_retconssitmdfe", DateTime.Now);
                stmt.Parameters.AddWithValue("@errogenerico", "");
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.ExecuteNonQuery();
                return null;
            }
            catch (Exception ex) { return "Erro updateRetornoRetConsSitMDF().\n" + ex.Message; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Returns the xml of every row waiting for closure. No rows gives an empty list, and a
        /// failure stores the bare exception message.
        /// </summary>
        public static XmlList getAllMDfToEncerramento()
        {
            regConfig conf = registros.getConfs();
            OdbcCommand stmt = null;
            Mysql banco = null;
            DataView consultaView = null;
            XmlList list = new XmlList();

            try
            {
                string cStat = StatusInternosMDF.STATUS_AGUARDANDO_ENCERRAMENTO.getcStat();
                String strSQL = "SELECT xml FROM mdfe WHERE cstat = '" + cStat + "'";
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                consultaView = banco.RetornaDataSet(strSQL).Tables[0].DefaultView;

                for (int i = 0; i < consultaView.Count; i++)
                    list.addXML(consultaView[i]["xml"].ToString());

                return list;
            }
            catch (Exception ex) { list.setErro(ex.Message); return list; }
            finally
            {
                if (consultaView != null) consultaView.Dispose();
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Queues the record for closure by setting STATUS_AGUARDANDO_ENCERRAMENTO. It saves the
        /// closure event XML in evencmdfe, which obtemXmlEvEncMDFe reads back, and clears
        /// errogenerico.
        /// </summary>
        public static string setMDfToEncerramento(string id, string xmlEncerramento)
        {
            regConfig conf = registros.getConfs();
            OdbcCommand stmt = null;
            Mysql banco = null;
            String strSQL = "";

            try
            {
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                string cStat = StatusInternosMDF.STATUS_AGUARDANDO_ENCERRAMENTO.getcStat();
                string xMotivo = StatusInternosMDF.STATUS_AGUARDANDO_ENCERRAMENTO.getxMotivo();

                // Five placeholders are matched in order by the five AddWithValue calls.
                strSQL = " UPDATE mdfe SET cstat = ?, xmotivo = ?, evencmdfe = ?, errogenerico = ? where id = ?";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@cstat", cStat);
                stmt.Parameters.AddWithValue("@xmotivo", xMotivo);
                stmt.Parameters.AddWithValue("@evencmdfe", xmlEncerramento);
                stmt.Parameters.AddWithValue("@errogenerico", "");
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.ExecuteNonQuery();
                return null;
            }
            catch (Exception ex) { return "Erro setMDfToEncerramento().\n" + ex.Message; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Returns the stored closure event XML. The list is empty when the id has no row, and
        /// carries the error text if the query fails.
        /// </summary>
        public static XmlList obtemXmlEvEncMDFe(String id)
        {
            regConfig conf = registros.getConfs();
            Mysql banco = null;
            DataView tmpView = null;
            XmlList list = new XmlList();

            try
            {
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);

                string strSQL = " SELECT evencmdfe FROM mdfe WHERE id = ?";
                tmpView = retornaViewPorId(banco, strSQL, id.Replace("MDFe", ""));

                if (tmpView.Count != 0)
                    list.addXML(tmpView[0]["evencmdfe"].ToString());


                return list;
            }
            catch (Exception ex) { list.setErro("Erro obtemXmlEvEncMDFe().\n" + ex.Message); return list; }
            finally
            {
                if (tmpView != null) tmpView.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Records the reply to a closure event. It stores cstat, xmotivo, the reply in
        /// retevencmdfe and the closure time, and clears errogenerico.
        /// </summary>
        public static string updateRetornoevEncMDFe(string id, string cStat, string xMotivo, string retEnviMDFe)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            String strSQL;

            try
            {
                regConfig conf = registros.getConfs();
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                strSQL = " UPDATE mdfe SET cstat = ?, xmotivo = ?, retevencmdfe = ?, data_encerramento = ?, errogenerico = ? where id = ?";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@cstat", cStat);
                stmt.Parameters.AddWithValue("@xmotivo", xMotivo);
                stmt.Parameters.AddWithValue("@retevencmdfe", retEnviMDFe);
                stmt.Parameters.AddWithValue("@data_encerramento", DateTime.Now);
                stmt.Parameters.AddWithValue("@errogenerico", "");
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.ExecuteNonQuery();
                return null;
            }
            catch (Exception ex) { return "Erro updateRetornoevEncMDFe().\n" + ex.Message; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        #region INCLUSAO DE CONDUTOR DE VEICULO

        /// <summary>
        /// Adds a new driver-inclusion event row tied to an MDF-e id. The row starts with cstat
        /// "001", xmotivo "AGUARDANDO ENVIO", no data_inclusao and an empty error. It returns null
        /// on success and an error string on failure.
        /// </summary>
        public static string gravaInclusaoCondutorMDF(string id, string xml, string cpf, string nome)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            String strSQL;

            try
            {
                regConfig conf = registros.getConfs();
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);

                // nseqevento is not in the column list, so its value is whatever the database
                // assigns; the later update methods need that value to pick the row.
                strSQL = " INSERT INTO mdfe_inclusao_condutor (evinccondutormdfe, data_inclusao, errogenerico, id, cpf, nome, cstat, xmotivo) " +
                         " VALUES " +
                         " (?, NULL, '', ?, ?, ?, ?, ?) ";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@evinccondutormdfe", xml);
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.Parameters.AddWithValue("@cpf", cpf);
                stmt.Parameters.AddWithValue("@nome", nome);
                // "001" is the value that getAllCondutorToInclusao filters on, so the two literals
                // must stay the same.
                stmt.Parameters.AddWithValue("@cstat", "001");
                stmt.Parameters.AddWithValue("@xmotivo", "AGUARDANDO ENVIO");
                stmt.ExecuteNonQuery();
                return null;
            }
            catch (Exception ex) { return "Erro gravaInclusaoCondutorMDF().\n" + ex.Message; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Returns the MDF-e xml for each inclusion row still at cstat '001'. The inner join yields
        /// one row per pending inclusion, so an MDF-e with two pending inclusions appears twice.
        /// </summary>
        public static XmlList getAllCondutorToInclusao()
        {
            regConfig conf = registros.getConfs();
            OdbcCommand stmt = null;
            Mysql banco = null;
            DataView consultaView = null;
            XmlList list = new XmlList();

            try
            {
                // The status filter sits in the join condition, so rows that match only on id are
                // dropped just as a WHERE clause would drop them.
                string strSQL = "SELECT m.xml as xml FROM mdfe m inner join mdfe_inclusao_condutor mic on mic.id = m.id and mic.cstat = '001'";
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                consultaView = banco.RetornaDataSet(strSQL).Tables[0].DefaultView;

                for (int i = 0; i < consultaView.Count; i++)
                    list.addXML(consultaView[i]["xml"].ToString());

                return list;
            }
            catch (Exception ex) { list.setErro("Erro getAllCondutorToInclusao()\n" + ex.Message); return list; }
            finally
            {
                if (consultaView != null) consultaView.Dispose();
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Returns two entries from the inclusion row with the highest nseqevento for the id: first
        /// the sequence number, then the event XML. If there is no row, the list is empty.
        /// </summary>
        public static XmlList obtemXmlEvIncCondutorMdfe(String id)
        {
            regConfig conf = registros.getConfs();
            Mysql banco = null;
            DataView tmpView = null;
            XmlList list = new XmlList();

            try
            {
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);

                // The descending order makes row 0 the newest event when an id has several
                // inclusions.
                string strSQL = " SELECT nseqevento, evinccondutormdfe FROM mdfe_inclusao_condutor WHERE id = ? order by nseqevento desc";
                tmpView = retornaViewPorId(banco, strSQL, id.Replace("MDFe", ""));

                if (tmpView.Count != 0)
                {
                    // The sequence number is added first, so callers read it at index 0 and the
                    // XML at index 1.
                    list.addXML(tmpView[0]["nseqevento"].ToString());
                    list.addXML(tmpView[0]["evinccondutormdfe"].ToString());
                }


                return list;
            }
            catch (Exception ex) { list.setErro("Erro obtemXmlEvIncCondutorMdfe()\n" + ex.Message); return list; }
            finally
            {
                if (tmpView != null) tmpView.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Records the reply to a driver-inclusion event. It updates only the row with this id and
        /// nSeq, storing cstat, xmotivo, the reply and the inclusion time, and it clears
        /// errogenerico.
        /// </summary>
        public static string updateStatusInclusaoCondutorMDF(string id, string nSeq, string cStat, string xMotivo, string retEvIncCondutorMdf)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            String strSQL;

            try
            {
                regConfig conf = registros.getConfs();
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                // Seven placeholders are filled below in the same order, ending with id and
                // nseqevento.
                strSQL = " UPDATE mdfe_inclusao_condutor SET cstat = ?, xmotivo = ?, retevinccondutormdf = ?, data_inclusao = ?, errogenerico = ? where id = ? and nseqevento = ?";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@cstat", cStat);
                stmt.Parameters.AddWithValue("@xmotivo", xMotivo);
                stmt.Parameters.AddWithValue("@retevinccondutormdf", retEvIncCondutorMdf);
                stmt.Parameters.AddWithValue("@data_inclusao", DateTime.Now);
                stmt.Parameters.AddWithValue("@errogenerico", "");
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.Parameters.AddWithValue("@nseqevento", nSeq);
                stmt.ExecuteNonQuery();

                return null;
            }
            catch (Exception ex) { return "Erro updateStatusInclusaoCondutorMDF().\n" + ex.Message; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Writes only errogenerico on the inclusion row matching id and nSeq, and leaves its cstat
        /// unchanged.
        /// </summary>
        public static string updateErroGenericoInclusaoCondutorMDF(string id, String nSeq, string erroGenerico)
        {
            Mysql banco = null;
            OdbcCommand stmt = null;
            String strSQL;

            try
            {
                regConfig conf = registros.getConfs();
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                strSQL = " UPDATE mdfe_inclusao_condutor SET errogenerico = ? where id = ? and nseqevento = ?";
                stmt = banco.getStatement(strSQL);
                stmt.Parameters.AddWithValue("@errogenerico", erroGenerico);
                stmt.Parameters.AddWithValue("@id", id.Replace("MDFe", ""));
                stmt.Parameters.AddWithValue("@nseqevento", nSeq);
                stmt.ExecuteNonQuery();

                return null;
            }
            catch (Exception ex) { return "Erro updateErroGenericoInclusaoCondutorMDF()\n" + ex.Message; }
            finally
            {
                if (stmt != null) stmt.Dispose();
                if (banco != null) banco.close();
            }
        }

        #endregion

        /// <summary>
        /// Builds the complete authorised document as an mdfeProc element. It combines the signed
        /// MDF-e with the protMDFe content found in the stored retconsrecimdfe reply, and returns
        /// it as the single list entry. The list is empty when no row matches, and carries an error
        /// when the protocol is missing or the XML does not parse.
        /// </summary>
        public static XmlList getProcMDF(String id)
        {
            regConfig conf = registros.getConfs();
            Mysql banco = null;
            DataView tmpView = null;
            XmlDocument doc = new XmlDocument();
            XmlDocument docRetConsRecibo = new XmlDocument();
            XmlList list = new XmlList();

            try
            {
                string strSQL = " SELECT xmlassinado, retconsrecimdfe FROM mdfe WHERE id = ?";
                banco = new Mysql(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                // The id is matched as given, with no "MDFe" removed, unlike the other lookups in
                // this class.
                tmpView = retornaViewPorId(banco, strSQL, id);

                if (tmpView.Count != 0)
                {
                    // Assigning InnerXml parses the stored reply, so malformed content throws and
                    // ends up in the catch.
                    docRetConsRecibo.InnerXml = tmpView[0]["retconsrecimdfe"].ToString();
                    XmlNodeList nodelistP = docRetConsRecibo.GetElementsByTagName("protMDFe");
                    // Without a protMDFe element there is no authorisation to attach, so the
                    // method stops with this error instead of returning an incomplete document.
                    if (nodelistP.Count == 0)
                        throw new Exception("Impossível Determinar o Protocolo de Autorização do MDFe!");

                    // Only the first protMDFe is used, and its inner XML is wrapped in a new
                    // protMDFe element. Parsing the whole string here also checks that the signed
                    // XML fits inside the wrapper.
                    doc.InnerXml = "<mdfeProc xmlns=\"http://www.portalfiscal.inf.br/mdfe\" versao=\"1.00\">" + tmpView[0]["xmlassinado"].ToString() + "<protMDFe versao=\"1.00\">" + nodelistP[0].InnerXml + "</protMDFe></mdfeProc>";

                    list.addXML(doc.InnerXml);
                }

                return list;
            }
            catch (Exception ex) { list.setErro("Erro getProcMDF()\n" + ex.Message); return list; }
            finally
            {
                if (tmpView != null) tmpView.Dispose();
                if (banco != null) banco.close();
            }
        }

        /// <summary>
        /// Runs a query with exactly one "?" placeholder bound to id, and returns the results as a
        /// DataView over a freshly filled DataTable. The caller owns the connection and closes it;
        /// exceptions reach the caller's catch.
        /// </summary>
        private static DataView retornaViewPorId(Mysql banco, string strSQL, string id)
        {
            // The command is created before the try, so a failure here has nothing to dispose and
            // is passed straight up.
            OdbcCommand stmt = banco.getStatement(strSQL);

            try
            {
                stmt.Parameters.AddWithValue("@id", id);
                DataTable tabela = new DataTable();
                // The adapter opens no connection of its own here; it uses the command on the
                // caller's connection and loads every matching row into the table.
                using (OdbcDataAdapter adapter = new OdbcDataAdapter(stmt))
                    adapter.Fill(tabela);
                return tabela.DefaultView;
            }
            finally
            {
                // The command is disposed even when Fill fails, and the returned view remains
                // usable because it holds the filled DataTable.
                stmt.Dispose();
            }
        }
    }
}
