/*
 * Polls NOTAS for rows with status 103 or 105 and makes sure a receipt query request exists in the
 * input directory for each of them. initThread calls initNotasPendentes while Sincronize.inExec()
 * holds. Each pass closes its connection in finally and sleeps 20 seconds. When a receipt,
 * request, processing or note file is missing, ThreadImportaRecEnvioLote.criaArquivoPedRec writes
 * the request from the stored NREC, the issuer's certificate and the infNFe version.
 */
using System;
using System.IO;
using BraroLio;
using System.Data.Odbc;
using System.Threading;
using System.Data;

namespace WeldeRen
{
	public class ThreadNotasPendentes
	{
		public static void initThread()
		{
             while (Sincronize.inExec())
             {
                 initNotasPendentes();
             }
		}

        public static void initNotasPendentes()
        {
			Configs c = Configs.getConfs();			
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			string idnota = "";
			string nrec;
			Mysql mysql = null;
			try
			{
				try
				{
					mysql = new Mysql(c.servidor_, c.portaBanco_, c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
					string sql = " SELECT IDNOTA, NREC, XMLNOTA FROM NOTAS WHERE CSTAT = 103 OR CSTAT = 105";
					DataView dataView = mysql.RetornaDataSet(sql).Tables[0].DefaultView;
					// Returning here skips the 20 second sleep, although finally still closes the
					// connection.
					if (dataView == null)
						return;
					for (int intPont = 0; (intPont < dataView.Count); intPont++)
					{
						try
						{
						 idnota = dataView[intPont]["IDNOTA"].ToString();
						 nrec = dataView[intPont]["NREC"].ToString();
						 doc.InnerXml = dataView[intPont]["XMLNOTA"].ToString();
						
						 string versao = doc.GetElementsByTagName("infNFe")[0].Attributes.GetNamedItem("versao").Value;
						
						 idnota = idnota.Replace("#NFe", "");
						 // After "#NFe" is removed, the 14 characters starting at index 6 are
						 // taken as the CNPJ; a shorter id throws, and only that row is logged.
						 string cnpj = idnota.Substring(6, 14);
						 Certificado certificado = Configs.getConfigCNPJ(cnpj);
						 // With no certificate for the CNPJ, the row is skipped without a log
						 // entry.
						 if (certificado != null)
						 {
							string nomearqrec = c.dirInput_ + "\\" + idnota + "-rec.xml";
		                    string nomearqpedrec = c.dirInput_ + "\\" + idnota + "-ped-rec.xml";
		                    string nomearqprorec = c.dirInput_ + "\\" + idnota + "-pro-rec.xml";
		                    string nomearqnota = c.dirInput_ + "\\" + idnota + "-nfe.xml";
		                    if (!(File.Exists(nomearqrec) && File.Exists(nomearqpedrec) && File.Exists(nomearqprorec)) || !File.Exists(nomearqnota))
		                    	ThreadImportaRecEnvioLote.criaArquivoPedRec(nrec, nomearqpedrec, certificado, versao);
						 }
						}
						catch (Exception exRow)
						{
							Logs.addLog("ThreadNotasPendentes", "initThread()", exRow.Message, idnota);
						}
					}
					
					dataView.Dispose();
				}
				catch (Exception ex)
				{
					 Logs.addLog("ThreadNotasPendentes", "initThread()", ex.Message, idnota);
				}
				finally
				{
					if (mysql != null)
						mysql.close();
				}
				
				Thread.Sleep(20000);
	        }
	        catch (ThreadInterruptedException)
	        {
	             //Somente termina a thread, nao precisa de nenhum comando especifico ;)
	        }
        }
	}
}
