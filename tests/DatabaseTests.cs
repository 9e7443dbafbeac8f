/*
 * Checks that Configs.gravaConfs stores settings in the database that Configs.getConfsBanco
 * returns unchanged. The test writes back the current settings from Configs.getConfs, changing
 * only three arguments, then reads them from the database with the same connection values.
 * Afterwards it restores the settings file's text, so later tests see the file as it was even if
 * an assert fails.
 */
using System.IO;
using BraroLio;
using Xunit;

namespace Tests
{
    /// <summary>The settings saved to the database by Configs.gravaConfs and read back by getConfsBanco.</summary>
    public class DatabaseTests
    {
        [Fact]
        public void GravaConfsSavesTheSettingsThatGetConfsBancoReadsBack()
        {
            // The settings file that Harness.Setting also edits; its text is saved first so the
            // finally block can put it back.
            string arquivo = Path.Combine(Harness.Bin, "FNOCEFNTRA.DLL");
            string original = File.ReadAllText(arquivo);
            // These current values are written back as they are, so the save leaves the setup's
            // connection, folders and certificate in place.
            Configs c = Configs.getConfs();
            try
            {
                // Three arguments are fixed values rather than copies from c:
                // "/tmp/saida-valneno", the false flag and 22. The asserts below look for the path
                // and the 22 in the read-back.
                Configs r = Configs.gravaConfs(c.dirInput_, c.versao_, c.portaBanco_, c.servidor_, c.banco_, c.usuario_, c.senha_,
                    c.removeArqTemps_, c.dirApp_, c.certs, "/tmp/saida-valneno", c.usaProxy_, c.endProxy_, c.userProxy_, c.senhaProxy_,
                    c.portaProxy_, c.dirOutputNfeEntrada_, c.popEntrada_, c.smtpEntrada_, c.userEntrada_, c.passEntrada_,
                    c.tempoChecagemEmail_, c.addrEntrada_, c.baixaNotas_, c.enviaNotas_, c.popMonitoramento_, c.smtpMonitoramento_,
                    c.userMonitoramento_, c.passMonitoramento_, c.addrMonitoramento_, c.processaNotasABRASF_, c.portaPopEntrada_,
                    c.portaSmtpEntrada_, c.portaPopMonitoramento_, c.portaSmtpMonitoramento_, c.texoMail_, c.SSLEntrada_,
                    c.SSLMonitoramento_, c.emailRedir_, c.versaoLayoutNota_, false, c.addrErros_, c.usaContigencia_,
                    c.serieContigencia_, c.enviaNotasContigencia_, c.emailErrosNotaEntrada_, c.protocoloBanco_,
                    c.usaRepositorioDeNotas_, c.dirRepositorioDeNotas_, c.usaBancoIntegracao_, c.bancoIntegracao_,
                    c.manifestaCienciaAutomatico_, c.salvaTXTAutomaticoNotaManifestada_, c.permitirMaisDeUmaInstanciaDaAplicacao_,
                    c.md5_, c.usaStorage_, c.addrStorage_, c.usaLoginUnicoEnvioEmail_, 22, c.salvaNotaDestinadaAutomaticamente_,
                    c.tipoManifestoSalvaNotaDetinadaAutomaticamente_, c.enviaBoletosEmail_, c.dirEnviaBoletosEmail_);
                // msg_ becomes the assert's failure message, so a failed save reports its own
                // reason.
                Assert.True(r.ok_, r.msg_);

                // Reads back through the database connection alone, not through the file, using
                // the same server, port, database, user, password and protocol.
                Configs banco = Configs.getConfsBanco(c.servidor_, c.portaBanco_, c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                Assert.True(banco.ok_, banco.msg_);
                Assert.Equal("/tmp/saida-valneno", banco.dirOutputValneno_);
                Assert.Equal(22, banco.minutosEnvioEmails_);
                Assert.Equal(c.dirInput_, banco.dirInput_);
                // Assert.Single fails unless exactly one certificate comes back, and it must
                // belong to Harness.Cnpj.
                Assert.Equal(Harness.Cnpj, Assert.Single(banco.certs).cnpjCliente_);
                Assert.Equal(c.certs[0].codCertificado_, banco.certs[0].codCertificado_);
            }
            finally
            {
                // Runs even when an assert throws, so a failing run does not leave the changed
                // settings behind for the other tests.
                File.WriteAllText(arquivo, original);
            }
        }
    }
}
