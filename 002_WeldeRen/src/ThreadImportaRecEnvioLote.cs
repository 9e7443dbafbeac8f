/*
 * Turns batch-receipt response files found in the configured input folder into receipt-query
 * request files. initThread calls initImportaRecEnvioLote again and again while
 * Sincronize.inExec() holds. Each pass scans c.dirInput_ for "*-rec.xml" files and reads nRec and
 * the retEnviNFe versao attribute from each one. It looks up the certificate for the 14 file-name
 * characters it takes as cnpj, then calls criaArquivoPedRec to write the matching "-ped-rec.xml"
 * request beside the file. A response file is deleted only after its request file was written, so
 * a failed file is tried again on the next pass.
 */
using System;
using System.Windows.Forms;
using BraroLio;
using System.Threading;
using System.IO;
using System.Xml;
using System.ServiceProcess;
using System.Web.Services.Description;
using Microsoft.VisualBasic.FileIO;

namespace WeldeRen
{
    public class ThreadImportaRecEnvioLote
    {
        public static void initThread()
        {
            while(Sincronize.inExec())
            {
                initImportaRecEnvioLote();
            }
        }

        public static void initImportaRecEnvioLote()
        {
            Configs c = Configs.getConfs();
            String extArqNfeImportada = "-rec.xml";
            String extArqNfeImportadaGerada = "-ped-rec.xml";
            String fname = null;

            try
            {
                // The pattern also matches the "-ped-rec.xml" files this code writes and
                // "-pro-rec.xml" files, which the check below skips so they are never processed as
                // responses.
                String[] file = Directory.GetFiles(c.dirInput_, "*" + extArqNfeImportada);

                foreach (String arq in file)
                {
                    try {
                        if (arq.EndsWith(extArqNfeImportadaGerada) || arq.EndsWith("-pro-rec.xml"))
                            continue;

                        fname = arq;
                        // Only the suffix changes, so "A-rec.xml" becomes "A-ped-rec.xml" in the
                        // same folder.
                        String fout = arq.Replace(extArqNfeImportada, extArqNfeImportadaGerada);

                        //Isolando trechos do arquivo
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(arq);
                        XmlNodeList elemList = xmlDoc.GetElementsByTagName("nRec");
                        // A response without nRec, or without a versao on retEnviNFe, throws here
                        // and ends up in the per-file catch with its file left in place.
                        String nRec = elemList[0].InnerText;

                        elemList = xmlDoc.GetElementsByTagName("retEnviNFe");
                        String versaoNota = elemList[0].Attributes.GetNamedItem("versao").Value;

                        String[] ext = { Path.GetFileName(arq) };
                        String cnpj = ext[ext.Length - 1];
                        // Takes 14 characters starting at index 6 of the file name; a shorter name
                        // throws ArgumentOutOfRangeException and is logged like any other per-file
                        // failure.
                        cnpj = cnpj.Substring(6, 14);

                        if (cnpj == null)
                        {
                            System.IO.File.Copy(arq, arq + ".erro");
                            System.IO.File.Delete(arq);
                            continue;
                        }

                        Certificado cert = Configs.getConfigCNPJ(cnpj);

                        if (criaArquivoPedRec(nRec, fout, cert, versaoNota))
                            System.IO.File.Delete(arq);
                    }
                    catch (Exception f)
                    {
                        // Errors are logged against the first configured certificate, and the 5 s
                        // pause comes before the next file, which is still attempted in this pass.
                        Logs.addLog("ThreadImportaRecEnvioLote", "initThread()", f.Message, c, c.certs[0], fname);
                        fname = null;
                        Thread.Sleep(5000);
                    }
                }

                // Pause between scans so the folder is polled about every 15 s plus processing
                // time.
                Thread.Sleep(15000);
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception)
            {
                // A failure of the scan itself, such as an unreadable folder, also waits 15 s; an
                // interrupt during that wait returns to initThread's loop.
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
        /// Builds a consReciNFe request carrying the given version, the certificate's ambiente_ as
        /// tpAmb and the receipt number, and saves it as fname; true means the file is in place.
        /// </summary>
        public static bool criaArquivoPedRec(String nrec, String fname, Certificado cert, String versaoNota)
        {
            try
            {
                XmlDocument pedRec = new XmlDocument();
                pedRec.InnerXml =
                     "<?xml version=\"1.0\" encoding=\"utf-8\" ?><consReciNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"" + versaoNota + "\"><tpAmb>" + cert.ambiente_ + "</tpAmb><nRec>" +
                                     nrec + "</nRec></consReciNFe>";
                // Writing to ".tmp" and renaming means the final name only appears with complete
                // content; RenameFile fails if the target exists, hence the delete, and it takes a
                // bare name, so GetName strips the folder.
                pedRec.Save(fname + ".tmp");
                if (FileSystem.FileExists(fname))
                    FileSystem.DeleteFile(fname);

                FileSystem.RenameFile(fname + ".tmp", FileSystem.GetName(fname));
                return true;
            }
            catch (Exception x)
            {
                // Returning false keeps the caller from deleting the response file, so the same
                // request is built again on the next scan.
                Logs.addLog("ThreadImportaRecEnvioLote", "criaArquivoPedRec()", x.Message, (Configs)null, (Certificado)null, fname);
                return false;
            }
        }
    }
}
