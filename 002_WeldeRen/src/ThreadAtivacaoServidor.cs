/*
 * Asks a remote web service, for each configured certificate's CNPJ, whether that CNPJ is enabled,
 * and records the answer through BraroLio.Habilitacao. After each refresh, initThread checks
 * Habilitacao.podeRodar. When that check fails, it logs the condition and kills every process with
 * either of two fixed names. It then waits in slices, so a stop of BraroLio.Sincronize.inExec is
 * seen within one slice.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Web.Services.Protocols;

namespace WeldeRen
{
    public class ThreadAtivacaoServidor
    {
        public static void initThread()
        {
            try
            {
                while (BraroLio.Sincronize.inExec())
                {
                    initAtivacaoServidor();

                    Boolean rodar = BraroLio.Habilitacao.podeRodar();
                    if (!rodar)
                    {
                        BraroLio.Logs.addLog("ServicePrincipal", "Habilitacao", "Existem cnpjs não liberados no servidor!");
                        Process[] p = Process.GetProcessesByName("ArtNfeApp");
                        foreach (Process ps in  p)
                        {
                            ps.Kill();
                        }

                        p = Process.GetProcessesByName("WeldeRen");
                        foreach (Process ps in p)
                        {
                            ps.Kill();
                        }
                    }

                    Int32 n = 0;
                    // The four-argument TimeSpan means days, hours, minutes and seconds, so each
                    // slice is 5000 seconds (83 min 20 s). 4320 slices would total 21,600,000
                    // seconds, about 250 days, unless inExec turns false first.
                    TimeSpan twait = new TimeSpan(0, 0, 0, 5000);
                    while ((BraroLio.Sincronize.inExec()) && (n < 4320))
                    {
                        Thread.Sleep(twait);
                        n++;
                    }
                }
            }
            catch (ThreadInterruptedException)
            {
            }
        }

        public static void initAtivacaoServidor()
        {
            BraroLio.Configs confs = BraroLio.Configs.getConfs();
            try
            {
                BraroLio.CNPJHabilitado.ClienteNfeServiceImplService cliws = new BraroLio.CNPJHabilitado.ClienteNfeServiceImplService();               
                cliws.Url = BraroLio.Habilitacao.URL_;

                if (confs.usaProxy_)
                {
                    IWebProxy proxyObject = new WebProxy("http://" + confs.endProxy_ + ":" + confs.portaProxy_.ToString(), true);
                    NetworkCredential myNetworkCredential = new NetworkCredential(confs.userProxy_, confs.senhaProxy_);
                    proxyObject.Credentials = (ICredentials)myNetworkCredential;
                    cliws.Proxy = proxyObject;
                }

                foreach (BraroLio.Certificado cert in confs.certs)
                {
                    // Punctuation is stripped so the service receives digits only, for example
                    // 12.345.678/0001-90 becomes 12345678000190.
                    String cnpj = cert.cnpjCliente_.Replace(".", "").Replace("-", "").Replace("/", "");
                    try
                    {
                        String res = cliws.processar(cnpj);
                        // A reply of 1 stores the CNPJ as enabled and any other integer deletes
                        // its record. A non-numeric reply makes Convert.ToInt32 throw and is
                        // handled like a failed call.
                        if(Convert.ToInt32(res) != 1)
                        {
                            BraroLio.Habilitacao.deleteHabilitacaoInBanco(cnpj);
                        }
                        else
                        {
                            BraroLio.Habilitacao.insertHabilitacaoInBanco(cnpj);
                        }
                    }
                    catch(Exception ex)
                    {
                        // A failure for one CNPJ is recorded as an attempt with its message, and
                        // the loop goes on with the remaining certificates.
                        BraroLio.Habilitacao.updateTentativa(cnpj, ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLio.Logs.addLog("ThreadAtivacaoServidor", "initAtivacaoServidor", ex.Message);
            }
        }
    }
}
