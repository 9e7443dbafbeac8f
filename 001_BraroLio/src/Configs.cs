/*
 * Saves and loads the application settings and a list of per-client certificate records in two
 * stores. The first store is a pipe-delimited text file beside the executable, FNOCEFNTRA.DLL,
 * with the global settings on its first line and one line per client after it, plus
 * FNOCEFNTRAMAIL.DLL holding an e-mail body. The second store is the confs and cnpj database
 * tables, reached through the Mysql wrapper. gravaConfs writes both files and then replaces every
 * row in both tables, while getConfs rebuilds a Configs from the files and getConfsBanco from the
 * tables. The file reader accepts shorter lines by checking the field count before each group, so
 * write order and read positions must stay in step. The lookup helpers reload a whole store on
 * each call and search the clients by CNPJ with punctuation removed.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.IO;

namespace BraroLio
{
    /// <summary>
    /// Configs is both the object every loader returns and the home of the static save, load and
    /// lookup methods; instances hold only public fields and a success flag with a message.
    /// </summary>
    public class Configs
    {
        /// <summary>
        /// Compile-time constants matching the 0 and 1 choices of
        /// tipoManifestoSalvaNotaDetinadaAutomaticamente_; being const, their values are copied
        /// into any code that uses them when that code is built.
        /// </summary>
        public const int MAN_OPERACAO_REALIZADA = 0;
        public const int MAN_CIENCIA = 1;

        // GRAVA AS CONFIGURAC_ES DO SOFTWARE E DOS CLIENTES
        static public Configs gravaConfs(string dirInput, int versao, string portaBanco, string servidor, string banco, string usuario, string senha,
                                            bool removeArqTemps, string dirApp, Certificado[] certs, string diOutputValneno, bool usaProxy, string endProxy,
                                            string userProxy, string senhaProxy, int portaProxy, string dirOutputNfeEntrada, string PopEntrada,
                                                string SmtpEntrada, string userEntrada, string passEntrada, decimal tempoChecaMail, string addrEntrada, bool checaEntrada,
                                                bool enviaXmlMail, string PopMonitoramento, string SmtpMonitoramento, string userMonitoramento, string passMonitoramento,
                                                string addrMonitoramento, bool processaNotasABRASF, int portaPopEntrada, int portaSmtpEntrada, int portaPopMonitoramento,
                                                int portaSmtpMonitoramento, string textoEmail, bool sslEntrada, bool sslMonitoramento, string emailRedir, string versaoLayoutNota,
                                                bool somenteComPdf, string addrErrosMail, bool usacontigencia, int SerieContigencia, bool enviaNotaContigencia,
                                                string emailErrosNotaEntrada, string protocoloBanco, bool usarepositorionotas, string dirrepositorionotas, bool utilizaBancoIntegracao,
                                                string bancoIntegracao, bool manifestaCienciaAutomatico, bool salvaTxtNotaManifestada, bool permitirMaisDeUmaInstanciaDaAplicacao,
                                                string md5, bool usaStorage, string addrStorage, bool usaLoginUnicoEnvioEmail, int minutosEnvioEmails,
                                                bool salvaNotaDestinadaAutomaticamente, int tipoManifestoSalvaNotaDetinadaAutomaticamente, bool enviaboletosemail, string direnviaboletosemail)
        {
            // Only ok_ and msg_ of this object are ever changed by gravaConfs, so on success the
            // caller gets a fresh instance with every other field at its default, not the values
            // just saved.
            Configs confs = new Configs();

            StreamWriter sw = null;
            StreamWriter sw2 = null;
            string linha = "";

            try
            {
                // Both files live in the executable's own folder and the path is joined with a
                // backslash; getConfs and existConfigs look in this same folder.
                string path = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

                // This StreamWriter constructor truncates an existing file, so each save replaces
                // the whole settings file; if writing fails partway, the file keeps only what was
                // written before the exception.
                sw = new StreamWriter(path + @"\FNOCEFNTRA.DLL");

                // The field order in this line is the file format that getConfs reads by position.
                // Position 0 is dirInput, 9 is diOutputValneno, 20 is tempoChecaMail and 59 is
                // direnviaboletosemail. Reordering, inserting or dropping a field shifts every
                // later position. A '|' inside any value adds a field and shifts the rest the same
                // way. The usaStorage parameter is not written.
                linha = dirInput + "|" + versao.ToString() + "|" + portaBanco + "|" + servidor + "|" + banco + "|" + usuario + "|" + senha + "|" +
                        removeArqTemps.ToString() + "|" + dirApp + "|" + diOutputValneno + "|" + usaProxy.ToString() + "|" + endProxy + "|" +
                        userProxy + "|" + senhaProxy + "|" + portaProxy.ToString() + "|" + dirOutputNfeEntrada + "|" + PopEntrada + "|" +
                        SmtpEntrada + "|" + userEntrada + "|" + passEntrada + "|" + tempoChecaMail.ToString() + "|" + addrEntrada + "|" +
                        checaEntrada.ToString() + "|" + enviaXmlMail.ToString() + "|" + PopMonitoramento + "|" + SmtpMonitoramento +
                        "|" + userMonitoramento + "|" + passMonitoramento + "|" + addrMonitoramento + "|" + processaNotasABRASF.ToString() + "|" +
                        portaPopEntrada.ToString() + "|" + portaSmtpEntrada.ToString() + "|" + portaPopMonitoramento.ToString() + "|" + portaSmtpMonitoramento.ToString() + "|" +
                        sslEntrada.ToString() + "|" + sslMonitoramento.ToString() + "|" + emailRedir + "|" + versaoLayoutNota + "|" +
                        somenteComPdf.ToString() + "|" + addrErrosMail + "|" + usacontigencia.ToString() + "|" + SerieContigencia.ToString() + "|" +
                        enviaNotaContigencia.ToString() + "|" + emailErrosNotaEntrada + "|" + protocoloBanco + "|" + usarepositorionotas.ToString() + "|" +
                        dirrepositorionotas + "|" + utilizaBancoIntegracao.ToString() + "|" + bancoIntegracao + "|" + manifestaCienciaAutomatico.ToString() + "|" +
                        salvaTxtNotaManifestada.ToString() + "|" + permitirMaisDeUmaInstanciaDaAplicacao.ToString() + "|" + md5 + "|" + addrStorage + "|" +
                        usaLoginUnicoEnvioEmail.ToString() + "|" + minutosEnvioEmails.ToString() + "|" + salvaNotaDestinadaAutomaticamente.ToString() +
                        "|" + tipoManifestoSalvaNotaDetinadaAutomaticamente.ToString() + "|" + enviaboletosemail.ToString() + "|" + direnviaboletosemail;

                // WriteLine ends the global line with a line break, which getConfs relies on to
                // read it as the first line and to treat every later line as a client.
                sw.WriteLine(linha);

                // certs must not be null: a null array throws here after the global line is
                // written, the catch reports the error, and finally closes the file holding only
                // that one line.
                foreach (Certificado c in certs)
                {
                    // Client line layout read by getConfs: 0 is cnpj, 8 is copy count, 9 to 12 are
                    // the NFS certificate, 16 is emHorarioDeVerao and 20 to 21 are idCSC and CSC.
                    // Each client takes exactly one line, so values must not contain '|' or line
                    // breaks; the footer text, the one free text here, has them turned into spaces.
                    linha = c.cnpjCliente_ + "|" + c.razaoCliente_ + "|" + c.codCertificado_ + "|" + c.senhaCertificado_
                        + "|" + c.ambiente_ + "|" + c.uf_ + "|" + c.usaImpressao_.ToString() + "|" + c.impressora_
                        + "|" + c.numCopias_.ToString() + "|" + c.codCertificadoNFS_ + "|" + c.senhaCertificadoNFS_
                        + "|" + c.ambienteCertificadoNFS_ + "|" + c.ufFNS_ + "|" + c.pathLogo_ + "|"
                        + c.enviaPdf_.ToString() + "|" + c.enviaTodasNotas_.ToString() + "|"
                        + c.emHorarioDeVerao_.ToString() + "|" + (c.informacoesAdcionaisObsRodape_ ?? "").Replace("|", " ").Replace("\r", " ").Replace("\n", " ") + "|"
                        + c.emailAvisoManifestacaoDestinatario_ + "|" + c.imprimeDadosCupomRodapeNota_.ToString() + "|"
                        + c.idCSC_ + "|" + c.CSC_;

                    // Null string fields are written as empty fields, because string concatenation
                    // treats null as empty, so the file write accepts records that the Trim calls
                    // in the database insert below reject.
                    sw.WriteLine(linha);
                }

                // Closed and set to null so the finally block only touches a writer that an
                // exception left open.
                sw.Close();
                sw.Dispose();
                sw = null;

                // The e-mail body goes to its own file through Write, so no line break is added;
                // getConfs reads it back line by line and appends CRLF after each line, so
                // "Hello\nBye" reloads as "Hello\r\nBye\r\n".
                sw2 = new StreamWriter(path + @"\FNOCEFNTRAMAIL.DLL");
                sw2.Write(textoEmail);
                sw2.Close();
                sw2.Dispose();
                sw2 = null;

                #region ALIMENTANDO O BANCO DE DADOS

                string cSQL = "";

                // The database is filled only after both files are written: if connecting or any
                // statement fails, the files already hold the new settings while the tables may be
                // emptied or partly filled, and the method returns ok_ false with the exception
                // message.
                Mysql banco_nfe = new Mysql(servidor, portaBanco, banco, usuario, senha, protocoloBanco);
                // Both tables are cleared before inserting, so after a successful save confs holds
                // a single row and cnpj holds one row per element of certs.
                cSQL = "DELETE FROM cnpj";
                OdbcCommand senha_cmd = banco_nfe.getStatement(cSQL);
                senha_cmd.ExecuteNonQuery();
                senha_cmd.Dispose();

                cSQL = "DELETE FROM confs";
                senha_cmd = banco_nfe.getStatement(cSQL);
                senha_cmd.ExecuteNonQuery();
                senha_cmd.Dispose();

                // ODBC binds parameters by position to the ? markers, so the names given in
                // Parameters.Add below are ignored; the Add calls must follow this column list in
                // exactly the same order, one marker per column.
                cSQL = " insert into confs ( dirInput, versao, portaBanco, servidor, banco, usuario, senha, removeArqTemps, dirApp, " +
                                            "diOutputValneno, usaProxy, endProxy, userProxy, senhaProxy, portaProxy, dirOutputNfeEntrada, " +
                                            "PopEntrada, SmtpEntrada, userEntrada, passEntrada, tempoChecaMail, addrEntrada, checaEntrada, " +
                                            "enviaXmlMail, PopMonitoramento, SmtpMonitoramento, userMonitoramento, passMonitoramento, " +
                                            "addrMonitoramento, processaNotasABRASF, portaPopEntrada, portaSmtpEntrada, portaPopMonitoramento, " +
                                            "portaSmtpMonitoramento, sslEntrada, sslMonitoramento, emailRedir, versaoLayoutNota, somenteComPdf, " +
                                            "addrErrosMail, usacontigencia, SerieContigencia, enviaNotaContigencia, emailErrosNotaEntrada, " +
                                            "protocoloBanco, usarepositorionotas, dirrepositorionotas, utilizabancointegracao, bancointegracao, " +
                                            "manifestacienciaautomatico, salvatxtnotamanifestada, permitirmaisdeumainstanciadaaplicacao, md5, " +
                                            "addrstorage, usaloginunicoenvioemails, minutosenvioemails, " +
                                            "salvanotadestinadaautomaticamente, tipomanifestosalvanotaautomatico, enviaboletosemail, direnviaboletosemail" + 
                                         " ) " +
                            " values ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, " +
                                    "?, ?, ?, ?, ?, " +
                                    "?, ?, ?, ?, ?, " +
                                    "?, ?, ?, ?, ?, ?, " +
                                    "?, ?, ?, ?, ?, " +
                                    "?, ?, ?, ?, ?, " +
                                    "?, ?, ?, ?, ?, " +
                                    "?, ?, ?, ?, ?," +
                                    "?, ?, " +
                                    "?, ?, ?, ?" +
                                " ) ";

                // Each OdbcCommand taken from the connection is disposed right after its statement
                // runs, and this variable is reused for the next statement.
                senha_cmd = banco_nfe.getStatement(cSQL);
                senha_cmd.Parameters.Clear();
                // Booleans and numbers are bound with OdbcType.Text, except minutosEnvioEmails and
                // tipomanifestosalvanotaautomatico, which use OdbcType.Int; getConfsBanco reads
                // every column back through ToString and Convert, so the stored text must parse
                // with Convert.ToInt32 or Convert.ToBoolean.
                senha_cmd.Parameters.Add("@dirInput", OdbcType.Text).Value = dirInput;
                senha_cmd.Parameters.Add("@versao", OdbcType.Text).Value = versao;
                senha_cmd.Parameters.Add("@portaBanco", OdbcType.Text).Value = portaBanco;
                senha_cmd.Parameters.Add("@servidor", OdbcType.Text).Value = servidor;
                senha_cmd.Parameters.Add("@banco", OdbcType.Text).Value = banco;
                senha_cmd.Parameters.Add("@usuario", OdbcType.Text).Value = usuario;
                senha_cmd.Parameters.Add("@senha", OdbcType.Text).Value = senha;
                senha_cmd.Parameters.Add("@removeArqTemps", OdbcType.Text).Value = removeArqTemps;
                senha_cmd.Parameters.Add("@dirApp", OdbcType.Text).Value = dirApp;

                senha_cmd.Parameters.Add("@diOutputValneno", OdbcType.Text).Value = diOutputValneno;
                senha_cmd.Parameters.Add("@usaProxy", OdbcType.Text).Value = usaProxy;
                senha_cmd.Parameters.Add("@endProxy", OdbcType.Text).Value = endProxy;
                senha_cmd.Parameters.Add("@userProxy", OdbcType.Text).Value = userProxy;
                senha_cmd.Parameters.Add("@senhaProxy", OdbcType.Text).Value = senhaProxy;
                senha_cmd.Parameters.Add("@portaProxy", OdbcType.Text).Value = portaProxy;
                senha_cmd.Parameters.Add("@dirOutputNfeEntrada", OdbcType.Text).Value = dirOutputNfeEntrada;
                senha_cmd.Parameters.Add("@PopEntrada", OdbcType.Text).Value = PopEntrada;
                senha_cmd.Parameters.Add("@SmtpEntrada", OdbcType.Text).Value = SmtpEntrada;
                senha_cmd.Parameters.Add("@userEntrada", OdbcType.Text).Value = userEntrada;
                senha_cmd.Parameters.Add("@passEntrada", OdbcType.Text).Value = passEntrada;
                // tempoChecaMail is a decimal here, but getConfsBanco reads this column with
                // Convert.ToInt32 on its text, so only stored forms without a fractional part,
                // such as "5", read back; "5.5" would throw on load.
                senha_cmd.Parameters.Add("@tempoChecaMail", OdbcType.Text).Value = tempoChecaMail;
                senha_cmd.Parameters.Add("@addrEntrada", OdbcType.Text).Value = addrEntrada;
                senha_cmd.Parameters.Add("@checaEntrada", OdbcType.Text).Value = checaEntrada;
                senha_cmd.Parameters.Add("@enviaXmlMail", OdbcType.Text).Value = enviaXmlMail;
                senha_cmd.Parameters.Add("@PopMonitoramento", OdbcType.Text).Value = PopMonitoramento;
                senha_cmd.Parameters.Add("@SmtpMonitoramento", OdbcType.Text).Value = SmtpMonitoramento;
                senha_cmd.Parameters.Add("@userMonitoramento", OdbcType.Text).Value = userMonitoramento;
                senha_cmd.Parameters.Add("@passMonitoramento", OdbcType.Text).Value = passMonitoramento;
                senha_cmd.Parameters.Add("@addrMonitoramento", OdbcType.Text).Value = addrMonitoramento;
                senha_cmd.Parameters.Add("@processaNotasABRASF", OdbcType.Text).Value = processaNotasABRASF;
                senha_cmd.Parameters.Add("@portaPopEntrada", OdbcType.Text).Value = portaPopEntrada;
                senha_cmd.Parameters.Add("@portaSmtpEntrada", OdbcType.Text).Value = portaSmtpEntrada;
                senha_cmd.Parameters.Add("@portaPopMonitoramento", OdbcType.Text).Value = portaPopMonitoramento;
                senha_cmd.Parameters.Add("@portaSmtpMonitoramento", OdbcType.Text).Value = portaSmtpMonitoramento;
                senha_cmd.Parameters.Add("@sslEntrada", OdbcType.Text).Value = sslEntrada;
                senha_cmd.Parameters.Add("@sslMonitoramento", OdbcType.Text).Value = sslMonitoramento;
                senha_cmd.Parameters.Add("@emailRedir", OdbcType.Text).Value = emailRedir;
                senha_cmd.Parameters.Add("@versaoLayoutNota", OdbcType.Text).Value = versaoLayoutNota;
                senha_cmd.Parameters.Add("@somenteComPdf", OdbcType.Text).Value = somenteComPdf;
                senha_cmd.Parameters.Add("@addrErrosMail", OdbcType.Text).Value = addrErrosMail;
                senha_cmd.Parameters.Add("@usacontigencia", OdbcType.Text).Value = usacontigencia;
                senha_cmd.Parameters.Add("@SerieContigencia", OdbcType.Text).Value = SerieContigencia;
                senha_cmd.Parameters.Add("@enviaNotaContigencia", OdbcType.Text).Value = enviaNotaContigencia;
                senha_cmd.Parameters.Add("@emailErrosNotaEntrada", OdbcType.Text).Value = emailErrosNotaEntrada;
                senha_cmd.Parameters.Add("@protocoloBanco", OdbcType.Text).Value = protocoloBanco;
                senha_cmd.Parameters.Add("@usarepositorionotas", OdbcType.Text).Value = usarepositorionotas;
                senha_cmd.Parameters.Add("@dirrepositorionotas", OdbcType.Text).Value = dirrepositorionotas;
                senha_cmd.Parameters.Add("@utilizabancointegracao", OdbcType.Text).Value = utilizaBancoIntegracao;
                senha_cmd.Parameters.Add("@bancointegracao", OdbcType.Text).Value = bancoIntegracao;
                senha_cmd.Parameters.Add("@manifestacienciaautomatico", OdbcType.Text).Value = manifestaCienciaAutomatico;
                senha_cmd.Parameters.Add("@salvatxtnotamanifestada", OdbcType.Text).Value = salvaTxtNotaManifestada;
                senha_cmd.Parameters.Add("@permitirmaisdeumainstanciadaaplicacao", OdbcType.Text).Value = permitirMaisDeUmaInstanciaDaAplicacao;
                senha_cmd.Parameters.Add("@md5", OdbcType.Text).Value = md5;
                senha_cmd.Parameters.Add("@addrstorage", OdbcType.Text).Value = addrStorage;
                senha_cmd.Parameters.Add("@usaloginunicoenvioemails", OdbcType.Text).Value = usaLoginUnicoEnvioEmail;
                senha_cmd.Parameters.Add("@minutosenvioemails", OdbcType.Int).Value = minutosEnvioEmails;
                senha_cmd.Parameters.Add("@salvanotadestinadaautomaticamente", OdbcType.Text).Value = salvaNotaDestinadaAutomaticamente;
                senha_cmd.Parameters.Add("@tipomanifestosalvanotaautomatico", OdbcType.Int).Value = tipoManifestoSalvaNotaDetinadaAutomaticamente;
                senha_cmd.Parameters.Add("@enviaboletosemail", OdbcType.Text).Value = enviaboletosemail;
                senha_cmd.Parameters.Add("@direnviaboletosemail", OdbcType.Text).Value = direnviaboletosemail;

                // The confs table was emptied just above, so this single insert leaves it with
                // exactly this one row.
                senha_cmd.ExecuteNonQuery();
                senha_cmd.Dispose();

                // The cnpj table has no column for emHorarioDeVerao_, so that value is kept only
                // in the file line and getConfsBanco never sets it.
                cSQL = "INSERT INTO CNPJ (cnpj, razao, codigoCertificado, senhaCertificado, ambiente, uf, usaImpressao, impressora, numCopia, " +
                        " codigoCertificadoNFS, senhaCertificadoNFS, ambienteNFS, ufNFS, pathLogo, enviaPDF, enviaNotas, " +
                        " informacoesAdicionaisObsRodape, " +
                        " emailavisomanifestacaonota, imprimedadoscupomrodape, idcsc, csc" +
                        ") VALUES ( " +
                        "?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";

                // One command is prepared and reused for every client; Parameters.Clear at the top
                // of each pass drops the previous client's values before the 21 new parameters are
                // added.
                senha_cmd = banco_nfe.getStatement(cSQL);

                foreach (Certificado c in certs)
                {
                    senha_cmd.Parameters.Clear();
                    // The CNPJ is stored digits-only, so "11.222.333/0001-44" becomes
                    // "11222333000144", the form getConfigCNPJ compares against. Trim is called on
                    // this and most other string fields, so a null field throws here after both
                    // tables have already been emptied.
                    senha_cmd.Parameters.Add("@cnpj", OdbcType.Text).Value = c.cnpjCliente_.Replace(".", "").Replace("-", "").Replace("/", "").Trim();
                    senha_cmd.Parameters.Add("@razao", OdbcType.Text).Value = c.razaoCliente_.Trim();
                    senha_cmd.Parameters.Add("@codigoCertificado", OdbcType.Text).Value = c.codCertificado_.Trim();
                    // Certificate passwords are inserted without trimming, so surrounding spaces
                    // reach the table; getConfsBanco trims them on reload, so such spaces do not
                    // come back from the database.
                    senha_cmd.Parameters.Add("@senhaCertificado", OdbcType.Text).Value = c.senhaCertificado_;
                    senha_cmd.Parameters.Add("@ambiente", OdbcType.Text).Value = c.ambiente_.Trim();
                    senha_cmd.Parameters.Add("@uf", OdbcType.Text).Value = c.uf_.Trim();
                    senha_cmd.Parameters.Add("@usaImpressao", OdbcType.Text).Value = c.usaImpressao_;
                    senha_cmd.Parameters.Add("@impressora", OdbcType.Text).Value = c.impressora_.Trim();
                    senha_cmd.Parameters.Add("@numCopia", OdbcType.Text).Value = c.numCopias_;
                    senha_cmd.Parameters.Add("@codigoCertificadoNFS", OdbcType.Text).Value = c.codCertificadoNFS_.Trim();
                    senha_cmd.Parameters.Add("@senhaCertificadoNFS", OdbcType.Text).Value = c.senhaCertificadoNFS_;
                    senha_cmd.Parameters.Add("@ambienteNFS", OdbcType.Text).Value = c.ambienteCertificadoNFS_.Trim();
                    senha_cmd.Parameters.Add("@ufNFS", OdbcType.Text).Value = c.ufFNS_.Trim();
                    senha_cmd.Parameters.Add("@pathLogo", OdbcType.Text).Value = c.pathLogo_.Trim();
                    senha_cmd.Parameters.Add("@enviaPDF", OdbcType.Text).Value = c.enviaPdf_;
                    senha_cmd.Parameters.Add("@enviaNotas", OdbcType.Text).Value = c.enviaTodasNotas_;
                    // Footer text goes into the table exactly as given, keeping any '|' and line
                    // breaks that the file line above replaces with spaces.
                    senha_cmd.Parameters.Add("@informacoesAdicionaisObsRodape", OdbcType.Text).Value = c.informacoesAdcionaisObsRodape_;
                    senha_cmd.Parameters.Add("@emailavisomanifestacaonota", OdbcType.Text).Value = c.emailAvisoManifestacaoDestinatario_;

                    senha_cmd.Parameters.Add("@imprimedadoscupomrodape", OdbcType.Text).Value = c.imprimeDadosCupomRodapeNota_;
                    senha_cmd.Parameters.Add("@idcsc", OdbcType.Text).Value = c.idCSC_;
                    senha_cmd.Parameters.Add("@csc", OdbcType.Text).Value = c.CSC_;

                    // Each client is inserted as a separate statement: a failure on one client
                    // leaves the clients before it in the table and skips the rest, then ends in
                    // the catch.
                    senha_cmd.ExecuteNonQuery();
                }

                senha_cmd.Dispose();

                banco_nfe.close();

                #endregion

                // Reaching this return means both files and both tables were written and ok_ is
                // still true.
                return confs;
            }
            catch (Exception e)
            {
                // Any exception from the file writes or the database work ends here; callers check
                // ok_ and read msg_ instead of catching, and the returned object carries no
                // settings.
                confs.ok_ = false;
                confs.msg_ = e.Message;
                return confs;
            }
            finally
            {
                // Closes a writer left open by an exception; after a normal save both variables
                // are null and nothing runs.
                if (sw != null) sw.Close();
                if (sw2 != null) sw2.Close();
            }
        }

        // PEGA AS CONFIGURAC_ES DO SOFTWARE E DOS CLIENTES
        static public Configs getConfs()
        {
            // Starts with the field defaults, which remain wherever a stored line is shorter than
            // the current layout or a settings file is absent.
            Configs confs = new Configs();

            StreamReader sr = null;
            StreamReader sr2 = null;

            string linha = null, text = "";

            string[] item = null;

            try
            {
                string path = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

                # region COPIA ARQUIVOS DE CONFIGURAC_O VALNENO PARA PASTA DO SISTEMA ART NFE
                // Moves settings files found in the Windows system directory into the executable
                // folder. File.Copy does not overwrite, so if the target already exists the copy
                // throws, the empty catch swallows it, and the system-directory file stays where
                // it is.
                try
                {
                    if (File.Exists(Environment.SystemDirectory + @"\FNOCEFNTRA.DLL"))
                    {
                        File.Copy(Environment.SystemDirectory + @"\FNOCEFNTRA.DLL", path + @"\FNOCEFNTRA.DLL");
                        File.Delete(Environment.SystemDirectory + @"\FNOCEFNTRA.DLL");
                    }
                }
                catch (Exception ex) { };

                // Same move for the e-mail body file, under its own try so that a failure on the
                // first file does not stop this one.
                try
                {
                    if (File.Exists(Environment.SystemDirectory + @"\FNOCEFNTRAMAIL.DLL"))
                    {
                        File.Copy(Environment.SystemDirectory + @"\FNOCEFNTRAMAIL.DLL", path + @"\FNOCEFNTRAMAIL.DLL");
                        File.Delete(Environment.SystemDirectory + @"\FNOCEFNTRAMAIL.DLL");
                    }
                }
                catch (Exception ex) { };
                #endregion

                // With no settings file, the method returns the defaults with certs left null and
                // ok_ still true, so callers that loop over certs must allow for a null array.
                if (File.Exists(path + @"\FNOCEFNTRA.DLL"))
                {
                    sr = new StreamReader(path + @"\FNOCEFNTRA.DLL");

                    linha = sr.ReadLine();
                    // An empty file returns null rather than a Configs, so callers that read ok_
                    // or certs from the result throw; existeConfigCNPJ and getConfigCNPJ catch
                    // that.
                    if (linha == null) return null;
                    // Positions match the write order in gravaConfs. Fields 0 to 8 are read
                    // without a length check, so a first line with fewer than 9 fields throws
                    // IndexOutOfRangeException and the method returns ok_ false.
                    item = linha.Split('|');
                    confs.dirInput_ = item[0];
                    // Convert.ToInt32 and Convert.ToBoolean throw on text they cannot parse; the
                    // "True" and "False" written by bool.ToString in gravaConfs parse back, as
                    // Convert.ToBoolean ignores case.
                    confs.versao_ = Convert.ToInt32(item[1]);
                    confs.portaBanco_ = item[2];
                    confs.servidor_ = item[3];
                    confs.banco_ = item[4];
                    confs.usuario_ = item[5];
                    confs.senha_ = item[6];
                    confs.removeArqTemps_ = Convert.ToBoolean(item[7]);
                    confs.dirApp_ = item[8];

                    // Each guard tests only the first index of its group and then reads the whole
                    // group, so shorter lines load as long as they end on a group boundary. A
                    // 30-field line, indexes 0 to 29, reads processaNotasABRASF_ and keeps the
                    // port defaults 110 and 25; a 12-field line stops inside the proxy group and
                    // throws on item[12].
                    if (item.Length > 9)
                        confs.dirOutputValneno_ = item[9];
                    if (item.Length > 10)
                    {
                        confs.usaProxy_ = Convert.ToBoolean(item[10]);
                        confs.endProxy_ = item[11];
                        confs.userProxy_ = item[12];
                        confs.senhaProxy_ = item[13];
                        confs.portaProxy_ = Convert.ToInt32(item[14]);
                    }
                    if (item.Length > 15)
                    {
                        confs.dirOutputNfeEntrada_ = item[15];
                    }
                    if (item.Length > 16)
                    {
                        confs.popEntrada_ = item[16];
                        confs.smtpEntrada_ = item[17];
                        confs.userEntrada_ = item[18];
                        confs.passEntrada_ = item[19];
                        // The writer produced this text from a decimal with ToString, but
                        // Convert.ToInt32 on a string accepts only whole-number text: "5" reads as
                        // 5, while "5.0" or "5.5" throws and getConfs returns ok_ false.
                        confs.tempoChecagemEmail_ = Convert.ToInt32(item[20]);
                        confs.addrEntrada_ = item[21];
                        // Positions 22 and 23 hold the checaEntrada and enviaXmlMail values
                        // written by gravaConfs, which are kept here as baixaNotas_ and
                        // enviaNotas_.
                        confs.baixaNotas_ = Convert.ToBoolean(item[22]);
                        confs.enviaNotas_ = Convert.ToBoolean(item[23]);
                    }
                    if (item.Length > 24)
                    {
                        confs.popMonitoramento_ = item[24];
                        confs.smtpMonitoramento_ = item[25];
                        confs.userMonitoramento_ = item[26];
                        confs.passMonitoramento_ = item[27];
                        confs.addrMonitoramento_ = item[28];
                    }
                    if (item.Length > 29)
                    {
                        confs.processaNotasABRASF_ = Convert.ToBoolean(item[29]);
                    }
                    if (item.Length > 30)
                    {
                        confs.portaPopEntrada_ = Convert.ToInt32(item[30]);
                        confs.portaSmtpEntrada_ = Convert.ToInt32(item[31]);
                        confs.portaPopMonitoramento_ = Convert.ToInt32(item[32]);
                        confs.portaSmtpMonitoramento_ = Convert.ToInt32(item[33]);
                    }
                    if (item.Length > 34)
                    {
                        confs.SSLEntrada_ = Convert.ToBoolean(item[34]);
                        confs.SSLMonitoramento_ = Convert.ToBoolean(item[35]);
                    }
                    if (item.Length > 36)
                    {
                        confs.emailRedir_ = item[36];
                    }
                    if (item.Length > 37)
                    {
                        confs.versaoLayoutNota_ = item[37];
                    }
                    if (item.Length > 38)
                    {
                        confs.somenteComPdf = Convert.ToBoolean(item[38]);
                    }
                    if (item.Length > 39)
                    {
                        confs.addrErros_ = item[39];
                    }
                    if (item.Length > 40)
                    {
                        confs.usaContigencia_ = Convert.ToBoolean(item[40]);
                        // usacontigencia and SerieContigencia sit together at positions 40 and 41,
                        // so both are read under the single check on 40.
                        confs.serieContigencia_ = Convert.ToInt32(item[41]);
                    }
                    if (item.Length > 42)
                    {
                        confs.enviaNotasContigencia_ = Convert.ToBoolean(item[42]);
                    }
                    if (item.Length > 43)
                    {
                        confs.emailErrosNotaEntrada_ = item[43];
                    }
                    if (item.Length > 44)
                    {
                        confs.protocoloBanco_ = item[44];
                    }
                    if (item.Length > 45)
                    {
                        confs.usaRepositorioDeNotas_ = Convert.ToBoolean(item[45]);
                    }
                    if (item.Length > 46)
                    {
                        confs.dirRepositorioDeNotas_ = item[46];
                    }
                    if (item.Length > 47)
                    {
                        confs.usaBancoIntegracao_ = Convert.ToBoolean(item[47]);
                    }
                    if (item.Length > 48)
                    {
                        confs.bancoIntegracao_ = item[48];
                    }
                    if (item.Length > 49)
                    {
                        confs.manifestaCienciaAutomatico_ = Convert.ToBoolean(item[49]);
                    }
                    if (item.Length > 50)
                    {
                        confs.salvaTXTAutomaticoNotaManifestada_ = Convert.ToBoolean(item[50]);
                    }
                    if (item.Length > 51)
                    {
                        confs.permitirMaisDeUmaInstanciaDaAplicacao_ = Convert.ToBoolean(item[51]);
                    }
                    if (item.Length > 52)
                    {
                        // Trim is applied only from position 52 on; earlier text fields, including
                        // the passwords, keep any surrounding spaces from the file.
                        confs.md5_ = item[52].Trim();
                    }
                    if (item.Length > 53)
                    {
                        confs.addrStorage_ = item[53].Trim();
                    }
                    if (item.Length > 54)
                    {
                        confs.usaLoginUnicoEnvioEmail_ = Convert.ToBoolean(item[54].Trim());
                    }
                    if (item.Length > 55)
                    {
                        confs.minutosEnvioEmails_ = Convert.ToInt32(item[55].Trim());
                    }
                    if (item.Length > 56)
                    {
                        confs.salvaNotaDestinadaAutomaticamente_ = Convert.ToBoolean(item[56].Trim());
                    }
                    if (item.Length > 57)
                    {
                        confs.tipoManifestoSalvaNotaDetinadaAutomaticamente_ = Convert.ToInt32(item[57].Trim());
                    }
                    if (item.Length > 58)
                    {
                        confs.enviaBoletosEmail_ = Convert.ToBoolean(item[58].Trim());
                    }
                    if (item.Length > 59)
                    {
                        confs.dirEnviaBoletosEmail_ = item[59].Trim();
                    }

                    // Clients are read in two passes. This first pass counts every remaining line,
                    // blank ones included, to size the array, and the file is then reopened to
                    // parse them. With the header, two client lines and one blank line, i is 3,
                    // the array has 3 slots and only the first 2 are filled, leaving the last
                    // null.
                    int i = 0;

                    while (sr.ReadLine() != null)
                    {
                        i++;
                    }

                    sr.Close();

                    sr = new StreamReader(path + @"\FNOCEFNTRA.DLL");

                    confs.certs = new Certificado[i];

                    i = 0;

                    // Reopening starts again at the top, so this read skips the global line and
                    // the loop sees only client lines.
                    sr.ReadLine();

                    // ReadLine strips the line break, so the last field of each line arrives
                    // without '\r' or '\n'.
                    while ((linha = sr.ReadLine()) != null)
                    {
                        if (linha.Trim().Length > 0)
                        {
                            // Client fields 0 to 8 are read without a length check; the later
                            // guards follow the same first-index-of-group rule as the global line,
                            // with positions 9 to 12 read as a single group.
                            item = linha.Split('|');
                            confs.certs[i] = new Certificado();
                            confs.certs[i].cnpjCliente_ = item[0];
                            confs.certs[i].razaoCliente_ = item[1];
                            confs.certs[i].codCertificado_ = item[2];
                            confs.certs[i].senhaCertificado_ = item[3];
                            confs.certs[i].ambiente_ = item[4];
                            confs.certs[i].uf_ = item[5];
                            confs.certs[i].usaImpressao_ = Convert.ToBoolean(item[6]);
                            confs.certs[i].impressora_ = item[7];
                            // Must be integer text; gravaConfs writes numCopias_.ToString() at
                            // this position.
                            confs.certs[i].numCopias_ = Convert.ToInt32(item[8]);

                            if (item.Length > 9)
                            {
                                confs.certs[i].codCertificadoNFS_ = item[9];
                                confs.certs[i].senhaCertificadoNFS_ = item[10];
                                confs.certs[i].ambienteCertificadoNFS_ = item[11];
                                confs.certs[i].ufFNS_ = item[12];
                            }

                            if (item.Length > 13)
                            {
                                confs.certs[i].pathLogo_ = item[13];
                            }

                            if (item.Length > 14)
                            {
                                confs.certs[i].enviaPdf_ = Convert.ToBoolean(item[14]);
                            }
                            if (item.Length > 15)
                            {
                                confs.certs[i].enviaTodasNotas_ = Convert.ToBoolean(item[15]);
                            }
                            if (item.Length > 16)
                            {
                                confs.certs[i].emHorarioDeVerao_ = Convert.ToBoolean(item[16]);
                            }
                            if (item.Length > 17)
                            {
                                // When gravaConfs wrote the line, it turned any '|' or line breaks
                                // in this footer text into spaces, so the text occupies exactly
                                // one field.
                                confs.certs[i].informacoesAdcionaisObsRodape_ = item[17].Trim();
                            }
                            if (item.Length > 18)
                            {
                                confs.certs[i].emailAvisoManifestacaoDestinatario_ = item[18].Trim();
                            }
                            if (item.Length > 19)
                            {
                                confs.certs[i].imprimeDadosCupomRodapeNota_ = Convert.ToBoolean(item[19].Trim());
                            }
                            if (item.Length > 20)
                            {
                                confs.certs[i].idCSC_ = item[20].Trim();
                            }
                            if (item.Length > 21)
                            {
                                confs.certs[i].CSC_ = item[21].Trim();
                            }
                            // i advances only for non-blank lines, so the filled slots are
                            // contiguous from index 0 and any null slots come at the end.
                            i++;
                        }
                    }
                }
                
                // Loaded independently of the settings file, so the e-mail body is read even when
                // FNOCEFNTRA.DLL is absent.
                if (File.Exists(path + @"\FNOCEFNTRAMAIL.DLL"))
                {
                    sr2 = new StreamReader(path + @"\FNOCEFNTRAMAIL.DLL");

                    // texoMail_ starts as "", so a file with the single line "Hi" yields "Hi\r\n",
                    // and an empty file leaves it as "".
                    while((linha=sr2.ReadLine()) != null)
                        confs.texoMail_ = confs.texoMail_ + linha + "\r\n";
                }

                // sr and sr2 are closed by the finally block on every path, including the early
                // null return above.
                return confs;
            }
            catch (Exception e)
            {
                confs.ok_ = false;
                confs.msg_ = e.Message;
                return confs;
            }
            finally
            {
                if (sr != null) sr.Close();
                if (sr2 != null) sr2.Close();
            }
        
        }

        // PEGA AS CONFIGURAC_ES DO SOFTWARE E DOS CLIENTES
        static public Configs getConfsBanco(string servidor, string porta, string banco, string ususario, string senha, string protocolo)
        {
            // Rebuilds the settings from the confs and cnpj tables written by gravaConfs, using
            // the connection arguments passed in rather than any stored ones; unlike getConfs, it
            // never returns null.
            Configs confs = new Configs();

            string cSQL = "";
            try
            {
                Mysql meuBanco = new Mysql(servidor, porta, banco, ususario, senha, protocolo);

                // Only the first row is used, and gravaConfs leaves exactly one. With no rows,
                // every global field keeps its default while the client list below is still
                // loaded.
                cSQL = "SELECT * FROM CONFS";

                DataView rsConfigs = meuBanco.RetornaDataSet(cSQL).Tables[0].DefaultView;

                if (rsConfigs != null)
                {
                    if (rsConfigs.Count > 0)
                    {
                        // Name lookups on a DataTable ignore case when no two columns differ only
                        // by case, so "tempochecamail" finds the column inserted as
                        // tempoChecaMail. Every value goes through ToString, so a NULL column
                        // becomes "" and makes Convert.ToInt32 or Convert.ToBoolean throw, which
                        // ends in the catch with ok_ false.
                        confs.dirInput_ = rsConfigs[0]["dirInput"].ToString().Trim();
                        confs.versao_ = Convert.ToInt32(rsConfigs[0]["versao"].ToString().Trim());
                        confs.portaBanco_ = rsConfigs[0]["portaBanco"].ToString().Trim();
                        confs.servidor_ = rsConfigs[0]["servidor"].ToString().Trim();
                        confs.banco_ = rsConfigs[0]["banco"].ToString().Trim();
                        confs.usuario_ = rsConfigs[0]["usuario"].ToString().Trim();
                        confs.senha_ = rsConfigs[0]["senha"].ToString().Trim();
                        confs.removeArqTemps_ = Convert.ToBoolean(rsConfigs[0]["removeArqTemps"].ToString().Trim());
                        confs.dirApp_ = rsConfigs[0]["dirApp"].ToString().Trim();

                        // Read under the column name the insert in gravaConfs writes.
                        confs.dirOutputValneno_ = rsConfigs[0]["diOutputValneno"].ToString().Trim();
                        confs.usaProxy_ = Convert.ToBoolean(rsConfigs[0]["usaProxy"].ToString().Trim());
                        confs.endProxy_ = rsConfigs[0]["endProxy"].ToString().Trim();
                        confs.userProxy_ = rsConfigs[0]["userProxy"].ToString().Trim();
                        confs.senhaProxy_ = rsConfigs[0]["senhaProxy"].ToString().Trim();
                        confs.portaProxy_ = Convert.ToInt32(rsConfigs[0]["portaProxy"].ToString().Trim());

                        confs.dirOutputNfeEntrada_ = rsConfigs[0]["dirOutputNfeEntrada"].ToString().Trim();
                        confs.popEntrada_ = rsConfigs[0]["popEntrada"].ToString().Trim();
                        confs.smtpEntrada_ = rsConfigs[0]["smtpEntrada"].ToString().Trim();
                        confs.userEntrada_ = rsConfigs[0]["userEntrada"].ToString().Trim();
                        confs.passEntrada_ = rsConfigs[0]["passEntrada"].ToString().Trim();
                        confs.tempoChecagemEmail_ = Convert.ToInt32(rsConfigs[0]["tempochecamail"].ToString().Trim());
                        confs.addrEntrada_ = rsConfigs[0]["addrEntrada"].ToString().Trim();
                        // The checaEntrada and enviaXmlMail columns are not read here, so
                        // baixaNotas_ and enviaNotas_ keep their false defaults when loading from
                        // the database.
                        confs.popMonitoramento_ = rsConfigs[0]["popMonitoramento"].ToString().Trim();
                        confs.smtpMonitoramento_ = rsConfigs[0]["smtpMonitoramento"].ToString().Trim();
                        confs.userMonitoramento_ = rsConfigs[0]["userMonitoramento"].ToString().Trim();
                        confs.passMonitoramento_ = rsConfigs[0]["passMonitoramento"].ToString().Trim();
                        confs.addrMonitoramento_ = rsConfigs[0]["addrMonitoramento"].ToString().Trim();
                        confs.processaNotasABRASF_ = Convert.ToBoolean(rsConfigs[0]["processaNotasABRASF"].ToString().Trim());
                        confs.portaPopEntrada_ = Convert.ToInt32(rsConfigs[0]["portaPopEntrada"].ToString().Trim());
                        confs.portaSmtpEntrada_ = Convert.ToInt32(rsConfigs[0]["portaSmtpEntrada"].ToString().Trim());
                        confs.portaPopMonitoramento_ = Convert.ToInt32(rsConfigs[0]["portaPopMonitoramento"].ToString().Trim());
                        confs.portaSmtpMonitoramento_ = Convert.ToInt32(rsConfigs[0]["portaSmtpMonitoramento"].ToString().Trim());
                        confs.SSLEntrada_ = Convert.ToBoolean(rsConfigs[0]["SSLEntrada"].ToString().Trim());
                        confs.SSLMonitoramento_ = Convert.ToBoolean(rsConfigs[0]["SSLMonitoramento"].ToString().Trim());
                        confs.emailRedir_ = rsConfigs[0]["emailRedir"].ToString().Trim();
                        confs.versaoLayoutNota_ = rsConfigs[0]["versaoLayoutNota"].ToString().Trim();
                        confs.somenteComPdf = Convert.ToBoolean(rsConfigs[0]["somenteComPdf"].ToString().Trim());
                        confs.addrErros_ = rsConfigs[0]["addrerrosmail"].ToString().Trim();
                        confs.usaContigencia_ = Convert.ToBoolean(rsConfigs[0]["usaContigencia"].ToString().Trim());
                        confs.serieContigencia_ = Convert.ToInt32(rsConfigs[0]["serieContigencia"].ToString().Trim());
                        confs.enviaNotasContigencia_ = Convert.ToBoolean(rsConfigs[0]["envianotacontigencia"].ToString().Trim());
                        confs.emailErrosNotaEntrada_ = rsConfigs[0]["emailErrosNotaEntrada"].ToString().Trim();
                        confs.protocoloBanco_ = rsConfigs[0]["protocoloBanco"].ToString().Trim();
                        confs.usaRepositorioDeNotas_ = Convert.ToBoolean(rsConfigs[0]["usarepositorionotas"].ToString().Trim());
                        confs.dirRepositorioDeNotas_ = rsConfigs[0]["dirrepositorionotas"].ToString().Trim();

                        confs.usaBancoIntegracao_ = Convert.ToBoolean(rsConfigs[0]["utilizabancointegracao"].ToString().Trim());
                        confs.bancoIntegracao_ = rsConfigs[0]["bancointegracao"].ToString().Trim();

                        confs.manifestaCienciaAutomatico_ = Convert.ToBoolean(rsConfigs[0]["manifestacienciaautomatico"].ToString().Trim());
                        confs.salvaTXTAutomaticoNotaManifestada_ = Convert.ToBoolean(rsConfigs[0]["salvatxtnotamanifestada"].ToString().Trim());
                        confs.permitirMaisDeUmaInstanciaDaAplicacao_ = Convert.ToBoolean(rsConfigs[0]["permitirmaisdeumainstanciadaaplicacao"].ToString().Trim());
                        confs.md5_ = rsConfigs[0]["md5"].ToString().Trim();

                        confs.addrStorage_ = rsConfigs[0]["addrstorage"].ToString().Trim();

                        confs.usaLoginUnicoEnvioEmail_ = Convert.ToBoolean(rsConfigs[0]["usaloginunicoenvioemails"].ToString().Trim());
                        confs.minutosEnvioEmails_ = Convert.ToInt32(rsConfigs[0]["minutosenvioemails"].ToString().Trim());
                        confs.salvaNotaDestinadaAutomaticamente_ = Convert.ToBoolean(rsConfigs[0]["salvanotadestinadaautomaticamente"].ToString().Trim());
                        confs.tipoManifestoSalvaNotaDetinadaAutomaticamente_ = Convert.ToInt32(rsConfigs[0]["tipomanifestosalvanotaautomatico"].ToString().Trim());

                        confs.enviaBoletosEmail_ = Convert.ToBoolean(rsConfigs[0]["enviaboletosemail"].ToString().Trim());
                        confs.dirEnviaBoletosEmail_ = rsConfigs[0]["direnviaboletosemail"].ToString().Trim();
                    }
                }

                rsConfigs.Dispose();

                cSQL = "SELECT * FROM CNPJ";
                rsConfigs = meuBanco.RetornaDataSet(cSQL).Tables[0].DefaultView;

                if (rsConfigs != null)
                {
                    // The array is sized from the row count, so unlike getConfs it has no null
                    // slots, and with no rows it is empty rather than null.
                    confs.certs = new Certificado[rsConfigs.Count];
                    for (int i = 0; i < rsConfigs.Count; i++)
                    {
                        confs.certs[i] = new Certificado();
                        confs.certs[i].cnpjCliente_ = rsConfigs[i]["cnpj"].ToString().Trim();
                        confs.certs[i].razaoCliente_ = rsConfigs[i]["razao"].ToString().Trim();
                        confs.certs[i].codCertificado_ = rsConfigs[i]["codigocertificado"].ToString().Trim();
                        confs.certs[i].senhaCertificado_ = rsConfigs[i]["senhacertificado"].ToString().Trim();
                        confs.certs[i].ambiente_ = rsConfigs[i]["ambiente"].ToString().Trim();
                        confs.certs[i].uf_ = rsConfigs[i]["uf"].ToString().Trim();
                        confs.certs[i].usaImpressao_ = Convert.ToBoolean(rsConfigs[i]["usaimpressao"].ToString().Trim());
                        confs.certs[i].impressora_ = rsConfigs[i]["impressora"].ToString().Trim();
                        confs.certs[i].numCopias_ = Convert.ToInt32(rsConfigs[i]["numcopia"].ToString().Trim());

                        confs.certs[i].codCertificadoNFS_ = rsConfigs[i]["codigocertificadonfs"].ToString().Trim();
                        confs.certs[i].senhaCertificadoNFS_ = rsConfigs[i]["senhacertificadonfs"].ToString().Trim();
                        confs.certs[i].ambienteCertificadoNFS_ = rsConfigs[i]["ambientenfs"].ToString().Trim();
                        confs.certs[i].ufFNS_ = rsConfigs[i]["ufnfs"].ToString().Trim();

                        confs.certs[i].pathLogo_ = rsConfigs[i]["pathlogo"].ToString().Trim();

                        confs.certs[i].enviaPdf_ = Convert.ToBoolean(rsConfigs[i]["enviapdf"].ToString().Trim());
                        confs.certs[i].enviaTodasNotas_ = Convert.ToBoolean(rsConfigs[i]["envianotas"].ToString().Trim());
                        // Footer text from the table can contain '|' and line breaks, because the
                        // insert in gravaConfs stored it unchanged.
                        confs.certs[i].informacoesAdcionaisObsRodape_ = rsConfigs[i]["informacoesadicionaisobsrodape"].ToString().Trim().Trim();
                        confs.certs[i].emailAvisoManifestacaoDestinatario_ = rsConfigs[i]["emailavisomanifestacaonota"].ToString().Trim().Trim();


                        confs.certs[i].imprimeDadosCupomRodapeNota_ = Convert.ToBoolean(rsConfigs[i]["imprimedadoscupomrodape"].ToString().Trim());
                        confs.certs[i].idCSC_ = rsConfigs[i]["idcsc"].ToString().Trim();
                        confs.certs[i].CSC_ = rsConfigs[i]["csc"].ToString().Trim();
                    }
                }

                rsConfigs.Dispose();

                meuBanco.close();

                return confs;
            }
            catch (Exception e)
            {
                // Errors from connecting, querying or converting any column land here; certs may
                // then be null or only partly filled, depending on where the exception was raised.
                confs.ok_ = false;
                confs.msg_ = e.Message;
                return confs;
            }
        }

        // VERIFICA SE E_ O PRIMEIRO USO DO SISTEMA (SE NA_O EXISTIR UM ARQUIVO DE CONFIGURAC_ES).
        static public bool existConfigs()
        {
            // Runs the same move from the system directory as getConfs before checking, so a
            // settings file found in the system directory counts as present once it has been
            // moved.
            try
            {
                string path = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

                #region COPIA ARQUIVOS DE CONFIGURAC_O VALNENO PARA PASTA DO SISTEMA ART NFE

                try
                {
                    if (File.Exists(Environment.SystemDirectory + @"\FNOCEFNTRA.DLL"))
                    {
                        File.Copy(Environment.SystemDirectory + @"\FNOCEFNTRA.DLL", path + @"\FNOCEFNTRA.DLL");
                        File.Delete(Environment.SystemDirectory + @"\FNOCEFNTRA.DLL");
                    }
                }
                catch (Exception ex) { };

                try
                {
                    if (File.Exists(Environment.SystemDirectory + @"\FNOCEFNTRAMAIL.DLL"))
                    {
                        File.Copy(Environment.SystemDirectory + @"\FNOCEFNTRAMAIL.DLL", path + @"\FNOCEFNTRAMAIL.DLL");
                        File.Delete(Environment.SystemDirectory + @"\FNOCEFNTRAMAIL.DLL");
                    }
                }
                catch (Exception ex) { };

                #endregion

                // Only the settings file decides the answer; the e-mail body file is not checked.
                // Any other exception is logged and reported as false.
                if (File.Exists(path + @"\FNOCEFNTRA.DLL"))
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                Logs.addLog("Configs", "existConfigs()", ex.Message);
                return false;
            }
        }

        // VERIFICA SE O CLIENTE EXISTE NAS CONFIGURAC_ES DO ART NFE.
        static public bool existeConfigCNPJ(string cnpj)
        {
            try
            {
                // Reloads the whole file on every call. If getConfs returns null or leaves certs
                // null, the loop throws and the catch returns true, as it does for any other
                // exception.
                Configs confs = getConfs(); // PEGA A LISTA DE CERTIFICADOS

                // PROCURA CERTIFICADO PELO CNPJ (PARA STRING 'cnpj' PASSADA POR PARAMETRO).
                foreach (Certificado certificado in confs.certs)
                {
                    // The stored CNPJ is stripped of '.', '-' and '/' but not trimmed, and the
                    // argument is compared exactly, so callers must pass the digits-only form,
                    // such as "11222333000144".
                    string c = certificado.cnpjCliente_;
                    c = c.Replace(".", "");
                    c = c.Replace("-", "");
                    c = c.Replace("/", "");

                    if (cnpj.Equals(c)) 
                        return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logs.addLog("Configs", "existeConfigCNPJ", ex.Message);
                return true;
            }
        }

        // RETORNA A CONFIGURAC_A_A DO CNPJ QUE PRETENDE-SE.
        static public Certificado getConfigCNPJ(string cnpj)
        {
            try
            {
                Configs confs = getConfs(); // PEGA A LISTA DE CERTIFICADOS
                // A failed load is turned into an exception so that it is logged together with the
                // CNPJ searched; a null result from getConfs also lands in the catch, through a
                // NullReferenceException on confs.ok_.
                if (!confs.ok_) throw new Exception(confs.msg_);

                // PROCURA CERTIFICADO PELO CNPJ (PARA STRING 'cnpj' PASSADA POR PARAMETRO).
                foreach (Certificado certificado in confs.certs)
                {
                    // Trimmed both before and after removing punctuation, so " 11.222.333/0001-44
                    // " matches "11222333000144". The first matching record is returned, so later
                    // records with the same CNPJ are never reached.
                    string cTemp = certificado.cnpjCliente_.Trim().Replace(".", "").Replace("-", "").Replace("/", "").Trim();

                    if (cnpj.Equals(cTemp))
                        return certificado; // PEGA OS DADOS DE CONFIGURAC_O.
                }
                // null means no match, and the catch also returns null, so a null result alone
                // does not tell an unknown client from a failed load.
                return null;
            }
            catch (Exception ex)
            {
                Logs.addLog("Configs", "getConfigCNPJ(cnpj)", ex.Message + "\n" + cnpj);
                return null;
            }
        }

        // RETORNA A CONFIGURAC_A_A DO CNPJ QUE PRETENDE-SE.
        static public Certificado getConfigCNPJ(string cnpj, string servidor, string porta, string banco, string ususario,
                                                string senha, string protocolo)
        {
            try
            {
                // Reads the database store instead of the file. ok_ is not checked here, so a
                // failed load reaches the catch only when certs was left null; otherwise the
                // search runs over whatever rows were loaded.
                Configs confs = getConfsBanco(servidor, porta, banco, ususario, senha, protocolo); // PEGA A LISTA DE CERTIFICADOS

                // PROCURA CERTIFICADO PELO CNPJ (PARA STRING 'cnpj' PASSADA POR PARAMETRO).
                foreach (Certificado certificado in confs.certs)
                {
                    // No trimming is needed here because the insert in gravaConfs stored the cnpj
                    // column digits-only and trimmed, and getConfsBanco trims again on reload.
                    string cTemp = certificado.cnpjCliente_.Replace(".", "").Replace("-", "").Replace("/", "");

                    if (cnpj.Equals(cTemp))
                        return certificado; // PEGA OS DADOS DE CONFIGURAC_O.
                }

                return null;
            }
            catch (Exception ex)
            {
                Logs.addLog("Configs", "getConfigCNPJ(cnpj,servidor,porta,banco.usuario,senha,protocolo)", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Public fields filled by getConfs and getConfsBanco. Their initializers are what a loader
        /// leaves when the stored data stops short, for example portaBanco_ "3306",
        /// tempoChecagemEmail_ 5, POP ports 110, SMTP ports 25, serieContigencia_ 900 and
        /// minutosEnvioEmails_ 15.
        /// </summary>
        public string dirInput_ = null;
        /// <summary>
        /// msg_ holds the exception message whenever ok_ is false; ok_ starts true and only the
        /// catch blocks clear it.
        /// </summary>
        public string msg_ = null;
        public bool ok_ = true;
        public string servidor_ = null;
        public string banco_ = null;
        public string usuario_ = null;
        public string senha_ = null;
        public int versao_ = 0;
        public bool removeArqTemps_ = true;
        public string portaBanco_ = "3306";
        public string dirOutputValneno_ = null;
        public string dirOutputNfeEntrada_ = null;

        public string dirApp_ = "";
        /// <summary>
        /// Stays null until a loader fills it; getConfs leaves it null when the settings file is
        /// absent, and getConfsBanco sets it to an array sized by the cnpj rows.
        /// </summary>
        public Certificado[] certs = null;


        public bool usaProxy_ = false;
        public string endProxy_ = "";
        public string userProxy_ = "";
        public string senhaProxy_ = "";
        public int portaProxy_ = 0;

        public string popEntrada_ = "";
        public string smtpEntrada_ = "";
        public string userEntrada_ = "";
        public string passEntrada_ = "";
        public int tempoChecagemEmail_ = 5;
        public string addrEntrada_ = "";
        public bool baixaNotas_ = false;
        public bool enviaNotas_ = false;

        public string popMonitoramento_ = "";
        public string smtpMonitoramento_ = "";
        public string userMonitoramento_ = "";
        public string passMonitoramento_ = "";
        public string addrMonitoramento_ = "";

        public bool processaNotasABRASF_ = false;
        public int portaPopEntrada_ = 110;
        public int portaSmtpEntrada_ = 25;
        public int portaPopMonitoramento_ = 110;
        public int portaSmtpMonitoramento_ = 25;
        public bool SSLEntrada_ = false;
        public bool SSLMonitoramento_ = false;
        public string emailRedir_ = "";
        public string emailErrosNotaEntrada_ = "";
        /// <summary>
        /// Collects the body from FNOCEFNTRAMAIL.DLL with CRLF after each line, and is the only
        /// field loaded from that file.
        /// </summary>
        public string texoMail_ = "";
        public string versaoLayoutNota_ = "2.00";
        public bool somenteComPdf = false;

        public bool enviaTodasNotas = false;
        public bool usaContigencia_ = false;
        public int serieContigencia_ = 900;
        public bool enviaNotasContigencia_ = true;
        public string addrErros_ = "";
        public string protocoloBanco_ = "Mysql";

        public bool usaRepositorioDeNotas_ = false;
        public string dirRepositorioDeNotas_ = "";

        public bool usaBancoIntegracao_ = false;
        public string bancoIntegracao_ = "";

        public bool manifestaCienciaAutomatico_ = false;
        public bool salvaTXTAutomaticoNotaManifestada_ = false;

        public bool permitirMaisDeUmaInstanciaDaAplicacao_ = false;

        public string md5_ = "";
        
        public bool usaStorage_ = false;
        public string addrStorage_ = "";

        public bool usaLoginUnicoEnvioEmail_ = false;
        public int minutosEnvioEmails_ = 15;

        public bool salvaNotaDestinadaAutomaticamente_ = false;
        public int tipoManifestoSalvaNotaDetinadaAutomaticamente_ = 0; //*0 = operacao_realizada | 1 = ciencia 

        public bool enviaBoletosEmail_ = false;
        public string dirEnviaBoletosEmail_ = "";

        // CONSTRUTOR DEFAULT.
        public Configs()
        {
            
        }

        /// <summary>
        /// Static but not readonly, so any code can reassign these values at run time; versao_
        /// itself comes from position 1 of the settings line or from the versao column.
        /// </summary>
        public static int VERSAO_MINIMA = 0;
        public static int VERSAO_PASSO_A_PASSO = 1;
        public static int VERSAO_CONVERSAO = 2;

        /// <summary>
        /// Strings in the form of ODBC driver names, which are likewise reassignable at run time.
        /// </summary>
        public static string MYSQL_ = "MySQL ODBC 5.1 Driver";
        public static string PGSQL32_ = "PostgreSQL ANSI";
        public static string PGSQL64_ = "PostgreSQL ANSI(x64)";
        public static string MSSQL_ = "SQL Native Client";
    }
}
