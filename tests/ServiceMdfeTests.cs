/*
 * Drives the service's MDF-e threads against rows in the mdfe table. NovoMdfe numbers and saves a
 * manifest waiting to be sent, and Autorizado runs the send pass and then the receipt pass, so
 * later tests start from an authorised manifest. Each test queues one piece of work through a
 * dbMDFE call, runs the matching thread's entry point through Harness.RunPass, and waits for a
 * status read back by key. Cancellation, situation query, closure and driver inclusion all start
 * from Autorizado, and the driver event keeps its status in mdfe_inclusao_condutor rather than
 * mdfe.
 */
using System;
using System.Linq;
using BraroLio;
using WeldeRen.MDF;
using Xunit;

namespace Tests
{
    /// <summary>The service's six MDF-e jobs, fed by mdfe rows as the MDF-e window writes them.</summary>
    public class ServiceMdfeTests
    {
        /// <summary>A manifest queued for sending, as the editor saves it; returns its key.</summary>
        public static string NovoMdfe()
        {
            // The manifest number comes from the database sequence for the test CNPJ and appears
            // twice in the key: zero-padded to nine digits as the number and to eight digits as
            // the code, so 42 gives 000000042 and 00000042.
            int numero = dbMDFE.getNumeroSequencialMDFe(Harness.Cnpj);
            string chave = "35" + DateTime.Now.ToString("yyMM") + Harness.Cnpj + "58001" + numero.ToString("D9") + "1" + numero.ToString("D8");
            // The key body is 35, the current yyMM, the CNPJ, 58001, the two padded numbers and
            // emission type 1; ServiceNfeTests.DigitoVerificador then appends the modulo-11 digit.
            chave += ServiceNfeTests.DigitoVerificador(chave);
            string xml = "<infMDFe versao=\"3.00\" Id=\"MDFe" + chave + "\"><ide><cUF>35</cUF>" +
                "<tpAmb>2</tpAmb><tpEmit>2</tpEmit><mod>58</mod><serie>1</serie><nMDF>" + numero + "</nMDF></ide>" +
                "<emit><CNPJ>" + Harness.Cnpj + "</CNPJ><IE>123456789012</IE><xNome>EMPRESA TESTE LTDA</xNome>" +
                "<enderEmit><xLgr>RUA A</xLgr><nro>100</nro><xBairro>CENTRO</xBairro><cMun>3550308</cMun><xMun>SAO PAULO</xMun><UF>SP</UF></enderEmit></emit>" +
                "<infModal versaoModal=\"3.00\"><rodo><veicTracao><placa>ABC1234</placa></veicTracao></rodo></infModal></infMDFe>";
            Assert.True(dbMDFE.gravaMDF(Harness.Cnpj, numero, "MDFe" + chave, xml,
                StatusInternosMDF.STATUS_AGUARDANDO_ENVIO.getcStat(), StatusInternosMDF.STATUS_AGUARDANDO_ENVIO.getxMotivo()));
            return chave;
        }

        static string CStat(string chave)
        {
            // Reads the first matching row, so it throws if no row has the bare key; every wait
            // condition below polls the status through it.
            return Harness.Query("SELECT cstat FROM mdfe WHERE id = ?", chave)[0]["cstat"].ToString();
        }

        /// <summary>Sends a new manifest and asks its receipt, as the service's two threads do.</summary>
        public static string Autorizado()
        {
            string chave = NovoMdfe();
            // The receipt pass starts only after the send pass has stored 103, and the send test
            // shows that the stored reply by then carries an <nRec>.
            Assert.True(Harness.RunPass(ThreadEnviaMDF.initEnviMDF, () => CStat(chave) == "103"));
            Assert.True(Harness.RunPass(ThreadRetornoRecepcaoMDF.initRetornoRecepcaoMDF, () => CStat(chave) == "100"));
            return chave;
        }

        [Fact]
        public void EnviaMdfeSignsAndSendsTheQueuedManifest()
        {
            string chave = NovoMdfe();
            Assert.True(Harness.RunPass(ThreadEnviaMDF.initEnviMDF, () => CStat(chave) == "103"));
            var row = Harness.Query("SELECT xmlassinado, retenvimdfe FROM mdfe WHERE id = ?", chave)[0];
            Assert.Contains("<Signature", row["xmlassinado"].ToString());
            Assert.Contains("<nRec>", row["retenvimdfe"].ToString());
        }

        [Fact]
        public void RetornoRecepcaoStoresTheAuthorisationProtocol()
        {
            string chave = Autorizado();
            var row = Harness.Query("SELECT consrecimdfe, retconsrecimdfe FROM mdfe WHERE id = ?", chave)[0];
            Assert.Contains("<consReciMDFe", row["consrecimdfe"].ToString());
            Assert.Contains("<protMDFe", row["retconsrecimdfe"].ToString());
            Assert.Contains("<nProt>", row["retconsrecimdfe"].ToString());
            // Exactly one of the XML strings returned for the key must be the full mdfeProc
            // document.
            Assert.Single(dbMDFE.getProcMDF(chave).getXML().Where(x => x.Contains("<mdfeProc")));
        }

        [Fact]
        public void CancelamentoSendsTheCancellationEvent()
        {
            string chave = Autorizado();
            // A null return counts as success for this queuing call; the ampersand in the reason
            // checks that the stored event XML escapes it to &amp;.
            Assert.Null(dbMDFE.setMDfToCancelamento(chave, "CANCELAMENTO DE TESTE: CARGA & DESCARGA"));
            Assert.True(Harness.RunPass(ThreadCancelamentoMDF.initCancelamentoMDF, () => CStat(chave) == "101"));
            string evento = Harness.Query("SELECT evcancmdfe FROM mdfe WHERE id = ?", chave)[0]["evcancmdfe"].ToString();
            Assert.Contains("110111", evento);
            Assert.Contains("CARGA &amp; DESCARGA", evento);
        }

        [Fact]
        public void ConsultaStoresTheManifestsSituation()
        {
            string chave = Autorizado();
            Assert.True(dbMDFE.setMDfToConsulta(chave));
            Assert.True(Harness.RunPass(ThreadConsultaProtocoloMDF.initConsultaProtocoloMDF, () => CStat(chave) == "100"));
            Assert.Contains(chave, Harness.Query("SELECT retconssitmdfe FROM mdfe WHERE id = ?", chave)[0]["retconssitmdfe"].ToString());
        }

        [Fact]
        public void EncerramentoClosesTheManifest()
        {
            string chave = Autorizado();
            // The closure event carries today's date as yyyy-MM-dd, so it is built at run time.
            string evento = "<evEncMDFe><descEvento>Encerramento</descEvento><nProt>1</nProt><dtEnc>" + DateTime.Today.ToString("yyyy-MM-dd") +
                "</dtEnc><cUF>35</cUF><cMun>3550308</cMun></evEncMDFe>";
            Assert.Null(dbMDFE.setMDfToEncerramento(chave, evento));
            Assert.True(Harness.RunPass(ThreadEncerramentoMDF.initEncerramentoMDF, () => CStat(chave) == "132"));
        }

        [Fact]
        public void InclusaoCondutorRegistersTheDriver()
        {
            string chave = Autorizado();
            string evento = "<evIncCondutorMDFe><descEvento>Inclusao Condutor</descEvento><condutor><xNome>JOAO DA SILVA</xNome><CPF>12345678909</CPF></condutor></evIncCondutorMDFe>";
            Assert.Null(dbMDFE.gravaInclusaoCondutorMDF(chave, evento, "12345678909", "JOAO DA SILVA"));
            // Driver inclusion keeps its own status per key in mdfe_inclusao_condutor, so the wait
            // reads that table instead of using CStat.
            Func<string> status = () => Harness.Query("SELECT cstat FROM mdfe_inclusao_condutor WHERE id = ?", chave)[0]["cstat"].ToString();
            Assert.True(Harness.RunPass(ThreadIncluiCondutor.initIncluiCondutor, () => status() == "135"));
        }
    }
}
