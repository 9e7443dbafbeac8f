/*
 * Runs the service's job threads one pass at a time through Harness.RunPass, waiting for a file or
 * database condition, then inspects the input and output folders and the NFS, RESNFE, CNPJNSU and
 * integration tables. NFS-e go from a dropped TXT through conversion to an RPS batch, sending, and
 * status and batch queries; Nfse chains these so later tests start from an issued note. Documents
 * addressed to the company are received by resetting its NSU, letting the request job write a
 * request file, and alternating query and processing passes. Settings are given in using blocks
 * around the passes that need them.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using BraroLio;
using WeldeRen;
using Xunit;
using static Tests.Harness;

namespace Tests
{
    /// <summary>
    /// The service's jobs for NFS-e (Aparecida's ISSNet, Goiânia's GerarNfse), documents addressed to the company and
    /// the integration database, each run for one pass on input made here, against the database and the stand-ins.
    /// </summary>
    public class ServiceDestinadasTests
    {
        /// <summary>
        /// Random nine-digit batch numbers keep reruns from meeting rows of earlier runs.
        /// </summary>
        static readonly Random rnd = new Random();

        static string InFile(string name) => Path.Combine(In, name);

        /// <summary>
        /// Throws when the batch has no row, which fails the test.
        /// </summary>
        static System.Data.DataRow Nfs(string lote) => Query("SELECT * FROM NFS WHERE IDNOTA = ?", "#NFs" + lote)[0];

        /// <summary>An NFS-e TXT of the company (one RPS) as the ERP drops it: batch <paramref name="lote"/>, mail in its Z record.</summary>
        public static string NfsTxt(string lote) => string.Join("\r\n",
            "A|1|" + lote, "B|" + lote + "|1|1", "B1|2024-01-10|1|2|2|1|0||",
            "C|100.00|0.00|0.00|0.00|0.00|0.00|0.00|2|5.00|0.00|0.00|100.00|5.00|95.00|0.00|0.00",
            "C1|0107|620910000|0107|SERVICO DE TESTE|5201405", "D2|" + Cnpj, "D3|12345",
            "E|TOMADOR TESTE LTDA|", "E2|99999999000191", "E3|tomador@example.com", "E4|RUA B|200||CENTRO|5201405|GO|74000000",
            "Z|" + ServiceMailTests.Cliente, "");

        /// <summary>Converts and sends a new NFS-e and queries it until the stand-in issued it; returns its batch number.</summary>
        public static string Nfse(bool consulta = true)
        {
            // Next's upper bound is exclusive, so the batch always has nine digits.
            string lote = rnd.Next(100000000, 999999999).ToString(), id = "#NFs" + lote;
            using (Setting(29, "True"))
            {
                string txt = Drop("PS_NFe" + lote + ".txt", NfsTxt(lote));
                // Conversion is done once the RPS XML is in the input folder and the TXT has been
                // taken away.
                Assert.True(RunPass(ThreadConvertTxtXml.initConvertTxtXML, () => File.Exists(InFile(lote + "-nfsAPG.xml")) && !File.Exists(txt)), "converted");
            }
            // Sending consumes the XML from the input folder.
            Assert.True(RunPass(ThreadEnviNFs.initEnviNFS_APG, () => !File.Exists(InFile(lote + "-nfsAPG.xml"))), "sent");
            if (consulta)
            {
                // The first query waits until the receipt date is stored. The second waits for the
                // final file in the output folder, named after the "#NFs" id.
                Assert.True(RunPass(ThreadConsultaNFS.initConsultaSituacaoLote, () => Query("SELECT IDNOTA FROM NFS WHERE IDNOTA = ? AND DATA_RETRECIBO IS NOT NULL", id).Length > 0));
                Assert.True(RunPass(ThreadConsultaNFS.initConsultaLoteRpsEnvio, () => File.Exists(Path.Combine(Out, "PS_NFs_FINAL_" + id + ".xml"))));
            }
            return lote;
        }

        [Fact]
        public void ConvertTxtXmlTurnsAnNfsTxtIntoItsRpsBatch()
        {
            // Two batches are converted separately, to show that each gets a different batch
            // number.
            string lote = rnd.Next(100000000, 999999999).ToString(), xml = InFile(lote + "-nfsAPG.xml");
            string outro = rnd.Next(100000000, 999999999).ToString(), xmlOutro = InFile(outro + "-nfsAPG.xml");
            using (Setting(29, "True"))
            {
                string txt = Drop("PS_NFe" + lote + ".txt", NfsTxt(lote));
                Assert.True(RunPass(ThreadConvertTxtXml.initConvertTxtXML, () => File.Exists(xml) && !File.Exists(txt)));
                txt = Drop("PS_NFe" + outro + ".txt", NfsTxt(outro));
                Assert.True(RunPass(ThreadConvertTxtXml.initConvertTxtXML, () => File.Exists(xmlOutro) && !File.Exists(txt)));
            }
            try
            {
                var x = new XmlDocument();
                x.Load(xml);
                var y = new XmlDocument();
                y.Load(xmlOutro);
                const string tc = "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd";
                string numeroLote = x.GetElementsByTagName("NumeroLote", tc)[0].InnerText;
                // The batch number inside the XML is 1 to 15 digits and is not the TXT's lote.
                Assert.Matches("^[0-9]{1,15}$", numeroLote);
                Assert.NotEqual(numeroLote, y.GetElementsByTagName("NumeroLote", tc)[0].InnerText);
                Assert.Equal("EnviarLoteRpsEnvio", x.DocumentElement.LocalName);
                // The RPS number keeps the TXT's lote.
                Assert.Equal(lote, x.GetElementsByTagName("Numero", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd")[0].InnerText);
                Assert.Equal("SERVICO DE TESTE", x.GetElementsByTagName("Discriminacao", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd")[0].InnerText);
                // The Z record's address is queued for the NFS-e.
                Assert.Equal(ServiceMailTests.Cliente, Query("SELECT EMAIL FROM NFS_EMAIL WHERE IDNOTA = ?", "#NFs" + lote)[0][0].ToString());
            }
            finally { File.Delete(xml); File.Delete(xmlOutro); }
        }

        [Fact]
        public void EnviNfsSignsAndSendsTheRpsBatch()
        {
            // Sent but not queried, so the row shows the state right after sending.
            string lote = Nfse(false);
            var row = Nfs(lote);
            Assert.Equal("4", row["CSTAT"].ToString());
            Assert.NotEqual("", row["PROTOCOLO"].ToString());
            Assert.Contains("<Signature", row["XMLASSINADO"].ToString());
            Assert.Contains("<Protocolo>", row["XMLRETORNO"].ToString());
        }

        [Fact]
        public void EnviNfsSendsAGoianiaRpsThroughGerarNfse()
        {
            string lote = rnd.Next(100000000, 999999999).ToString(), xml = InFile(lote + "-nfsGYN.xml");
            // Goiânia's layout: C1 has fewer fields and E4 swaps state and city, with no E3 mail
            // record.
            using (Setting(29, "True"))
            using (ServiceMailTests.Empresa(12, "GYN"))
            {
                string txt = Drop("PS_NFe" + lote + ".txt", string.Join("\r\n", "A|1|" + lote, "B|" + lote + "|1|1", "B1|2024-01-10|1|2|2|1|0||",
                    "C|100.00|0.00|0.00|0.00|0.00|0.00|0.00|2|5.00|0.00|0.00|100.00|5.00|95.00|0.00|0.00", "C1|0107|SERVICO DE TESTE|5208707",
                    "D2|" + Cnpj, "D3|12345", "E|TOMADOR TESTE LTDA|", "E2|99999999000191", "E4|RUA B|200||CENTRO|GO|5208707|74000000", ""));
                Assert.True(RunPass(ThreadConvertTxtXml.initConvertTxtXML, () => File.Exists(xml) && !File.Exists(txt)), "converted");
                Assert.True(RunPass(ThreadEnviNFs.initEnviNFS_GYN, () => !File.Exists(xml)), "sent");
            }
            var row = Nfs(lote);
            // Sent through GerarNfse, the row gets status L000 and a receipt number.
            Assert.Equal("L000", row["CSTAT"].ToString());
            Assert.NotEqual("", row["NREC"].ToString());
            Assert.Contains("<Signature", row["XMLASSINADO"].ToString());
            // The PROTOCOLO column holds the return's verification code.
            Assert.Contains(row["PROTOCOLO"] + "</CodigoVerificacao>", row["XMLRETORNO"].ToString());
        }

        [Fact]
        public void ConsultaNfsStoresTheIssuedNfse()
        {
            // Nfse with its queries, so the note is already issued.
            string lote = Nfse();
            var row = Nfs(lote);
            Assert.Equal("100", row["CSTAT"].ToString());
            Assert.Contains("CompNfse", row["XMLIMPRESSAO"].ToString());
            Assert.Contains("<tc:CodigoVerificacao>", File.ReadAllText(Path.Combine(Out, "PS_NFs_FINAL_#NFs" + lote + ".xml")));
        }

        [Fact]
        public void CancelaNfsCancelsAnIssuedNfseFromItsSpf()
        {
            string lote = Nfse();
            var imp = new XmlDocument();
            imp.LoadXml(Nfs(lote)["XMLIMPRESSAO"].ToString());
            // The NFS-e number to cancel comes from the issued XML.
            string numero = imp.GetElementsByTagName("Numero", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd")[0].InnerText;
            using (Setting(29, "True"))
            {
                // The SPF lists, one per line, the batch, the NFS-e number, the CNPJ, "12345", the
                // city code and "2".
                string spf = Drop("PS_NPG_" + lote + ".SPF", string.Join("\r\n", lote, numero, Cnpj, "12345", "5201405", "2", ""));
                Assert.True(RunPass(ThreadConvertTxtXml.initConvertTxtXML, () => File.Exists(InFile(lote + "-can-nfs.xml")) && !File.Exists(spf)));
            }

            Assert.True(RunPass(ThreadCancelaNFS.initCancelaNFS, () => !File.Exists(InFile(lote + "-can-nfs.xml"))));
            var row = Nfs(lote);
            Assert.Equal("101", row["CSTAT"].ToString());
            Assert.StartsWith("Cancelamento Homologado", row["XMOTIVO"].ToString());
            // The cancellation return is kept beside the request as "-can-nfs_rec.xml".
            Assert.Contains("<Sucesso>true</Sucesso>", File.ReadAllText(InFile(lote + "-can-nfs_rec.xml")));
        }

        /// <summary>
        /// Request and answer files are named after the company's CNPJ.
        /// </summary>
        static readonly string Pedido = InFile(Cnpj + "-consNFDest.xml"), Resposta = InFile(Cnpj + "-resNFDest.xml");

        static System.Data.DataRow ResNfe(string chave) => Query("SELECT * FROM RESNFE WHERE CHNFE = ?", chave)[0];

        /// <summary>Asks the company's documents from NSU 0, as after its first start, and queries and processes their batches until done() holds.</summary>
        static void Recebe(Func<bool> done)
        {
            // Without a CNPJNSU row, the request starts from NSU zero, as the next test checks.
            Exec("DELETE FROM CNPJNSU WHERE CNPJ = ?", Cnpj);
            File.Delete(Pedido);
            Assert.True(RunPass(ThreadRenneVoAux.initRenneVoAux, () => File.Exists(Pedido)), "request");
            // At most 20 query-and-process rounds. The loop also stops once no request file is
            // left to answer.
            for (int i = 0; i < 20 && !done() && File.Exists(Pedido); i++)
            {
                Assert.True(RunPass(ThreadConsultaNFDestinada.initNFDestinada, () => File.Exists(Resposta) && !File.Exists(Pedido)), "answer");
                Assert.True(RunPass(ThreadProcessaNFDestinada.initNFDestinada, () => !File.Exists(Resposta)), "processed");
            }
            Assert.True(done());
        }

        /// <summary>Issues a note to the company itself and receives it back until its summary is stored.</summary>
        static string Destinada()
        {
            // The note is issued with the company as recipient, so it comes back as a received
            // document.
            string chave = ServiceMailTests.Autoriza(Cnpj);
            Recebe(() => Query("SELECT CHNFE FROM RESNFE WHERE CHNFE = ?", chave).Length > 0);
            return chave;
        }

        /// <summary>Asks the acknowledgement of a summary, as the monitor's window does, and sends it.</summary>
        static void Manifesta(string chave)
        {
            // 4 is the value the monitor's combo index 3 writes. The pass is done when the row
            // returns to -1.
            Exec("UPDATE RESNFE SET CSITCONFEMCURSO = 4 WHERE CHNFE = ?", chave);
            Assert.True(RunPass(ThreadManifestaDestinatario.initManifesta, () => ResNfe(chave)["CSITCONFEMCURSO"].ToString() == "-1"));
        }

        [Fact]
        public void RenneVoAuxAsksTheDocumentsOfACompanyWithoutSequence()
        {
            Exec("DELETE FROM CNPJNSU WHERE CNPJ = ?", Cnpj);
            File.Delete(Pedido);
            Assert.True(RunPass(ThreadRenneVoAux.initRenneVoAux, () => File.Exists(Pedido)));
            var x = new XmlDocument();
            x.Load(Pedido);
            File.Delete(Pedido);
            Assert.Equal("distDFeInt", x.DocumentElement.LocalName);
            Assert.Equal(Cnpj, x.GetElementsByTagName("CNPJ")[0].InnerText);
            // NSU zero, padded to 15 digits.
            Assert.Equal("000000000000000", x.GetElementsByTagName("ultNSU")[0].InnerText);
        }

        [Fact]
        public void RenneVoAuxAsksAgainFromTheLastNsuOnlyAfterAnHour()
        {
            Exec("DELETE FROM CNPJNSU WHERE CNPJ = ?", Cnpj);
            // A last answer ten minutes old, with status 138.
            Exec("INSERT INTO CNPJNSU (CNPJ, CSTAT, DHRESP, ULTNSU) VALUES (?, 138, ?, '000000000000007')", Cnpj, DateTime.Now.AddMinutes(-10).ToString("yyyy-MM-ddTHH:mm:sszzz"));
            File.Delete(Pedido);
            // Within five passes no request may appear; if one does, its content is shown in the
            // failure message.
            Assert.False(RunPass(ThreadRenneVoAux.initRenneVoAux, () => File.Exists(Pedido), 5), File.Exists(Pedido) ? File.ReadAllText(Pedido) : "");

            // Moving the answer two hours back allows a new request from NSU 7.
            Exec("UPDATE CNPJNSU SET DHRESP = ? WHERE CNPJ = ?", DateTime.Now.AddHours(-2).ToString("yyyy-MM-ddTHH:mm:sszzz"), Cnpj);
            Assert.True(RunPass(ThreadRenneVoAux.initRenneVoAux, () => File.Exists(Pedido)));
            var x = new XmlDocument();
            x.Load(Pedido);
            File.Delete(Pedido);
            Assert.Equal("000000000000007", x.GetElementsByTagName("ultNSU")[0].InnerText);
        }

        [Fact]
        public void ConsultaNFDestinadaFetchesTheCompanysDocuments()
        {
            ServiceMailTests.Autoriza(Cnpj);
            File.Delete(Resposta);
            // The request file is written directly from NSU "0", without the request job.
            NfeDestinada.geraArquivosdePedidodeNfeDestinada(Configs.getConfs(), Configs.getConfigCNPJ(Cnpj), Cnpj, "0");
            Assert.True(RunPass(ThreadConsultaNFDestinada.initNFDestinada, () => File.Exists(Resposta) && !File.Exists(Pedido)));
            var x = new XmlDocument();
            x.Load(Resposta);
            File.Delete(Resposta);
            Assert.Equal("retDistDFeInt", x.DocumentElement.LocalName);
            Assert.Equal("138", x.GetElementsByTagName("cStat")[0].InnerText);
            // The first document in the answer is a summary.
            Assert.Equal("resNFe_v1.01.xsd", x.GetElementsByTagName("docZip")[0].Attributes["schema"].Value);
        }

        [Fact]
        public void ProcessaNFDestinadaStoresTheSummaryOfANoteToTheCompany()
        {
            // The summary row appears after receiving.
            string chave = Destinada();
            var row = ResNfe(chave);
            Assert.Equal(Cnpj, row["CNPJ"].ToString());
            Assert.Equal("EMPRESA TESTE LTDA", row["XNOME"].ToString());
            Assert.Equal(10.0, Convert.ToDouble(row["VNF"]));
            Assert.Equal("1", row["CSITNFE"].ToString());
            Assert.Equal("0", row["CSITCONF"].ToString());
            // The company's CNPJNSU row keeps the answer's status.
            Assert.Equal("138", Query("SELECT CSTAT FROM CNPJNSU WHERE CNPJ = ?", Cnpj)[0][0].ToString());
        }

        [Fact]
        public void ManifestaDestinatarioRegistersTheAcknowledgement()
        {
            // An older pending row of a CNPJ without configuration fails alone.
            string semConfig = new string('0', 44);
            Exec("DELETE FROM RESNFE WHERE CHNFE = ?", semConfig);
            // A summary of an all-zero CNPJ, pending acknowledgement with 4.
            Exec("INSERT INTO RESNFE (CNPJ, CHNFE, CSITCONF, CSITCONFEMCURSO) VALUES ('00000000000000', ?, 0, 4)", semConfig);
            try
            {
                string chave = Destinada();
                Manifesta(chave);
                var row = ResNfe(chave);
                Assert.Equal("4", row["CSITCONF"].ToString());
                Assert.Equal("135", row["CSTATCIENCIA"].ToString());
                Assert.Contains("<tpEvento>210210</tpEvento>", row["XMLCIENCIA"].ToString());
            }
            finally { Exec("DELETE FROM RESNFE WHERE CHNFE = ?", semConfig); }
        }

        [Fact]
        public void ProcessaNFDestinadaSavesTheProcNFeOfAnAcknowledgedNote()
        {
            // Recebe resets the NSU, so the acknowledged note is fetched again in full and saved
            // in the company's entrada folder.
            string chave = Destinada(), salvo = Path.Combine(Run, "entrada", Cnpj, chave + "-procNFe.xml");
            Manifesta(chave);
            // Settings 56 and 57 are given only while receiving.
            using (Setting(56, "True"))
            using (Setting(57, "1"))
                Recebe(() => File.Exists(salvo));
            var x = new XmlDocument();
            x.Load(salvo);
            Assert.Equal("nfeProc", x.DocumentElement.LocalName);
            Assert.Equal(chave, x.GetElementsByTagName("chNFe")[0].InnerText);
            var row = ResNfe(chave);
            Assert.Equal("True", row["XMLSALVO"].ToString());
            Assert.NotEqual(DBNull.Value, row["DATADOWNLOAD"]);
            // The acknowledgement is also recorded with event type 210210.
            Assert.Equal("210210", Query("SELECT TPEVENTO FROM RESMANIFESTO WHERE CHNFE = ?", chave)[0][0].ToString());
        }

        [Fact]
        public void ConvertNfeToTxtKeepsTheItemsAdditionalInformation()
        {
            string chave = ServiceNfeTests.NovaChave(), txt = Path.Combine(Path.GetTempPath(), "NFE" + chave + ".txt");
            // The item's H record gets additional information, which the round trip must keep.
            File.WriteAllText(txt, ServiceNfeTests.NotaTxt(chave).Replace("\r\nH|1|\r\n", "\r\nH|1|LOTE 7 VALIDADE 2025|\r\n"));
            string xml = Path.Combine(In, new ConvertLayoutTxtToXml().convertTxtNfeToXml(txt));
            // Converting back writes over the same TXT path.
            new ConvertLayoutTxtToXml().convertNfeToTxt(xml, txt);
            File.Delete(xml);
            Assert.Contains("H|1|LOTE 7 VALIDADE 2025|", File.ReadAllLines(txt));
        }

        /// <summary>A table of the integration database.</summary>
        static string Integracao(string tabela) => Configs.getConfs().bancoIntegracao_ + "." + tabela;

        [Fact]
        public void IntegracaoBancoTurnsTheIntegrationRowsIntoInputFiles()
        {
            string chave = ServiceMailTests.NovaChave();
            // Capped at 999999000 so that n + 1 still has nine digits.
            int n = rnd.Next(100000000, 999999000);
            string nfe = InFile(chave + "-nfe.xml"), cce = InFile("CCe_" + chave + "01.txt");
            // The inutilisation id for n = 123456789 ends in "55001123456789123456790": model,
            // series 001, then first and last number, nine digits each.
            string idInut = "35" + DateTime.Now.ToString("yy") + Cnpj + "55001" + n.ToString("D9") + (n + 1).ToString("D9"), inu = InFile(idInut + "-ped-inu.xml");
            Exec("INSERT INTO " + Integracao("fs_nfxml") + " (chv_nfe, xml_nfe, flg_processado) VALUES (?, ?, 0)", chave,
                "<NFe xmlns=\"http://www.portalfiscal.inf.br/nfe\"><infNFe Id=\"NFe" + chave + "\" versao=\"4.00\"><ide><tpAmb>1</tpAmb><tpEmis>1</tpEmis></ide>" +
                "<emit><CNPJ>" + Cnpj + "</CNPJ></emit><dest><CNPJ>99999999000191</CNPJ><email>a@example.com;b@example.com</email></dest>" +
                "<infAdic><obsCont xCampo=\"EMAIL_TRANS\"><xTexto>t@example.com</xTexto></obsCont></infAdic></infNFe></NFe>");
            Exec("INSERT INTO " + Integracao("fs_nfcce") + " (chv_nfe, num_cnpj, des_xtexto, id_evento, flg_processado) VALUES (?, ?, 'CORRIGE O PRODUTO', 1, 0)", chave, Cnpj);
            Exec("INSERT INTO " + Integracao("fs_nfinu") + " (seq_inu, cod_uf, des_ano, num_cnpj, des_modelo, ser_nota, num_notaini, num_notafim, des_xtexto, flg_processado)" +
                " VALUES (?, '35', ?, ?, '55', 1, ?, ?, 'INUTILIZACAO DE TESTE DO SERVICO', 0)", n, DateTime.Now.Year.ToString(), Cnpj, n, n + 1);
            try
            {
                using (Setting(47, "True"))
                    Assert.True(RunPass(ThreadIntegracaoBanco.initThread, () => new[] { nfe, cce, inu }.All(File.Exists)
                        && Query("SELECT * FROM " + Integracao("fs_nfinu") + " WHERE seq_inu = ? AND flg_processado = 1", n).Length > 0));

                var x = new XmlDocument();
                x.Load(nfe);
                // An environment of 1 in the source row is written as 2.
                Assert.Equal("2", x.GetElementsByTagName("tpAmb")[0].InnerText);
                Assert.Empty(x.GetElementsByTagName("obsCont").Cast<XmlNode>());
                // The recipient's addresses are joined with the EMAIL_TRANS observation's text by
                // ';', and the observation is removed from the XML.
                Assert.Equal("a@example.com;b@example.com;t@example.com", Query("SELECT EMAIL FROM EMAIL_NOTAS WHERE IDNOTA = ?", "#NFe" + chave)[0][0].ToString());
                Assert.Equal("1", Query("SELECT flg_processado FROM " + Integracao("fs_nfxml") + " WHERE chv_nfe = ?", chave)[0][0].ToString());

                string[] hp07 = File.ReadAllLines(cce).Single(l => l.StartsWith("HP07|")).Split('|');
                // Field 1 of the HP07 record is "ID110110", then the key, then sequence "01";
                // field 6 must be a date-time with an offset.
                Assert.Equal("ID110110" + chave + "01", hp07[1]);
                Assert.True(DateTimeOffset.TryParseExact(hp07[6], "yyyy-MM-ddTHH:mm:sszzz", null, System.Globalization.DateTimeStyles.None, out _), hp07[6]);
                Assert.Contains("CORRIGE O PRODUTO", File.ReadAllText(cce));

                x.Load(inu);
                Assert.Equal("ID" + idInut, x.GetElementsByTagName("infInut")[0].Attributes["Id"].Value);
                // The inutilisation also gets a NOTAS row under "#NFe" and its id.
                Assert.Single(Query("SELECT IDNOTA FROM NOTAS WHERE IDNOTA = ?", "#NFe" + idInut));
            }
            finally { foreach (string f in new[] { nfe, cce, inu }) File.Delete(f); }
        }

        [Fact]
        public void IntegracaoBancoBackupStorageSendsTheAuthorisedNoteToTheStorage()
        {
            string chave = ServiceMailTests.Autoriza();
            // The notes of earlier runs count as kept already, so that this pass sends only this one.
            Exec("UPDATE NOTAS SET STORAGE = 1 WHERE STORAGE = -1 AND IDNOTA <> ?", "#NFe" + chave);
            using (Setting(47, "True"))
            using (Setting(53, "127.0.0.1"))
                Assert.True(RunPass(ThreadIntegracaoBancoBackupStorage.initBackupStorage,
                    () => Query("SELECT IDNOTA FROM NOTAS WHERE IDNOTA = ? AND STORAGE = 1", "#NFe" + chave).Length > 0));
            // The stored copy is written under storage, in the CNPJ's folder, named by the key.
            string kept = File.ReadAllText(Path.Combine(Run, "storage", Cnpj, chave + ".xml"));
            Assert.Contains("<nfeProc", kept);
            Assert.Contains("<chNFe>" + chave + "</chNFe>", kept);
        }
    }
}
