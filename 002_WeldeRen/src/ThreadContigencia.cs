/*
 * Moves contingency notes from files into the database. When enviaNotasContigencia_ is set, each
 * pass takes every "*-cont.xml" file in the input folder, inserts it as a note with status 888,
 * writes it back as "<id>-nfe.xml" and deletes the original. initThread repeats initContigencia
 * while Sincronize.inExec() holds, with a 15-second pause after each pass.
 */
using System;

using BraroLio;
using System.Xml;
using System.IO;
using System.Threading;
using System.Data.Odbc;

namespace WeldeRen
{
    public class ThreadContigencia
    {
         /*  
         * Faz a inclusao das notas em contigencia no banco 
         * BraroLio.dbNFe.insertNotaContigencia
         */

        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initContigencia();
            }
        }
        public static void initContigencia()
        {
            Configs c = Configs.getConfs();
            Certificado cer = null;
            string sufix = "-cont.xml";
            string arq = null;

            string xml;
            string idNota = "";
            string url = "Não definida";

            if (!c.enviaNotasContigencia_)
            {
                Thread.Sleep(15000);
                return;
            }

            //envia nota em contigencia ao banco
            try
            {
                string[] arqs = Directory.GetFiles(c.dirInput_, "*" + sufix);
                foreach (string arquivo in arqs)
                {
                    try
                    {
                        // The id is the file name without extension, with every "cont", "xml" and
                        // "-" removed wherever they occur. So "123-cont.xml" gives "123-cont",
                        // then "123-", then "123".
                        idNota = Path.GetFileNameWithoutExtension(arquivo);
                        idNota = idNota.Replace("cont", "");
                        idNota = idNota.Replace("xml", "");
                        idNota = idNota.Replace("-", "");

                        XmlDocument dXml = new System.Xml.XmlDocument();
                        dXml.Load(arquivo);
                        xml = dXml.InnerXml;

                        int status = 888;
                        string motivo = "Nota de Contingencia";
                        // The CNPJ is the text of the first CNPJ element in document order, used
                        // both to select the certificate configuration and for the insert.
                        string cnpj = dXml.GetElementsByTagName("CNPJ")[0].InnerText;
                        cer = Configs.getConfigCNPJ(cnpj);
                        // A false result from the insert is turned into an exception, so the file
                        // is kept and the failure is handled in the catch below.
                        if (!dbNfe.insertNotaContigencia("#NFe" + idNota, xml, status, motivo, c, cnpj, "", "", "", ""))
                            throw new Exception();

                        dXml.InnerXml = xml;
                        // The copy is written under a ".tmp" name and renamed once complete, so a
                        // file with the final "-nfe.xml" name is never half-written. The source is
                        // deleted only after the rename.
                        dXml.Save(c.dirInput_ + @"\" + idNota + "-nfe.xml.tmp");

                        Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(c.dirInput_ + @"\" + idNota + "-nfe.xml.tmp", idNota + "-nfe.xml");

                        Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(arquivo);
                    }
                    catch (Exception e)
                    {
                        string erro = e.Message.Replace('\n', ' ');
                        if (c.versao_ == Configs.VERSAO_CONVERSAO)
                            dbNfe.geraRetornoConversaoTxt("", "", erro, "", 801, c, idNota);
                        Logs.addLog("ThreadContigencia", "initThread()", e.Message, c, cer, arq + "\nurl " + url);
                        arq = null;
                        Thread.Sleep(5000);
                    }
                }
                Thread.Sleep(15000);
            }
            catch (ThreadInterruptedException)
            { }  
            catch (Exception ex)
            {
                Logs.addLog("ThreadContigencia", "initThread()", ex.Message, c, cer, arq + "\nurl " + url);
                try
                {
                    Thread.Sleep(15000);
                }
                catch (ThreadInterruptedException)
                { }
            }
        }
    }
}
