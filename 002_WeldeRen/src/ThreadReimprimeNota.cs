using System;
using System.IO;
using System.Threading;
using BraroLio;

namespace WeldeRen
{
    /// <summary>
    /// Reprints on request: each "REIMP_*.txt" of the input folder holds lines "NFE|id", "NFS|id"
    /// or "CCE|id", and each note named has its DATA_IMPRESSAO cleared, so the DANFE program
    /// prints it again.
    /// </summary>
    public class ThreadReimprimeNota
    {
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initReimprimeNota();
            }
        }

        public static void initReimprimeNota()
        {
            Configs c = Configs.getConfs();
            string fname = null;
            try
            {
                foreach (string arq in Directory.GetFiles(c.dirInput_, "REIMP_*.txt"))
                {
                    try
                    {
                        fname = arq;
                        bool ok = true;
                        foreach (string linha in File.ReadAllLines(arq))
                        {
                            string[] campos = linha.Split('|');
                            if (campos.Length < 2)
                                continue;
                            string tipo = campos[0].Trim().ToUpper();
                            string idNota = campos[1].Trim();
                            if (tipo.Equals("NFE"))
                                ok &= dbNfe.zeraDataImpressaoNFE(idNota, null);
                            else if (tipo.Equals("NFS"))
                                ok &= dbNfe.zeraDataImpressaoNFS(idNota, null);
                            else if (tipo.Equals("CCE"))
                                ok &= dbNfe.zeraDataImpressaoCCE(idNota, null);
                        }
                        // A request that failed stays in place to be tried again on the next pass.
                        if (ok)
                            File.Delete(arq);
                    }
                    catch (Exception ex)
                    {
                        Logs.addLog("ThreadReimprimeNota", "initThread()", ex.Message, c, c.certs[0], fname);
                        Thread.Sleep(5000);
                    }
                }
                Thread.Sleep(15000);
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception ex)
            {
                // A failing directory listing, as with a missing input folder, is logged and the
                // pass waits as usual instead of ending the thread.
                BraroLio.Logs.addLog("ThreadReimprimeNota", "initReimprimeNota()", ex.Message);
                try
                {
                    Thread.Sleep(15000);
                }
                catch (ThreadInterruptedException)
                {
                }
            }
        }
    }
}
