/*
 * Windows service class that starts the program's background workers and stops them again. OnStart
 * sets up BraroLio.Sincronize, checks permission and waits five seconds. Only when
 * BraroLio.Configs.existConfigs() is true does it create one thread per worker, each running a
 * static initThread method; some workers depend on configuration flags read once into vconf. Each
 * thread is kept in its own field so OnStop can interrupt it and clear the field. The workers
 * shown loop while Sincronize.inExec() returns true. OnStart calls Sincronize.initExec() before
 * any thread exists, and OnStop calls Sincronize.endExec() before the interrupts and
 * Sincronize.Myrelease() after them.
 */
using System;
using System.Threading;
using System.ServiceProcess;

namespace WeldeRen
{
    /// <summary>
    /// All processing happens on the threads started in OnStart. The service object only launches
    /// and stops them, so OnStart returns once the threads have been started.
    /// </summary>
    public class ServicePrincipal : ServiceBase
    {
        private System.Diagnostics.EventLog eventLog1;

        /// <summary>
        /// Each field holds one worker thread. A field stays null until OnStart starts its thread
        /// and is set back to null in OnStop. The null checks in OnStop therefore skip any worker
        /// that a configuration flag left off or that was not started.
        /// </summary>
        private System.Threading.Thread thEnvioNota = null;
        private System.Threading.Thread thRetornoNota = null;
        private System.Threading.Thread thCancelamentoNota = null;
        private System.Threading.Thread thInutilizacaoNota = null;
        private System.Threading.Thread thStatusServico = null;
        private System.Threading.Thread thRecLote = null;
        private System.Threading.Thread thLoteProcessado = null;
        private System.Threading.Thread thImprimeDanfe = null;
        private System.Threading.Thread thConvertTxtXML = null;
        private System.Threading.Thread thNotasPendentes = null;
        private System.Threading.Thread thReimprimeNota = null;
        private System.Threading.Thread thContigencia = null;
        private System.Threading.Thread thConsultaNotaFromBanco = null;
        private System.Threading.Thread thEnvioNFS = null;
        private System.Threading.Thread thConsultaSituacaoLoteRPS = null;
        private System.Threading.Thread thConsultaNFSporRPS = null;
        private System.Threading.Thread thCancelaNFS = null;
        private System.Threading.Thread thChecaNotaEntrada = null;
        private System.Threading.Thread thEnviaNotasRemessaEmail = null;
        private System.Threading.Thread thEnviaCancelamentoEmail = null;
        private System.Threading.Thread thEnviaCartaCorrecao = null;
        private System.Threading.Thread thEnviaEmailCCe = null;
        private System.Threading.Thread thEpec = null;
        private System.Threading.Thread thRenneVoAux = null;
        private System.Threading.Thread thConsultaNFDest = null;
        private System.Threading.Thread thProcessaNfeDestinada = null;
        private System.Threading.Thread thManifesta = null;
        private System.Threading.Thread thIntegracaoBanco = null;
        private System.Threading.Thread thIntegracaoBancoStorage = null;
        private System.Threading.Thread thAtivacaoServidor = null;

        /// <summary>
        /// These six fields hold the MDF-e workers. Unlike the flag-dependent groups, OnStart
        /// starts all six whenever configuration exists.
        /// </summary>
        private System.Threading.Thread thEnviaMDF = null;
        private System.Threading.Thread thRetornoRecepcaoMDF = null;
        private System.Threading.Thread thCancelamentoMDF = null;
        private System.Threading.Thread thConsultaProtocoloMDF = null;
        private System.Threading.Thread thEncerramentoMDF = null;
        private System.Threading.Thread thIncluiCondutor = null;
        /// <summary>
        /// thCorrigeErros and thCorrigeContigencia start with no flag check. thEnviaNFSEmail starts
        /// only when both processaNotasABRASF_ and enviaNotas_ are true.
        /// </summary>
        private System.Threading.Thread thCorrigeErros = null;
        private System.Threading.Thread thCorrigeContigencia = null;
        private System.Threading.Thread thEnviaNFSEmail = null;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Runs designer setup only. No thread is created here, so constructing the service starts
        /// no work.
        /// </summary>
        public ServicePrincipal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order of steps matters. Synchronization state is initialised first, then
        /// configuration is read once into vconf. Every flag decision below uses that one snapshot,
        /// so enabling or disabling a worker only takes effect the next time OnStart runs.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            int vlPausa = 0;
            while (vlPausa == 1) System.Threading.Thread.Sleep(1000);

            // initExec runs before any worker exists because the worker loops test
            // Sincronize.inExec() on their very first iteration.
            BraroLio.Sincronize.initExec();

            BraroLio.Configs vconf = BraroLio.Configs.getConfs();

            // When podeRodar() returns false, the reason is written to the log and the service
            // asks the service controller to stop it through ServiceBase.Stop.
            if (!BraroLio.Habilitacao.podeRodar())
            {
                BraroLio.Logs.addLog("ServicePrincipal", "Habilitacao", "Existem cnpjs não liberados no servidor!");
                this.Stop();
            }

            // Pauses five seconds before checking that configuration exists. If existConfigs()
            // returns false, no worker thread is created and OnStart returns normally, leaving the
            // service running with no work.
            System.Threading.Thread.Sleep(5000);
            if (BraroLio.Configs.existConfigs())
            {

                // Thread de Ativação de Servidor

                thAtivacaoServidor = new System.Threading.Thread(ThreadAtivacaoServidor.initThread);
                // Each worker is a new Thread with default settings, which makes it a foreground
                // thread. Start returns immediately, and initThread then runs on its own until its
                // loop ends.
                thAtivacaoServidor.Start();

                // Thread de Conversão de Txt para XML

                thConvertTxtXML = new System.Threading.Thread(ThreadConvertTxtXml.initThread);
                thConvertTxtXML.Start();

                // Thread para envio de notas para receita

                thEnvioNota = new System.Threading.Thread(ThreadEnviNFe.initThread);
                // The NF-e workers in this block start unconditionally, one after another. OnStart
                // sets no order between them beyond the order of the Start calls.
                thEnvioNota.Start();

                // Thread para atualização de arquivos gerados na saida

                thRetornoNota = new System.Threading.Thread(ThreadRetRecepcao.initThread);
                thRetornoNota.Start();

                // Thread para cancelamento de notas para receita

                thCancelamentoNota = new System.Threading.Thread(ThreadCancelaNota.initThread);
                thCancelamentoNota.Start();

                // Thread para inutilização de numeração para receita

                thInutilizacaoNota = new System.Threading.Thread(ThreadInutilizaNota.initThread);
                thInutilizacaoNota.Start();

                // Thread para receber retorno de envio de lote de notas

                thRecLote = new System.Threading.Thread(ThreadImportaRecEnvioLote.initThread);
                thRecLote.Start();

                // Thread para receber retorno de notas processadas

                thLoteProcessado = new System.Threading.Thread(ThreadLoteProcessado.initThread);
                thLoteProcessado.Start();

                // Thread para importar notas pendentes de ocorrencias de erros de autorização

                thNotasPendentes = new System.Threading.Thread(ThreadNotasPendentes.initThread);
                thNotasPendentes.Start();

                // Thread para reimprimir notas 

                thReimprimeNota = new System.Threading.Thread(ThreadReimprimeNota.initThread);
                thReimprimeNota.Start();

                // Thread para corrigir notas em contigencia indevidamente

                thContigencia = new System.Threading.Thread(ThreadContigencia.initThread);
                thContigencia.Start();

                // Thread para consultar notas em busca de xml para gerar retorno em banco
                
                thConsultaNotaFromBanco = new System.Threading.Thread(ThreadConsultaNotaFromBanco.initThread);
                thConsultaNotaFromBanco.Start();

                // Thread para envio de carta de correção        

                thEnviaCartaCorrecao = new System.Threading.Thread(ThreadEnviaCartaCorrecao.initThread);
                thEnviaCartaCorrecao.Start();

                // Thread para envio EPEC

                thEpec = new System.Threading.Thread(ThreadEnviEPEC.initThread);
                thEpec.Start();

                thRenneVoAux = new System.Threading.Thread(ThreadRenneVoAux.initThread);
                thRenneVoAux.Start();

                thConsultaNFDest = new System.Threading.Thread(ThreadConsultaNFDestinada.initThread);
                thConsultaNFDest.Start();

                thProcessaNfeDestinada = new System.Threading.Thread(ThreadProcessaNFDestinada.initThread);
                thProcessaNfeDestinada.Start();

                thManifesta = new System.Threading.Thread(ThreadManifestaDestinatario.initThread);
                thManifesta.Start();

                // The two correction workers also start unconditionally, before any of the
                // flag-dependent groups.
                thCorrigeErros = new System.Threading.Thread(ThreadCorrigeErros.initThread);
                thCorrigeErros.Start();

                thCorrigeContigencia = new System.Threading.Thread(ThreadCorrigeContigencia.initThread);
                thCorrigeContigencia.Start();

                // The bank integration worker starts only when usaBancoIntegracao_ is true. The
                // storage backup worker also needs addrStorage_ to be non-blank: a value of only
                // spaces trims to length 0 and leaves thIntegracaoBancoStorage null.
                if (vconf.usaBancoIntegracao_)
                {
                    // Thread de integração com o banco

                    thIntegracaoBanco = new System.Threading.Thread(ThreadIntegracaoBanco.initThread);
                    thIntegracaoBanco.Start();

                    if (vconf.addrStorage_.Trim().Length > 0)
                    {
                        thIntegracaoBancoStorage = new System.Threading.Thread(ThreadIntegracaoBancoBackupStorage.initThread);
                        thIntegracaoBancoStorage.Start();
                    }
                }

                // enviaNotas_ turns on the three NF-e email workers. The same flag is checked
                // again inside the ABRASF block for the NFS email worker.
                if (vconf.enviaNotas_)
                {
                    // Thread para envio de notas por email

                    thEnviaNotasRemessaEmail = new System.Threading.Thread(ThreadEnviaNfeEmailDestinatario.initThread);
                    thEnviaNotasRemessaEmail.Start();

                    // Thread de Envio de email de cancelameto

                    thEnviaCancelamentoEmail = new System.Threading.Thread(ThreadEnviaCancelemantoEmailDestinatario.initThread);
                    thEnviaCancelamentoEmail.Start();

                    // Thread de Envio de email de Carta de Correção

                    thEnviaEmailCCe = new System.Threading.Thread(ThreadEnviaCCEEmailDestinatario.initThread);
                    thEnviaEmailCCe.Start();
                }

                // Inicializa threads ABRASF

                if (vconf.processaNotasABRASF_)
                {
                    // Under processaNotasABRASF_, the NFS query, send and cancel workers start.
                    // With ABRASF on but enviaNotas_ off, thEnviaNFSEmail stays null.
                    thConsultaNFSporRPS = new System.Threading.Thread(ThreadConsultaNFS.initThread);
                    thConsultaNFSporRPS.Start();

                    thEnvioNFS = new System.Threading.Thread(ThreadEnviNFs.initThread);
                    thEnvioNFS.Start();

                    thCancelaNFS = new System.Threading.Thread(ThreadCancelaNFS.initThread);
                    thCancelaNFS.Start();

                    if (vconf.enviaNotas_)
                    {
                        thEnviaNFSEmail = new System.Threading.Thread(ThreadEnviaNFSEmail.initThread);
                        thEnviaNFSEmail.Start();
                    }
                }

                // Threads relativa a MDF-e
                thEnviaMDF =  new System.Threading.Thread(MDF.ThreadEnviaMDF.initThread);
                // Once configuration exists, the MDF-e workers from the MDF namespace start
                // regardless of any flag.
                thEnviaMDF.Start();

                thRetornoRecepcaoMDF = new System.Threading.Thread(MDF.ThreadRetornoRecepcaoMDF.initThread);
                thRetornoRecepcaoMDF.Start();

                thCancelamentoMDF = new System.Threading.Thread(MDF.ThreadCancelamentoMDF.initThread);
                thCancelamentoMDF.Start();

                thConsultaProtocoloMDF = new System.Threading.Thread(MDF.ThreadConsultaProtocoloMDF.initThread);
                thConsultaProtocoloMDF.Start();

                thEncerramentoMDF = new System.Threading.Thread(MDF.ThreadEncerramentoMDF.initThread);
                thEncerramentoMDF.Start();

                thIncluiCondutor = new System.Threading.Thread(MDF.ThreadIncluiCondutor.initThread);
                thIncluiCondutor.Start();
            }
        }

        /// <summary>
        /// The service controller calls this method. endExec comes first, then every started thread
        /// is interrupted and its field cleared. OnStop never joins the threads, so it can return
        /// while workers are still finishing their current step.
        /// </summary>
        protected override void OnStop()
        {
            BraroLio.Sincronize.endExec();

            // Thread.Interrupt raises ThreadInterruptedException in the target thread when it is
            // blocked in Sleep, Wait or Join, or the next time it blocks. A worker busy in a web
            // call keeps running until it reaches such a point.
            if (thAtivacaoServidor != null)
            {
                thAtivacaoServidor.Interrupt();
                thAtivacaoServidor = null;
            }

            // The interrupt order follows this list, not the start order. Each block is
            // independent, so adding a worker means adding its field, its Start in OnStart and a
            // matching block here.
            if (thConvertTxtXML != null)
            {
                thConvertTxtXML.Interrupt();
                thConvertTxtXML = null;
            }

            if (thEnvioNFS != null)
            {
                thEnvioNFS.Interrupt();
                thEnvioNFS = null;
            }

            if (thConsultaSituacaoLoteRPS != null)
            {
                thConsultaSituacaoLoteRPS.Interrupt();
                thConsultaSituacaoLoteRPS = null;
            }

            if (thConsultaNFSporRPS != null)
            {
                thConsultaNFSporRPS.Interrupt();
                thConsultaNFSporRPS = null;
            }


            // The NF-e worker threads started unconditionally are interrupted here along with the
            // rest. Clearing the field lets a later OnStart assign a fresh thread.
            if (thEnvioNota != null)
            {
                thEnvioNota.Interrupt();
                thEnvioNota = null;
            }

            if (thRetornoNota != null)
            {
                thRetornoNota.Interrupt();
                thRetornoNota = null;
            }

            if (thCancelamentoNota != null)
            {
                thCancelamentoNota.Interrupt();
                thCancelamentoNota = null;
            }

            if (thInutilizacaoNota != null)
            {
                thInutilizacaoNota.Interrupt();
                thInutilizacaoNota = null;
            }

            if (thStatusServico != null)
            {
                thStatusServico.Interrupt();
                thStatusServico = null;
            }

            if (thRecLote != null)
            {
                thRecLote.Interrupt();
                thRecLote = null;
            }

            if (thLoteProcessado != null)
            {
                thLoteProcessado.Interrupt();
                thLoteProcessado = null;
            }

            if (thImprimeDanfe != null)
            {
                thImprimeDanfe.Interrupt();
                thImprimeDanfe = null;
            }

            if (thNotasPendentes != null)
            {
                thNotasPendentes.Interrupt();
                thNotasPendentes = null;
            }

            if (thReimprimeNota != null)
            {
                thReimprimeNota.Interrupt();
                thReimprimeNota = null;
            }

            if (thContigencia != null)
            {
                thContigencia.Interrupt();
                thContigencia = null;
            }               
            
            if (thConsultaNotaFromBanco != null)
            {
                thConsultaNotaFromBanco.Interrupt();
                thConsultaNotaFromBanco = null;
            }
            
            if (thCancelaNFS != null)
            {
                thCancelaNFS.Interrupt();
                thCancelaNFS = null;
            }       
            
            if (thChecaNotaEntrada != null)
            {
                thChecaNotaEntrada.Interrupt();
                thChecaNotaEntrada = null;
            }
                        if (thEnviaNotasRemessaEmail != null)
            {
                thEnviaNotasRemessaEmail.Interrupt();
                thEnviaNotasRemessaEmail = null;
            }

                        if (thEnviaCancelamentoEmail != null)
            {
                thEnviaCancelamentoEmail.Interrupt();
                thEnviaCancelamentoEmail = null;
            }
            
            if (thEnviaCartaCorrecao != null)
            {
                thEnviaCartaCorrecao.Interrupt();
                thEnviaCartaCorrecao = null;
            }

            if (thEnviaEmailCCe != null)
            {
                thEnviaEmailCCe.Interrupt();
                thEnviaEmailCCe = null;
            }

            if (thEpec != null)
            {
                thEpec.Interrupt();
                thEpec = null;
            }

            if (thRenneVoAux != null)
            {
                thRenneVoAux.Interrupt();
                thRenneVoAux = null;
            }

            if (thConsultaNFDest != null)
            {
                thConsultaNFDest.Interrupt();
                thConsultaNFDest = null;
            }

            if (thProcessaNfeDestinada != null)
            {
                thProcessaNfeDestinada.Interrupt();
                thProcessaNfeDestinada = null;
            }

            if (thManifesta != null)
            {
                thManifesta.Interrupt();
                thManifesta = null;
            }

            // Both integration fields are null when usaBancoIntegracao_ was false at start, and
            // these checks then skip them.
            if (thIntegracaoBanco != null)
            {
                thIntegracaoBanco.Interrupt();
                thIntegracaoBanco = null;
            }

            if (thIntegracaoBancoStorage != null)
            {
                thIntegracaoBancoStorage.Interrupt();
                thIntegracaoBancoStorage = null;
            }

            // The MDF-e threads were started unconditionally, so these blocks interrupt them
            // whenever configuration existed at start.
            if (thEnviaMDF != null)
            {
                thEnviaMDF.Interrupt();
                thEnviaMDF = null;
            }

            if (thRetornoRecepcaoMDF != null)
            {
                thRetornoRecepcaoMDF.Interrupt();
                thRetornoRecepcaoMDF = null;
            }

            if (thCancelamentoMDF != null)
            {
                thCancelamentoMDF.Interrupt();
                thCancelamentoMDF = null;
            }

            if (thConsultaProtocoloMDF != null)
            {
                thConsultaProtocoloMDF.Interrupt();
                thConsultaProtocoloMDF = null;
            }

            if (thEncerramentoMDF != null)
            {
                thEncerramentoMDF.Interrupt();
                thEncerramentoMDF = null;
            }
 
            if (thIncluiCondutor != null)
            {
                thIncluiCondutor.Interrupt();
                thIncluiCondutor = null;
            }

            if (thCorrigeErros != null)
            {
                thCorrigeErros.Interrupt();
                thCorrigeErros = null;
            }

            if (thCorrigeContigencia != null)
            {
                thCorrigeContigencia.Interrupt();
                thCorrigeContigencia = null;
            }

            // thEnviaNFSEmail is null unless both ABRASF processing and email sending were enabled
            // at start.
            if (thEnviaNFSEmail != null)
            {
                thEnviaNFSEmail.Interrupt();
                thEnviaNFSEmail = null;
            }

            // Myrelease is called last, after an interrupt has been requested on every started
            // thread.
            BraroLio.Sincronize.Myrelease(); 
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container only when one was created. The base class then
            // completes disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.eventLog1 = new System.Diagnostics.EventLog();
            ((System.ComponentModel.ISupportInitialize)(this.eventLog1)).BeginInit();
            this.ServiceName = "Service1";
            ((System.ComponentModel.ISupportInitialize)(this.eventLog1)).EndInit();
        }

        #endregion
    }
}
