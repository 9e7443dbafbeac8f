/*
 * Writes error reports to the Windows Application event log under the source WeldeRen, as lines of
 * "label - value" text. The overloads differ only in extra context: certificate and configuration
 * fields with an optional file name, a note id, or nothing more. Each one swallows any exception,
 * so logging never interrupts its caller.
 */
using System;
using System.Diagnostics;

namespace BraroLio
{
    public class Logs
    {
        /// <summary>
        /// Certificate fields are printed only when cfg is non-null. A null cert with a non-null
        /// cfg prints empty values, and a cert without cfg adds nothing.
        /// </summary>
        public static void addLog(String classe, String funcao, String erro, Configs cfg, Certificado cert, String fname)
        {
            try
            {
                EventLog eventLog1;

                // If opening or writing the log fails, for example because the source cannot be
                // registered, the empty catch drops the message silently.
                eventLog1 = new EventLog("Application",
                                         System.Environment.MachineName,
                                         "WeldeRen");
                String msg = "Classe - " + classe + "\nFunção - " + funcao + "\nErro - " + erro;
                if (fname != null)
                    msg += "\nArquivo - " + fname;

                String codigocertificado = "";
                String razao = "";
                String ambiente = "";

                if (cert != null)
                {
                    codigocertificado = cert.codCertificado_;
                    razao = cert.razaoCliente_;
                    ambiente = cert.ambiente_;
                }

                if (cfg != null)
                    msg += "\nCfg.codigo_certificado - " + codigocertificado +
                        "\nCfg.razao - " + razao +
                        "\nCfg.ambiente - " + ambiente +
                        "\nCfg.dir_Input - " + cfg.dirInput_;

                eventLog1.WriteEntry(msg, EventLogEntryType.Error);
                eventLog1.Close();
            }
            catch (Exception)
            {
            }
        }
        public static void addLog(String classe, String funcao, String erro, String idNota)
        {
            try
            {
                EventLog eventLog1;

                eventLog1 = new EventLog("Application",
                                         System.Environment.MachineName,
                                         "WeldeRen");
                // A null idNota concatenates as empty text, so the line is still written.
                String msg = "Classe - " + classe + "\nFunção - " + funcao + "\nErro - " + erro + "\nidNota - " + idNota;

                eventLog1.WriteEntry(msg, EventLogEntryType.Error);
                eventLog1.Close();
            }
            catch (Exception)
            {
            }
        }
        public static void addLog(String classe, String funcao, String erro)
        {
            try
            {
                EventLog eventLog1;

                eventLog1 = new EventLog("Application",
                                         System.Environment.MachineName,
                                         "WeldeRen");
                String msg = "Classe - " + classe + "\nFunção - " + funcao + "\nErro - " + erro;

                eventLog1.WriteEntry(msg, EventLogEntryType.Error);
                eventLog1.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
