/*
 * Runs one NF-e through the service's passes, from a TXT dropped in the input folder to the
 * stored, authorised note. NovaChave builds a random key and NotaTxt builds a TXT whose fields are
 * cut from that key. Autoriza deletes any earlier row, drops the file and runs each thread in
 * order, waiting for the file each pass leaves behind. The test then checks the NOTAS row and the
 * final nfeProc file in the output folder.
 */
using System;
using System.IO;
using BraroLio;
using WeldeRen;
using Xunit;

namespace Tests
{
    /// <summary>The NF-e chain of the service: TXT, signed note, batch, receipt, authorisation.</summary>
    public class ServiceNfeTests
    {
        /// <summary>
        /// Shared by NovaChave for the random number and code parts of each key.
        /// </summary>
        static readonly Random rnd = new Random();

        /// <summary>The check digit of a 43-digit key (modulo 11, weights 2 to 9 from the right).</summary>
        public static int DigitoVerificador(string k)
        {
            int soma = 0, peso = 2;
            // Digits are read right to left with weights 2, 3, …, 9 and then 2 again. For example,
            // "123" gives 3×2 + 2×3 + 1×4 = 16; 16 % 11 = 5, so the digit is 11 − 5 = 6. A
            // remainder of 0 or 1 gives 0.
            for (int i = k.Length - 1; i >= 0; i--, peso = peso == 9 ? 2 : peso + 1) soma += (k[i] - '0') * peso;
            return soma % 11 < 2 ? 0 : 11 - soma % 11;
        }

        /// <summary>A new key of the test CNPJ for NotaTxt (SP, issued 2024-01, model 55, series 1), with the emission type given.</summary>
        public static string NovaChave(string tpEmis = "1")
        {
            // Both random parts keep fixed widths: nine digits through D9, and eight because the
            // range runs from 10000000 to 99999998. With a 14-digit CNPJ the body therefore stays
            // 43 digits.
            string k = "352401" + Harness.Cnpj + "55001" + rnd.Next(1, 999999999).ToString("D9") + tpEmis + rnd.Next(10000000, 99999999);
            return k + DigitoVerificador(k);
        }

        public static string NotaTxt(string chave)
        {
            // The offsets follow NovaChave's layout with a 14-digit CNPJ: 25 starts the nine-digit
            // number (parsed to drop its leading zeros), 35 the eight-digit code and 43 the check
            // digit. The fixed B date in 2024-01 matches the key's 2401.
            return "NOTAFISCAL|1\r\nA|4.00|NFe" + chave + "\r\n" +
                "B|35|" + chave.Substring(35, 8) + "|VENDA|55|1|" + int.Parse(chave.Substring(25, 9)) + "|2024-01-10T10:00:00-03:00||1|1|3550308|1|1|" + chave.Substring(43) + "||1|1|1|0|0|APP1.0||\r\n" +
                "C|EMPRESA TESTE LTDA||123456789012||||3\r\nC02|11222333000181\r\n" +
                "C05|RUA A|100||CENTRO|3550308|SAO PAULO|SP|01001000|1058|BRASIL|\r\n" +
                "E|NF-E EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL|9||||\r\nE02|99999999000191\r\n" +
                "E05|RUA B|200||CENTRO|3550308|SAO PAULO|SP|01001000|1058|BRASIL|\r\nH|1|\r\n" +
                "I|001|SEM GTIN|PRODUTO TESTE|61091000||||5102|UN|1.0000|10.00|10.00|SEM GTIN|UN|1.0000|10.00|||||1|||\r\n" +
                "M|\r\nN|\r\nN02|0|00|3|10.00|18.00|1.80||\r\nQ|\r\nQ04|07\r\nS|\r\nS04|07\r\nW|\r\n" +
                "W02|10.00|1.80|0.00||||0.00|0.00|0.00|0.00|0.00|10.00|0.00|0.00|0.00|0.00|0.00|0.00|0.00|0.00|0.00|10.00|\r\n" +
                "X|9\r\nYA|01|10.00||\r\nZ||TESTE\r\n";
        }

        /// <summary>Runs the chain's passes in the service's order until the note is authorised.</summary>
        public static void Autoriza(string chave, string txt = null)
        {
            // Clearing the NOTAS row first lets a key that was already used run through the chain
            // again.
            Harness.Exec("DELETE FROM NOTAS WHERE IDNOTA = ?", "#NFe" + chave);
            Harness.Drop("NFE" + chave + ".txt", txt ?? NotaTxt(chave));
            string f = Path.Combine(Harness.In, chave);
            // Each pass runs until the file it produces appears beside the key in the input
            // folder, and each message names the stage that did not finish.
            Assert.True(Harness.RunPass(ThreadConvertTxtXml.initConvertTxtXML, () => File.Exists(f + "-nfe.xml")), "converted");
            Assert.True(Harness.RunPass(ThreadEnviNFe.initEnviNFe, () => File.Exists(f + "-rec.xml")), "sent");
            Assert.True(Harness.RunPass(ThreadImportaRecEnvioLote.initImportaRecEnvioLote, () => File.Exists(f + "-ped-rec.xml")), "receipt request");
            Assert.True(Harness.RunPass(ThreadRetRecepcao.initRetRecepcao, () => File.Exists(f + "-pro-rec.xml")), "receipt answered");
            // Once the receipt is answered, the request file must already be gone before the
            // processed pass runs.
            Assert.False(File.Exists(f + "-ped-rec.xml"));
            // The last pass consumes -pro-rec.xml, so its removal marks the end of the chain.
            Assert.True(Harness.RunPass(ThreadLoteProcessado.initLoteProcessado, () => !File.Exists(f + "-pro-rec.xml")), "processed");
        }

        [Fact]
        public void NotaTxtIsConvertedSignedSentAndAuthorised()
        {
            string Chave = NovaChave();
            Autoriza(Chave);

            var nota = Harness.Query("SELECT CSTAT, XMLPROCRET FROM NOTAS WHERE IDNOTA = ?", "#NFe" + Chave);
            Assert.Single(nota);
            Assert.Equal("100", nota[0]["CSTAT"].ToString());
            string final = Path.Combine(Harness.Out, "NFe_FINAL_" + Chave + ".xml");
            Assert.True(File.Exists(final));
            string proc = File.ReadAllText(final);
            Assert.Contains("<nfeProc", proc);
            Assert.Contains("<chNFe>" + Chave + "</chNFe>", proc);
            Assert.Contains("<Signature", proc);
        }
    }
}
