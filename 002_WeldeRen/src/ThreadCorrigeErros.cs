/*
 * Re-queues notes that ended with CSTAT 202, 290 or 213 by writing their stored XML back into the
 * input directory and marking them 998. initThread repeats one pass after another while
 * Sincronize.inExec() is true. Each pass opens a connection, writes one file per matching row and
 * updates the row through a prepared ODBC statement. It then sleeps 15 seconds, or 5 seconds after
 * an error.
 */
using System;
using System.Text;
using System.Threading;
using System.IO;
using BraroLio;
using System.Data;
using Microsoft.VisualBasic;
using System.Data.Odbc;
using System.Data.OleDb;

namespace WeldeRen
{
    public class ThreadCorrigeErros
    {
        public static void initThread()
        {
            while (BraroLio.Sincronize.inExec())
            {
                initThreadCorrigeErros();
            }
        }

        public static void initThreadCorrigeErros()
        {
            Mysql mysql = null;
            DataView DV = null;
            OdbcCommand comando = null;

            try
            {
                //Abre uma conexão com o banco de dados
                Configs config = Configs.getConfs();
                mysql = new Mysql(config.servidor_, config.portaBanco_, config.banco_, config.usuario_, config.senha_, config.protocoloBanco_);

                if (!mysql.Conectado)
                    return;

                // 998 is not in this list, so a handled row is not picked up again unless its
                // status changes back.
                string sqlc = "SELECT IDNOTA, XMLNOTA, CSTAT FROM NOTAS WHERE CSTAT IN ( 202, 290, 213 )";
                DV = mysql.RetornaDataSet(sqlc).Tables[0].DefaultView;
                // ODBC binds the ? placeholders by position, so CSTAT must be added before IDNOTA;
                // the names given to Parameters.Add play no part in binding.
                comando = mysql.getStatement(" UPDATE NOTAS SET CSTAT = ? WHERE IDNOTA = ? ");

                if ( DV != null)
                {
                    for (int z = 0; z < DV.Count; z++)
                    {
                        string IDNOTA = DV[z]["IDNOTA"].ToString();	
                        string XMLNOTA = DV[z]["XMLNOTA"].ToString(); 
                        string CSTAT = DV[z]["CSTAT"].ToString(); 

                        // Every "#NFe" is removed from the id, so "#NFe123" becomes 123-nfe.xml in
                        // the input directory.
                        string nomeArquivoXML = config.dirInput_ +"\\"+ IDNOTA.Replace("#NFe","") + "-nfe.xml";
                        using (StreamWriter SW = new StreamWriter(nomeArquivoXML + ".tmp", false, Encoding.Default))
                        {
                            SW.Write(XMLNOTA);
                            SW.Close();
                        }

                        // Renomeia o arquivo para poder ser processado
                        if (File.Exists(nomeArquivoXML))
                            File.Delete(nomeArquivoXML);
                        // The file is written first as .tmp and then renamed, so the input
                        // directory never holds a partial -nfe.xml. The status update comes after
                        // the file, so if it fails, the file is regenerated on a later pass.
                        FileSystem.Rename(nomeArquivoXML + ".tmp", nomeArquivoXML);

                        Logs.addLog("ThreadCorrigeErros", "initThreadCorrigeErros", "Gerou xml para erro " + CSTAT, IDNOTA);


                        //Atualiza o status da nota fiscal
                        comando.Parameters.Clear();
                        comando.Parameters.Add("@CSTAT", OdbcType.Int).Value = (int)998;
                        comando.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = IDNOTA.Trim();
                        comando.ExecuteNonQuery();
                    }
                }

                if ( DV != null) DV.Dispose();
                if (comando != null) comando.Dispose();
                if (mysql != null) mysql.close();

                Thread.Sleep(15000);
            }
            catch (ThreadInterruptedException) { }
            catch (Exception e)
            {
                // Newlines are flattened so the log entry stays on one line.
                string erro = e.Message.Replace('\n', ' ');
                Logs.addLog("ThreadCorrigeErros", "initThreadCorrigeErros()", erro);
                try
                {
                    if (DV != null) DV.Dispose();
                    if (comando != null) comando.Dispose();
                    if (mysql != null) mysql.close();
                }
                catch (Exception) { }
                Thread.Sleep(5000);
            }
        }
    }
}
