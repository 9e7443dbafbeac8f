/*
 * Rechecks notes at SEFAZ. Each pass reads the ids queued in ATUALIZANOTAS together with notes
 * whose status is 204, 106 or 887, consults each one, and writes the returned status to the
 * database and to a return file. initThread repeats initConsultaNotaFromBanco while
 * Sincronize.inExec() holds, and a pass that connected ends with a 15-second pause. A failure on
 * one note is logged, and the loop moves to the next.
 */
using System;
using System.Xml;
using System.Data;
using System.Data.Odbc;

using BraroLio;

namespace WeldeRen
{
    public class ThreadConsultaNotaFromBanco
    {
        /// <summary>
        /// método que inicia la thread de consulta de notas no banco
        /// </summary>
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initConsultaNotaFromBanco();
            }
        }

        public static void initConsultaNotaFromBanco()
        {
            Configs c = Configs.getConfs();
            XmlDocument xmlRetorno = new XmlDocument();
            string idNota = "";
            OdbcCommand cmd = null;
            Mysql mysql = null;
            try
            {
                mysql = new Mysql(c.servidor_, c.portaBanco_, c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                // Without a connection the pass returns at once, skipping the pause below, and
                // initThread tries again immediately.
                if (!mysql.Conectado)
                    return;

                string sql = " SELECT IDNOTA FROM ATUALIZANOTAS ";
                sql += " UNION ";
                // UNION drops duplicates, so an id that is both queued and in one of those
                // statuses is consulted once per pass.
                sql += " SELECT IDNOTA FROM NOTAS WHERE (CSTAT = 204 OR CSTAT = 106 OR CSTAT = 887)";
                DataView dadosNotas = mysql.RetornaDataSet(sql).Tables[0].DefaultView;

                if (dadosNotas != null)
                {
                    for (int i = 0; i < dadosNotas.Count; i++)
                    {
                        try
                        {
                            idNota = dadosNotas[i]["IDNOTA"].ToString();

                            //Recupera o xml de envio
                            sql = "SELECT XMLNOTA FROM NOTAS WHERE IDNOTA = ?";
                            // The ODBC parameter is positional and bound to the "?" in the query.
                            // If the note has no row, xmlEnvio stays null and is passed on as
                            // null.
                            cmd = mysql.getStatement(sql);
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("IDNOTA", idNota);
                            DataTable tabelaNota = new DataTable();
                            new OdbcDataAdapter(cmd).Fill(tabelaNota);
                            cmd.Dispose();
                            DataView dado = tabelaNota.DefaultView;
                            string xmlEnvio = null;
                            if (dado != null)
                                if (dado.Count>0)
                                    xmlEnvio = dado[0]["XMLNOTA"].ToString();
                            dado.Dispose();

                            //atualiza status na nota do banco para 887 "Consultando na SEFAZ"
                            dbNfe.updateStatusNota(idNota, 887, "Consultando status da nota no servidor", c);

                            //consulta na sefaz a nota idNota
                            RetornoConsultaNota retorno = RetornoConsultaNota.consultaNota(idNota, xmlEnvio);

                            //salva arquivo de retorno
                            dbNfe.geraRetornoConversaoTxt(retorno.xml_, null, retorno.xMotivo_, retorno.nProt_, Convert.ToInt32(retorno.cStat_), c, idNota);

                            //atualiza status da nota no banco
                            dbNfe.updateStatusNota(idNota, Convert.ToInt32(retorno.cStat_), retorno.xMotivo_, c);

                            // Only status 100 stores the returned XML as the note's processed
                            // return. A cStat that is not numeric throws, and the failure is
                            // logged for this note.
                            if (Convert.ToInt32(retorno.cStat_) == 100)
                                dbNfe.updateProcRet(idNota, retorno.xml_, c);


                            //deleta do banco o status de atualizar
                            sql = " DELETE FROM ATUALIZANOTAS WHERE IDNOTA = ?";
                            cmd = mysql.getStatement(sql);
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("IDNOTA", idNota);
                            cmd.ExecuteNonQuery();
                            cmd.Dispose();
                        }
                        catch (Exception e)
                        {
                            Logs.addLog("ThreadConsultaNotaFromBanco", "initThread()", e.Message, idNota);
                        }
                    }
                }
                // Runs only when no exception is thrown; otherwise the connection is closed in
                // the catch below.
                dadosNotas.Dispose();
                mysql.close();
            }
            catch (Exception e)
            {
                Logs.addLog("ThreadConsultaNotaFromBanco", "initThread()", e.Message, idNota);
                if (mysql != null)
                {
                    try
                    {
                        mysql.close();
                    }
                    catch (Exception)
                    {}
                }
            }
            
            try
            {
                System.Threading.Thread.Sleep(15000);
            }
            catch (System.Threading.ThreadInterruptedException)
            {}
            
        }
    }
}
