/*
 * Drives each event job of the service for one pass, building its input here: either a TXT or SPF
 * dropped into the input folder and turned into a request by the conversion job, or a NOTAS row
 * inserted or updated directly. Most tests first authorise a fresh key through ServiceNfeTests.
 * They then run the job under test until a condition on files or rows holds, and assert CSTAT, the
 * stored XML and the TXT written to the output folder. The helpers rebuild parts of the key and
 * the voiding Id, and CceTxt is shared with the mail tests. Some tests remove the rows and files
 * they create in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using WeldeRen;
using Xunit;
using static Tests.Harness;

namespace Tests
{
    /// <summary>
    /// The service's event jobs (cancellation, voiding, CC-e, contingency, EPEC, corrections, pending notes,
    /// status query, activation), each run for one pass on input made here, against the database and the stand-ins.
    /// </summary>
    public class ServiceEventsTests
    {
        /// <summary>
        /// Random source for the voiding ranges and receipt numbers built below, so its values
        /// differ from run to run.
        /// </summary>
        static readonly Random rnd = new Random();

        /// <summary>
        /// tpEmis is passed on to ServiceNfeTests.NovaChave; the tests give "5" for contingency
        /// keys and "4" for EPEC keys, and NfeTxt reads that digit back at index 34.
        /// </summary>
        static string NovaChave(string tpEmis = "1") => ServiceNfeTests.NovaChave(tpEmis);

        /// <summary>
        /// In the 44-digit access key the note number takes nine digits from index 25; parsing
        /// drops the leading zeros, so "000001234" yields "1234", the form the SPF lines and nNF
        /// elements carry.
        /// </summary>
        static string NNF(string chave) => int.Parse(chave.Substring(25, 9)).ToString();

        /// <summary>The NF-e TXT of a key, with the key's emission type (1 normal, 4 EPEC, 5 contingency).</summary>
        static string NfeTxt(string chave) => ServiceNfeTests.NotaTxt(chave).Replace("|3550308|1|1|", "|3550308|1|" + chave[34] + "|");

        static string InFile(string name) => Path.Combine(In, name);
        static string OutFile(string name) => Path.Combine(Out, name);

        /// <summary>
        /// Returns the raw CSTAT of the NOTAS row with that IDNOTA, or null while no such row
        /// exists, so callers can poll before the job has written the note.
        /// </summary>
        static object Cstat(string idNota)
        {
            var r = Query("SELECT CSTAT FROM NOTAS WHERE IDNOTA = ?", idNota);
            return r.Length == 0 ? null : r[0]["CSTAT"];
        }

        /// <summary>
        /// Compares as text, so a missing row (null becomes an empty string) simply gives false,
        /// and the column's numeric type does not matter.
        /// </summary>
        static bool CstatIs(string idNota, int cstat) => Convert.ToString(Cstat(idNota)) == cstat.ToString();

        // Each pass is woken once its last step shows, so that the wake-up cannot cut a step short.

        /// <summary>Converts a dropped TXT: one pass of the conversion job until the file it should make is there.</summary>
        static void Converte(string txtName, string txt, string made)
        {
            // Drop returns the path of the dropped file; the pass ends only once the expected
            // request exists and the TXT is gone, so the request is complete before the next job
            // reads it.
            string txtFile = Drop(txtName, txt);
            Assert.True(RunPass(ThreadConvertTxtXml.initConvertTxtXML, () => File.Exists(InFile(made)) && !File.Exists(txtFile)), "no " + made);
        }

        /// <summary>
        /// True when the new name is present and the old one gone, as when a job renames a request
        /// in place.
        /// </summary>
        static bool Moved(string from, string to) => File.Exists(InFile(to)) && !File.Exists(InFile(from));

        /// <summary>The event's dhEvento is a schema date-time with a signed offset, whatever this host's time zone.</summary>
        static void AssertDhEvento(string xml) =>
            Assert.Matches(@"<dhEvento>\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d[+-]\d\d:00</dhEvento>", xml);

        /// <summary>Issues a note through the NF-e chain and returns its authorisation protocol.</summary>
        static string Autoriza(string chave)
        {
            // ServiceNfeTests.Autoriza runs the NF-e chain, and the row must then show CSTAT 100.
            ServiceNfeTests.Autoriza(chave);
            Assert.True(CstatIs("#NFe" + chave, 100), "not authorised");
            // The protocol is the first nProt element of the stored XMLPROCRET; a row without that
            // column filled makes LoadXml throw.
            var proc = new XmlDocument();
            proc.LoadXml(Query("SELECT XMLPROCRET FROM NOTAS WHERE IDNOTA = ?", "#NFe" + chave)[0]["XMLPROCRET"].ToString());
            return proc.GetElementsByTagName("nProt")[0].InnerText;
        }

        [Fact]
        public void CancelaNotaCancelsAnAuthorisedNoteFromItsSpf()
        {
            // Both names are declared in one statement, so the note is authorised before the SPF
            // is built from its protocol.
            string chave = NovaChave(), nProt = Autoriza(chave);
            // The SPF's eight lines are, in order: key, protocol, CNPJ, model 55, series 1, the
            // note number without zeros, today's date and the reason. The conversion job turns
            // them into chave-ped-canc.xml.
            Converte("ACN_NPG_" + chave + ".SPF", string.Join("\r\n", chave, nProt, Cnpj, "55", "1", NNF(chave),
                DateTime.Now.ToString("yyyy-MM-dd"), "CANCELAMENTO DE TESTE DO SERVICO"), chave + "-ped-canc.xml");

            // The pass is over only when both the request and the job's return file are gone from
            // the input folder, so the row is read after the job has finished with it.
            Assert.True(RunPass(ThreadCancelaNota.initCancelaNota, () => !File.Exists(InFile(chave + "-ped-canc.xml")) && !File.Exists(InFile(chave + "-ret-canc.xml"))));
            // The note row is stored as 101, while the event's own return keeps cStat 135 inside
            // XMLCANCELAMENTO; the output TXT also reports 101.
            Assert.True(CstatIs("#NFe" + chave, 101));
            var row = Query("SELECT XMOTIVO, XMLCANCELAMENTO, XMLCANCELAMENTOSIGNED FROM NOTAS WHERE IDNOTA = ?", "#NFe" + chave)[0];
            Assert.Equal("Cancelamento de NF-e homologado", row["XMOTIVO"]);
            Assert.Contains("<cStat>135</cStat>", row["XMLCANCELAMENTO"].ToString());
            Assert.Contains("Signature", row["XMLCANCELAMENTOSIGNED"].ToString());
            Assert.Contains("101", File.ReadAllText(OutFile("NFe_RET_" + chave + ".txt")));
        }

        /// <summary>A correction letter's TXT as the integration writes it, with the whole xCondUso text.</summary>
        internal static string CceTxt(string chave, string correcao = "CORRIGE O NOME DO PRODUTO NA NOTA") => string.Join("\r\n", "HP02|1.00",
            "HP07|ID110110" + chave + "01|35|1|" + Cnpj + "|" + chave + "|" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "-03:00|110110|1",
            "HP18|Carta de Correcao|" + correcao + "|A Carta de Correcao e disciplinada pelo paragrafo 1o-A do art. 7o do Convenio S/N, de 15 de dezembro de 1970 " +
            "e pode ser utilizada para regularizacao de erro ocorrido na emissao de documento fiscal, desde que o erro nao esteja relacionado com: " +
            "I - as variaveis que determinam o valor do imposto tais como: base de calculo, aliquota, diferenca de preco, quantidade, valor da operacao ou da prestacao; " +
            "II - a correcao de dados cadastrais que implique mudanca do remetente ou do destinatario; III - a data de emissao ou de saida.|", "");

        /// <summary>
        /// One voiding record holding the two-digit year, CNPJ, model 55, series, first and last
        /// numbers and the reason, ending in CRLF; for example ini 123456789, fin 123456791 and
        /// series 1 give "...|55|1|123456789|123456791|INUTILIZACAO ...".
        /// </summary>
        static string CaninuTxt(int ini, int fin, int serie = 1) => "X|1|1|" + DateTime.Now.ToString("yy") + "|" + Cnpj + "|55|" + serie + "|" + ini + "|" + fin + "|INUTILIZACAO DE TESTE DO SERVICO\r\n";

        /// <summary>
        /// Builds the digits the conversion job must name its voiding request after: "35", the
        /// two-digit year, CNPJ, "55", the series padded to three digits, then both numbers padded
        /// to nine. Series 1 becomes "001" and series 650 stays "650".
        /// </summary>
        static string IdInut(int ini, int fin, int serie = 1) => "35" + DateTime.Now.ToString("yy") + Cnpj + "55" + serie.ToString("D3") + ini.ToString("D9") + fin.ToString("D9");

        [Fact]
        public void ConvertTxtXmlOutlivesAMissingInputFolder()
        {
            // Holds any exception the job lets escape; the test passes only if it stays null.
            Exception erro = null;
            // Setting 0 points at a folder named sem-pasta under the run folder while the using
            // block runs. The wait condition turns true only if the job throws, so otherwise the
            // pass runs to its limit of 3 and its result is ignored.
            using (Setting(0, Path.Combine(Run, "sem-pasta")))
                RunPass(() => { try { ThreadConvertTxtXml.initConvertTxtXML(); } catch (Exception e) { erro = e; } }, () => erro != null, 3);
            Assert.Null(erro);
        }

        [Fact]
        public void ConvertTxtXmlTurnsCancellationCceAndVoidingTxtsIntoTheirRequests()
        {
            // chave gets a cancellation SPF and a CC-e, while outra is the note the inserted row
            // below stands for.
            string chave = NovaChave(), outra = NovaChave();
            // The upper bound is exclusive, so n + 2 is at most 999999001 and both ends of the
            // range stay nine digits, as IdInut's D9 padding expects.
            int n = rnd.Next(100000000, 999999000);
            // An authorised note, which a CANINU HP02 record cancels
            Exec("INSERT INTO NOTAS (IDNOTA, XMLNOTA, XMLPROCRET, CSTAT) VALUES (?, ?, ?, 100)", "#NFe" + outra,
                "<NFe><infNFe><ide><mod>55</mod><serie>1</serie><nNF>" + NNF(outra) + "</nNF><dhEmi>2026-01-10T10:00:00-03:00</dhEmi></ide>" +
                "<emit><CNPJ>" + Cnpj + "</CNPJ></emit></infNFe></NFe>", "<protNFe><infProt><nProt>135260000000002</nProt></infProt></protNFe>");
            // Four files are dropped and converted in one pass: a cancellation SPF, a CC-e, a
            // range voiding and a CANINU named by a key. The SPF for chave carries a protocol that
            // the job must copy into the request as given.
            string[] txts = { Drop("ACN_NPG_" + chave + ".SPF", string.Join("\r\n", chave, "135260000000001", Cnpj, "55", "1", NNF(chave),
                DateTime.Now.ToString("yyyy-MM-dd"), "CANCELAMENTO DE TESTE DO SERVICO")), Drop("CCe_" + chave + "01.txt", CceTxt(chave)),
                Drop("CANINU_" + n + ".txt", CaninuTxt(n, n + 2)), Drop("CANINU_" + outra + ".txt", "HP02|" + outra + "|CANCELAMENTO PEDIDO PELO CLIENTE\r\n") };
            // Expected outputs are the three requests plus an SPF for outra, which the conversion
            // job builds in the input folder from the row inserted above.
            string canc = InFile(chave + "-ped-canc.xml"), cce = InFile(chave + "01-cce.xml"), inu = InFile(IdInut(n, n + 2) + "-ped-inu.xml"),
                spf = InFile("ACN_NPG_" + outra + ".SPF");
            try
            {
                // The pass ends only when all four outputs exist and every dropped file is gone.
                Assert.True(RunPass(ThreadConvertTxtXml.initConvertTxtXML, () => new[] { canc, cce, inu, spf }.All(File.Exists) && !txts.Any(File.Exists)));
                // The SPF's first eight lines come from the inserted row: the protocol from
                // XMLPROCRET, the number from nNF and the date part of dhEmi, plus the reason from
                // the HP02 record. Any later lines are not checked.
                Assert.Equal(new[] { outra, "135260000000002", Cnpj, "55", "1", NNF(outra), "2026-01-10", "CANCELAMENTO PEDIDO PELO CLIENTE" },
                    File.ReadAllLines(spf).Take(8));
                var x = new XmlDocument();
                x.Load(canc);
                // The cancellation event Id is "ID110111" plus the key plus sequence "01", and its
                // nProt is the one given in the SPF.
                Assert.Equal("ID110111" + chave + "01", x.GetElementsByTagName("infEvento")[0].Attributes["Id"].Value);
                Assert.Equal("135260000000001", x.GetElementsByTagName("nProt")[0].InnerText);
                AssertDhEvento(x.OuterXml);
                x.Load(cce);
                // The CC-e keeps event type 110110 and the xCorrecao text exactly as the TXT's
                // HP18 record gives it.
                Assert.Equal("110110", x.GetElementsByTagName("tpEvento")[0].InnerText);
                Assert.Equal("CORRIGE O NOME DO PRODUTO NA NOTA", x.GetElementsByTagName("xCorrecao")[0].InnerText);
                x.Load(inu);
                // The voiding request's Id is "ID" plus IdInut's digits, and nNFFin carries the
                // last number of the range, n + 2.
                Assert.Equal("ID" + IdInut(n, n + 2), x.GetElementsByTagName("infInut")[0].Attributes["Id"].Value);
                Assert.Equal((n + 2).ToString(), x.GetElementsByTagName("nNFFin")[0].InnerText);
            }
            finally
            {
                // Outputs and the inserted row are removed even when an assertion failed;
                // File.Delete does nothing for a file that does not exist.
                foreach (string f in new[] { canc, cce, inu, spf }) File.Delete(f);
                Exec("DELETE FROM NOTAS WHERE IDNOTA = ?", "#NFe" + outra);
            }
        }

        [Fact]
        public void InutilizaNotaVoidsARangeFromItsTxt()
        {
            int n = rnd.Next(100000000, 999999000);
            // Series 650 of an NF-e: the service picks the NF-e web service by the request's mod, not by the Id's digits.
            string id = IdInut(n, n + 1, 650);
            // Series 650 is padded to "650" in the Id, and the conversion job must name its
            // request after that Id.
            Converte("CANINU_" + n + ".txt", CaninuTxt(n, n + 1, 650), id + "-ped-inu.xml");

            // Polling stops once the row keyed "#NFe" plus the voiding Id has an XMLINUTILIZACAO,
            // so the voiding is stored in NOTAS under that Id rather than under a note key.
            Assert.True(RunPass(ThreadInutilizaNota.initInutilizaNota,
                () => Query("SELECT IDNOTA FROM NOTAS WHERE IDNOTA = ? AND XMLINUTILIZACAO IS NOT NULL", "#NFe" + id).Length > 0));
            // 102 is stored for the voided range, and the same code appears in the output TXT
            // named after the Id.
            Assert.True(CstatIs("#NFe" + id, 102));
            Assert.Contains("<nProt>", Query("SELECT XMLINUTILIZACAO FROM NOTAS WHERE IDNOTA = ?", "#NFe" + id)[0]["XMLINUTILIZACAO"].ToString());
            Assert.False(File.Exists(InFile(id + "-ped-inu.xml")));
            Assert.Contains("102", File.ReadAllText(OutFile("NFe_RET_" + id + ".txt")));
        }

        [Fact]
        public void EnviaCartaCorrecaoRegistersACceAndWritesItsProcEvento()
        {
            string chave = NovaChave();
            Autoriza(chave);
            // Converte waits for chave01-cce.xml, the request for sequence 01 of this note's
            // letter.
            Converte("CCe_" + chave + "01.txt", CceTxt(chave), chave + "01-cce.xml");

            // The job writes the final event file to the output folder under the event Id,
            // "ID110110" plus key plus sequence.
            string final = OutFile("CCe_FINAL_ID110110" + chave + "01.xml");
            // Waits for that file and for the job's return file chave01-retcce.xml to be gone from
            // the input folder.
            Assert.True(RunPass(ThreadEnviaCartaCorrecao.initEnviaCartaCorrecao, () => File.Exists(final) && !File.Exists(InFile(chave + "01-retcce.xml"))));
            // CARTA_CORRECAO is keyed by the bare key, without the "#NFe" prefix NOTAS uses; its
            // row keeps 128 in CSTAT and the event's 135 in CSTAT_CC.
            var row = Query("SELECT CSTAT, CSTAT_CC, XMLRETORNO FROM CARTA_CORRECAO WHERE IDNOTA = ?", chave)[0];
            Assert.Equal(128, Convert.ToInt32(row["CSTAT"]));
            Assert.Equal(135, Convert.ToInt32(row["CSTAT_CC"]));
            var proc = new XmlDocument();
            proc.LoadXml(File.ReadAllText(final));
            Assert.Equal("procEventoNFe", proc.DocumentElement.LocalName);
            Assert.Equal("135", proc.GetElementsByTagName("cStat")[0].InnerText);
        }

        [Fact]
        public void ContigenciaStoresAContingencyNoteAndHandsItOnAsNfe()
        {
            // Emission type 5 reaches the TXT through NfeTxt, and the conversion job then writes a
            // -cont.xml request instead of -nfe.xml.
            string chave = NovaChave("5");
            Converte("NFE" + chave + ".txt", NfeTxt(chave), chave + "-cont.xml");
            // Setting 42 is "True" only while the pass runs; the pass ends when the job has
            // renamed the request to chave-nfe.xml.
            using (Setting(42, "True"))
                Assert.True(RunPass(ThreadContigencia.initContigencia, () => Moved(chave + "-cont.xml", chave + "-nfe.xml")));
            // The handed-on file is removed from the input folder, while the row stays with CSTAT
            // 888 and its stored XML still carries tpEmis 5.
            File.Delete(InFile(chave + "-nfe.xml"));
            Assert.True(CstatIs("#NFe" + chave, 888));
            Assert.Contains("<tpEmis>5</tpEmis>", Query("SELECT XMLNOTA FROM NOTAS WHERE IDNOTA = ?", "#NFe" + chave)[0]["XMLNOTA"].ToString());
        }

        [Fact]
        public void EnviEpecRegistersTheEpecEventAndHandsTheNoteOnAsNfe()
        {
            // Emission type 4 makes the conversion job write a -envEPEC.xml request.
            string chave = NovaChave("4");
            Converte("NFE" + chave + ".txt", NfeTxt(chave), chave + "-envEPEC.xml");

            // The output TXT is the only thing polled; once it exists, the request must already
            // have become chave-nfe.xml.
            Assert.True(RunPass(ThreadEnviEPEC.initDPEC, () => File.Exists(OutFile("NFe_RET_" + chave + ".txt"))));
            Assert.True(Moved(chave + "-envEPEC.xml", chave + "-nfe.xml"));
            // The row carries 136, a non-empty number in NREGDPEC, the sent event in ENVDPEC and
            // the return with event type 110140 in RETDPEC.
            Assert.True(CstatIs("#NFe" + chave, 136));
            File.Delete(InFile(chave + "-nfe.xml"));
            var row = Query("SELECT NREGDPEC, ENVDPEC, RETDPEC FROM NOTAS WHERE IDNOTA = ?", "#NFe" + chave)[0];
            Assert.NotEqual("", row["NREGDPEC"].ToString());
            Assert.Contains("<tpEvento>110140</tpEvento>", row["RETDPEC"].ToString());
            AssertDhEvento(row["ENVDPEC"].ToString());
            Assert.Contains("136", File.ReadAllText(OutFile("NFe_RET_" + chave + ".txt")));
        }

        [Fact]
        public void CorrigeErrosDropsARejectedNoteAgainAsNfe()
        {
            // A minimal NF-e holding only the infNFe Id, inserted as a rejected note with CSTAT
            // 202 and its reason.
            string chave = NovaChave(), xml = "<NFe xmlns=\"http://www.portalfiscal.inf.br/nfe\"><infNFe Id=\"NFe" + chave + "\" versao=\"4.00\"/></NFe>";
            Exec("INSERT INTO NOTAS (IDNOTA, XMLNOTA, CSTAT, XMOTIVO) VALUES (?, ?, 202, 'Rejeicao: Falha no reconhecimento da autoria')", "#NFe" + chave, xml);
            string nfe = InFile(chave + "-nfe.xml");
            try
            {
                // The job writes XMLNOTA back into the input folder as chave-nfe.xml with its text
                // unchanged, and sets the row to 998.
                Assert.True(RunPass(ThreadCorrigeErros.initThreadCorrigeErros, () => CstatIs("#NFe" + chave, 998)));
                Assert.Equal(xml, File.ReadAllText(nfe));
            }
            finally { File.Delete(nfe); }
        }

        [Fact]
        public void CorrigeContigenciaCancelsANoteMarked8888()
        {
            string chave = NovaChave();
            Autoriza(chave);
            // An authorised note is marked 8888 with the duplicate-in-contingency reason, which is
            // the state this job acts on.
            Exec("UPDATE NOTAS SET CSTAT = 8888, XMOTIVO = 'NOTA EMITIDA EM DUPLICIDADE NA CONTINGENCIA' WHERE IDNOTA = ?", "#NFe" + chave);

            // The job cancels the note: CSTAT becomes 101, XMLCANCELAMENTO holds a return with
            // cStat 135, and the signed request has a dhEvento of the schema form.
            Assert.True(RunPass(ThreadCorrigeContigencia.initCorrigeNotasContigencia, () => CstatIs("#NFe" + chave, 101)));
            var row = Query("SELECT XMLCANCELAMENTO, XMLCANCELAMENTOSIGNED FROM NOTAS WHERE IDNOTA = ?", "#NFe" + chave)[0];
            Assert.Contains("<cStat>135</cStat>", row["XMLCANCELAMENTO"].ToString());
            AssertDhEvento(row["XMLCANCELAMENTOSIGNED"].ToString());
        }

        [Fact]
        public void NotasPendentesAsksAgainForTheReceiptOfAPendingNote()
        {
            // nRec is 15 digits, "351" followed by nine random digits and "000", and both rows
            // below share it.
            string chave = NovaChave(), nRec = "351" + rnd.Next(100000000, 999999999) + "000", vazia = NovaChave();
            // A pending note without its XML comes first; it is skipped and the next one is still asked for.
            Exec("INSERT INTO NOTAS (IDNOTA, XMLNOTA, CSTAT, XMOTIVO, NREC) VALUES (?, '', 105, 'Lote em processamento', ?)", "#NFe" + vazia, nRec);
            Exec("INSERT INTO NOTAS (IDNOTA, XMLNOTA, CSTAT, XMOTIVO, NREC) VALUES (?, ?, 105, 'Lote em processamento', ?)", "#NFe" + chave,
                "<NFe xmlns=\"http://www.portalfiscal.inf.br/nfe\"><infNFe Id=\"NFe" + chave + "\" versao=\"4.00\"/></NFe>", nRec);
            // The job writes a receipt query named after the key, chave-ped-rec.xml, into the
            // input folder.
            string pedRec = InFile(chave + "-ped-rec.xml");
            try
            {
                Assert.True(RunPass(ThreadNotasPendentes.initNotasPendentes, () => File.Exists(pedRec)));
                var x = new XmlDocument();
                x.Load(pedRec);
                // The request is a consReciNFe whose nRec is the one stored on the row.
                Assert.Equal("consReciNFe", x.DocumentElement.LocalName);
                Assert.Equal(nRec, x.GetElementsByTagName("nRec")[0].InnerText);
            }
            finally
            {
                // Both rows are removed with one IN clause, whatever the outcome.
                File.Delete(pedRec);
                Exec("DELETE FROM NOTAS WHERE IDNOTA IN (?, ?)", "#NFe" + chave, "#NFe" + vazia);
            }
        }

        [Fact]
        public void ConsultaNotaFromBancoRefreshesANoteTheMonitorAsksFor()
        {
            string chave = NovaChave();
            Autoriza(chave);
            // XMLPROCRET is cleared and the final file deleted, so both can only come back from
            // this job's query.
            Exec("UPDATE NOTAS SET XMLPROCRET = NULL WHERE IDNOTA = ?", "#NFe" + chave);
            File.Delete(OutFile("NFe_FINAL_" + chave + ".xml"));
            // What the monitor's 'Consulta Nota' does to a checked note
            BraroLio.dbNfe.updateStatusNota("#NFe" + chave, 887, "Consultando status da nota no servidor", BraroLio.Configs.getConfs());

            // Waits until the row is back at 100 and has an XMLPROCRET again.
            Assert.True(RunPass(ThreadConsultaNotaFromBanco.initConsultaNotaFromBanco, () => CstatIs("#NFe" + chave, 100)
                && Query("SELECT IDNOTA FROM NOTAS WHERE IDNOTA = ? AND XMLPROCRET IS NOT NULL", "#NFe" + chave).Length > 0));
            Assert.Contains("<cStat>100</cStat>", Query("SELECT XMLPROCRET FROM NOTAS WHERE IDNOTA = ?", "#NFe" + chave)[0]["XMLPROCRET"].ToString());
            var proc = new XmlDocument();
            // The rebuilt output file is an nfeProc whose chNFe is the note's key.
            proc.Load(OutFile("NFe_FINAL_" + chave + ".xml"));
            Assert.Equal("nfeProc", proc.DocumentElement.LocalName);
            Assert.Equal(chave, proc.GetElementsByTagName("chNFe")[0].InnerText);
        }

        [Fact]
        public void AtivacaoServidorDropsTheActivationTheLicenceServerRefuses()
        {
            // The CNPJ is first enabled locally, and cnpjAtivado must confirm it before the job
            // runs.
            BraroLio.Habilitacao.insertHabilitacaoInBanco(Cnpj);
            Assert.True(BraroLio.Habilitacao.cnpjAtivado(Cnpj));

            // The pass ends once the job has dropped the activation after asking the licence
            // server.
            Assert.True(RunPass(ThreadAtivacaoServidor.initAtivacaoServidor, () => !BraroLio.Habilitacao.cnpjAtivado(Cnpj)));
        }

        [Fact]
        public void HabilitacaoReportsTheCompanyTheLicenceServerRefuses()
        {
            // Exactly one company is listed, the test's Cnpj, and its liberado_ field reads
            // "INATIVO".
            var status = Assert.Single(BraroLio.Habilitacao.getListaHabilitaçãoCNPJs());
            Assert.Equal(Cnpj, status.CNPJ_);
            Assert.Equal("INATIVO", status.liberado_);
        }
    }
}
