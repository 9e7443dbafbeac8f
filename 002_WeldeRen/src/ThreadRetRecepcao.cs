using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;
using BraroLio;

namespace WeldeRen
{
    /// <summary>
    /// Sends each receipt query "<key>-ped-rec.xml" of the input folder to the receipt service and
    /// writes the reply as "<key>-pro-rec.xml", which ThreadLoteProcessado reads.
    /// </summary>
    public class ThreadRetRecepcao
    {
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initRetRecepcao();
            }
        }

        public static void initRetRecepcao()
        {
            Configs c = Configs.getConfs();
            string padraoPedido = "-ped-rec.xml";
            string padraoProcessado = "-pro-rec.xml";
            string fname = null;
            string wsAddr = "Não definida";
            Certificado cert = null;

            try
            {
                foreach (string arq in Directory.GetFiles(c.dirInput_, "*" + padraoPedido))
                {
                    try
                    {
                        fname = arq;
                        // The file carries the key: CNPJ at 6, model at 20 and emission type at 34.
                        string chave = Path.GetFileName(arq).Replace(padraoPedido, "");
                        string modelo = chave.Substring(20, 2);
                        int tpEmissao = Convert.ToInt32(chave.Substring(34, 1));
                        cert = Configs.getConfigCNPJ(chave.Substring(6, 14));

                        XmlDocument pedRec = new XmlDocument();
                        pedRec.Load(arq);
                        string versao = pedRec.DocumentElement.GetAttribute("versao").Trim();
                        int tipo = versao.Equals("4.00") ? WebAddr.NFERETAUTORIZACAO_400 :
                                   versao.Equals("3.10") ? WebAddr.NFERETAUTORIZACAO_310 : WebAddr.NFERETRECEPCAO;
                        if (tpEmissao == 3)
                            wsAddr = WebAddr.getAddrWWW_SCAN(cert.ambiente_, tipo);
                        else if (tpEmissao == 6)
                            wsAddr = WebAddr.getAddrWWW_SVC_AN(cert.ambiente_, tipo);
                        else if (tpEmissao == 7)
                            wsAddr = WebAddr.getAddrWWW_SVC_RS(cert.ambiente_, tipo);
                        else
                            wsAddr = WebAddr.getAddrWWW(cert.ambiente_, cert.uf_, tipo, modelo);

                        X509Certificate2 certificado = SignVerify.GetSelectedCertificate(cert.codCertificado_, cert);
                        IWebProxy prx = null;
                        if (c.usaProxy_)
                        {
                            prx = new WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                            prx.Credentials = new NetworkCredential(c.userProxy_, c.senhaProxy_);
                        }
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                        XmlNode resposta;
                        // PA and MA use a separate client class, as in ThreadEnviNFe.
                        if (cert.uf_.Equals("PA") || cert.uf_.Equals("MA"))
                        {
                            NFeRetAutorizacao4_SVAN.NFeRetAutorizacao4 ws = new NFeRetAutorizacao4_SVAN.NFeRetAutorizacao4();
                            if (prx != null) ws.Proxy = prx;
                            ws.Url = wsAddr;
                            ws.PreAuthenticate = true;
                            ws.SoapVersion = SoapProtocolVersion.Soap12;
                            ws.ClientCertificates.Add(certificado);
                            resposta = ws.nfeRetAutorizacaoLote(pedRec.DocumentElement.ParentNode);
                        }
                        else
                        {
                            NFeRetAutorizacao4.NFeRetAutorizacao4 ws = new NFeRetAutorizacao4.NFeRetAutorizacao4();
                            if (prx != null) ws.Proxy = prx;
                            ws.Url = wsAddr;
                            ws.PreAuthenticate = true;
                            ws.SoapVersion = SoapProtocolVersion.Soap12;
                            ws.ClientCertificates.Add(certificado);
                            resposta = ws.nfeRetAutorizacaoLote(pedRec.DocumentElement.ParentNode);
                        }

                        // Written as ".tmp" and renamed, so ThreadLoteProcessado never reads half a file.
                        string fout = c.dirInput_ + "\\" + chave + padraoProcessado;
                        fileXMLObj tmp = fileXMLObj.writeXmlFile(fout + ".tmp", resposta.OuterXml);
                        if (!tmp.ok_)
                            continue;
                        if (File.Exists(fout))
                            File.Delete(fout);
                        Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(fout + ".tmp", chave + padraoProcessado);
                        File.Delete(arq);
                    }
                    catch (Exception ex)
                    {
                        string erro = ex.Message.Replace('\n', ' ');
                        Logs.addLog("ThreadRetRecepcao", "initThread()", erro, c, cert, fname + "\nurl " + wsAddr);
                        if (c.usaBancoIntegracao_ && fname != null)
                            BancoIntegracao.UpdateRetornoBancoIntegracao(Path.GetFileName(fname).Replace(padraoPedido, ""), "999", erro, c);
                        fname = null;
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
                BraroLio.Logs.addLog("ThreadRetRecepcao", "initRetRecepcao()", ex.Message);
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
