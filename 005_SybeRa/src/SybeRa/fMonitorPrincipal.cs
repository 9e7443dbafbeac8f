/*
 * Lists fiscal note records from the configured database in lstNotas and runs actions on the
 * selected or checked rows. fMonitorPrincipal_Load enables controls from the login profile flags
 * in BraroLio.fLogin.perfil and restores the saved sort choice. btnProcurar_Click builds the query
 * in sqlPesquisa from the filter controls, and LoadNotas runs it to refill the list; the timer
 * reruns that same stored query. The action handlers read row values by subitem position (0 key, 1
 * type, 4 cStat), so they depend on the order LoadNotas adds them. Printing writes XML files
 * beside the executable and hands them to an external program; other actions write status changes
 * or queue entries through BraroLio.dbNfe.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Xml.Schema;

using System.Data.Odbc;
using Microsoft.VisualBasic;

namespace SybeRa
{
    public partial class fMonitorPrincipal : Form
    {        
        /// <summary>
        /// Schema validation state written by MyValidationEventHandler: the flag drops to false and
        /// each message is appended to errosSchema with a trailing newline.
        /// </summary>
        private Boolean isValid = true;
        private String errosSchema = "";
        /// <summary>
        /// Last full query built by btnProcurar_Click; it stays null until the first search, and
        /// LoadNotas and the timer both run whatever is stored here.
        /// </summary>
        private String sqlPesquisa = null;
        /// <summary>
        /// Query over the NOTAS table (NFE and NFCE rows). btnProcurar_Click rebuilds it from
        /// scratch on every search before appending filters.
        /// </summary>
        private String sqlPesquisaNFE = null;
        /// <summary>
        /// Query over the NFS table, built with the same filters as sqlPesquisaNFE so the two can
        /// be joined with UNION.
        /// </summary>
        private String sqlPesquisaNFS = null;

        /* parametros de ordenação */
        private int sortColumn = -1;
        /// <summary>
        /// InitializeComponent creates every control and attaches all the event handlers, so it
        /// must run before any other member touches a control.
        /// </summary>
        public fMonitorPrincipal()
        {
            InitializeComponent();           
        }

        /// <summary>
        /// Escapes a value for a single-quoted SQL literal. Single quotes are doubled for every
        /// protocol; for any protocol other than "SQL Native Client", backslashes are doubled
        /// first. Example: O'Ne\x becomes O''Ne\\x on other protocols and O''Ne\x on SQL Native
        /// Client. A null value is returned unchanged.
        /// </summary>
        private static String escapaSql(String valor, BraroLio.regConfig cfg)
        {
            if (valor == null)
                return valor;
            if (!"SQL Native Client".Equals(cfg.protocoloBanco_))
                valor = valor.Replace("\\", "\\\\");
            return valor.Replace("'", "''");
        }

        /// <summary>
        /// Runs once when the form loads: it shows the version, sets the start date to today, fills
        /// the status combo, applies permissions and then restores the sort choice.
        /// </summary>
        private void fMonitorPrincipal_Load(object sender, EventArgs e)
        {           
            // The status label starts as the designer text "00.00.00" and is replaced here by
            // BraroLio.Versao.versaoNfe_.
            lblVersao.Text = BraroLio.Versao.versaoNfe_;
            edtInicio.Value = DateTime.Now;           
            // Fills cmbStatusNota before the user can tick chkStatusNota; ticking it later loads
            // the list again.
            LoadMotivosNotas();

            /* Recurso que libera o acesso se a conexão é feita por nfeacess */
            if (BraroLio.fLogin.perfil.nfeacess)
                gbNfeAcess.Enabled = true;
            else
                gbNfeAcess.Enabled = false;


            /** Imprimir **/
            if (BraroLio.fLogin.perfil.nfeimp)
            {
                // Both print buttons depend on the same nfeimp flag: the single-note button and
                // the checked-rows button.
                btnImprimir.Enabled = true;
                btnImprimirIntervaloNotas.Enabled = true;
            }
            else
            {
                // Buttons stay visible when disabled; only Enabled changes with the profile.
                btnImprimir.Enabled = false;
                btnImprimirIntervaloNotas.Enabled = false;
            }
            
            /** Consultar **/
            if (BraroLio.fLogin.perfil.nfecons)
                btnConsultaNota.Enabled = true;
            else
                btnConsultaNota.Enabled = false;

            /** Visualizar e Validar Schema **/
            if (BraroLio.fLogin.perfil.nfexml)
            {
                // The nfexml flag controls viewing the XML and validating its schema together.
                btnVisualizarNota.Enabled = true;
                btnValidaSchema.Enabled = true;
            }
            else
            {
                // Without nfexml, neither XML viewing nor schema validation can be started from
                // this form.
                btnVisualizarNota.Enabled = false;
                btnValidaSchema.Enabled = false;
            }


            /** Salvar XML **/
            if (BraroLio.fLogin.perfil.nfesave)
                btnSalvaXml.Enabled = true;
            else
                btnSalvaXml.Enabled = false;

            /** Email **/
            if (BraroLio.fLogin.perfil.nfemail)
                btnEnviaNotaMail.Enabled = true;
            else
                btnEnviaNotaMail.Enabled = false;

            // Decodes the stored ordering: campoOrdenacao 0 selects Chave and any other value
            // selects Data; seqOrdenacao 2 selects Crescente and any other value selects
            // Decrescente. These codes match the ones written by gravaOrdenacaoPesquisa. Setting a
            // radio button here can raise its CheckedChanged handler, which writes the settings
            // back while the form loads.
            BraroLio.regPesquisa rp = BraroLio.regPesquisa.getConfs();
            if (rp.campoOrdenacao == 0)
                rbChave.Checked = true;
            else
                rbData.Checked = true;

            // The designer already checks rbChave and rbCrescente, so only a change away from
            // those defaults raises CheckedChanged here.
            if (rp.seqOrdenacao == 2)
                rbCrescente.Checked = true;
            else
                rbDecrescente.Checked = true;
        }

        /// <summary>
        /// Encodes the two radio groups into the numeric codes saved by regPesquisa.gravaConfs:
        /// field 0 for Chave or 1 for Data, and sequence 2 for ascending or 3 for descending.
        /// Example: Data with Decrescente saves (1, 3).
        /// </summary>
        private void gravaOrdenacaoPesquisa()
        {
            // campo takes only 0 or 1, matching the two buttons in groupBox2.
            int campo;
            if (rbChave.Checked)
                campo = 0;
            else
                campo = 1;

            // seq takes only 2 or 3, the values fMonitorPrincipal_Load compares against.
            int seq;
            if (rbCrescente.Checked)
                seq = 2;
            else
                seq = 3;
            
            // Each call saves both values at once, reading the current state of all four radio
            // buttons.
            BraroLio.regPesquisa.gravaConfs(campo, seq);

        }

        /// <summary>
        /// Reloads the list of status reasons (XMOTIVO) into cmbStatusNota from VIEW_STATUSNOTA in
        /// alphabetical order. When no database configuration exists it returns without touching
        /// the combo; a failure is shown in a message box and the existing items stay unless the
        /// clear had already run.
        /// </summary>
        private void LoadMotivosNotas()
        {
            try
            {
                // getConfs can return null when no database parameters are stored, so it is
                // checked before connecting.
                BraroLio.regConfig c = BraroLio.registros.getConfs();
                if (c == null)
                    return;
                // The port is stored as a number in the configuration and passed to the connection
                // as a string.
                BraroLio.Mysql m = new BraroLio.Mysql(c.servidor_, Convert.ToString(c.porta_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                String sqlQuery = "SELECT XMOTIVO FROM VIEW_STATUSNOTA ORDER BY XMOTIVO";
                // Only the first table of the returned DataSet is read; each row contributes one
                // XMOTIVO string.
                DataView dV = m.RetornaDataSet(sqlQuery).Tables[0].DefaultView;
                
                // The combo is cleared first, so repeated calls from chkStatusNota_CheckedChanged
                // do not pile up duplicate entries.
                cmbStatusNota.Items.Clear();
                for (int i = 0; i < dV.Count; i++)
                {
                    // ToString turns a DBNull value into an empty entry rather than failing.
                    cmbStatusNota.Items.Add(dV[i]["XMOTIVO"].ToString());
                }

                // The view is disposed and the connection closed only on the success path.
                dV.Dispose();
                m.close();
            }
            catch (Exception e)
            {
                // Errors are reported but not rethrown, so the form keeps loading even if the
                // status list cannot be read.
                MessageBox.Show("Erro LoadMotivosNotas()\n" + e.Message);
            }
        }

        /// <summary>
        /// Runs the stored sqlPesquisa against the database in cfg and rebuilds lstNotas from the
        /// result. It does not build the query itself, so btnProcurar_Click must have filled
        /// sqlPesquisa first. Any error is shown in a message box; if it happens before the list is
        /// cleared, the previous rows stay on screen.
        /// </summary>
        private void LoadNotas(BraroLio.regConfig cfg)
        {
            try
            {
                // A new connection is opened for every load, including each timer refresh.
                BraroLio.Mysql m = new BraroLio.Mysql(cfg.servidor_, Convert.ToString(cfg.porta_), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                

                // On SQL Native Client the date literals built by btnProcurar_Click use
                // year-month-day order ('yyyy-MM-dd HH:mm:ss'); SET DATEFORMAT YMD on this same
                // connection makes the server read them that way. It must run before the query, on
                // the connection that runs it.
                if (cfg.protocoloBanco_.Equals("SQL Native Client"))
                {
                    OdbcCommand cmm = m.getStatement("SET DATEFORMAT YMD");
                    cmm.ExecuteNonQuery();
                }
                // The query runs before the list is cleared, so a failing query leaves the old
                // rows in place.
                DataView dV = m.RetornaDataSet(sqlPesquisa).Tables[0].DefaultView;                                
                
                // Clearing first keeps each refresh from appending a second copy of every row.
                lstNotas.Items.Clear();
                
                for (int i = 0; i < dV.Count; i++)
                {                    
                    // Every result set, including the UNION of both tables, must expose these six
                    // column names.
                    String chave = dV[i]["IDNOTA"].ToString();
                    String tipo = dV[i]["TIPO"].ToString();
                    String stMotivoNota = dV[i]["XMOTIVO"].ToString();
                    String stStatusNota = dV[i]["CSTAT"].ToString();
                    String stDataEnvio = dV[i]["DATA_ENVIO"].ToString();
                    String stDataImpressao = dV[i]["DATA_IMPRESSAO"].ToString();
                    // Subitem order matters to the rest of the form: 0 key, 1 type, 2 send date, 3
                    // reason, 4 cStat, 5 print date. The sixth value falls under the zero-width
                    // xml column of the designer, so it is stored but not visible.
                    ListViewItem itN = lstNotas.Items.Add(chave);
                    itN.SubItems.Add(tipo);
                    itN.SubItems.Add(stDataEnvio);
                    itN.SubItems.Add(stMotivoNota);
                    itN.SubItems.Add(stStatusNota);
                    itN.SubItems.Add(stDataImpressao);


                }

                // Rows are copied into the ListView as strings, so the DataView is no longer
                // needed after the loop.
                dV.Dispose();



                m.close();
            }
            catch (Exception e)
            {
                // The handler name in the message identifies where the failure came from; the
                // exception is not rethrown.
                MessageBox.Show("Erro LoadNotas()\n" + e.Message);
            }
        }


        /// <summary>
        /// Builds the search query from the filter controls and loads the result into lstNotas. Two
        /// queries are built with the same filters, one over NOTAS and one over NFS, and the
        /// protocol and note-type radio buttons decide which of them, or their UNION, becomes
        /// sqlPesquisa. The busy picture is shown while it works and hidden in the finally block,
        /// including on every early return.
        /// </summary>
        private void btnProcurar_Click(object sender, EventArgs e)
        {
            try
            {

                // Configuration is read again on each click, so changes made in the settings
                // dialog apply to the next search.
                BraroLio.regConfig c = BraroLio.registros.getConfs();
                if (c == null)
                {
                    // Returning here happens before the busy picture appears; the finally block
                    // still sets it hidden.
                    MessageBox.Show("Parâmetros de banco não definidos!");
                    return;
                }


                // Refresh paints the picture at once, because the rest of the handler blocks the
                // UI thread until the query ends.
                pt.Visible = true;
                pt.Refresh();

                /* Gera query de pesquisa */
                if (rbNFCE.Checked)
                        sqlPesquisaNFE = " SELECT IDNOTA, XMOTIVO, CAST(CSTAT AS CHAR(5)) AS CSTAT, DATA_ENVIO, DATA_IMPRESSAO,  'NFCE' AS TIPO FROM NOTAS WHERE SUBSTRING(IDNOTA,25,2) = '65' ";

                    else if (rbNFE.Checked)
                        sqlPesquisaNFE = " SELECT IDNOTA, XMOTIVO, CAST(CSTAT AS CHAR(5)) AS CSTAT, DATA_ENVIO, DATA_IMPRESSAO,  'NFE' AS TIPO FROM NOTAS WHERE SUBSTRING(IDNOTA,25,2) = '55' ";

                    else
                        sqlPesquisaNFE = " SELECT IDNOTA, XMOTIVO, CAST(CSTAT AS CHAR(5)) AS CSTAT, DATA_ENVIO, DATA_IMPRESSAO,  case when SUBSTRING(IDNOTA,25,2)='65' then 'NFCE' else'NFE' end AS TIPO FROM NOTAS WHERE IDNOTA <> '' ";
                    
                    // The NFS query is built on every search, even when only NOTAS rows are
                    // wanted. Unlike the NOTAS query, CSTAT is not cast to CHAR(5) here.
                    sqlPesquisaNFS = " SELECT IDNOTA, XMOTIVO, CSTAT, DATA_ENVIO, DATA_IMPRESSAO,  'NFS' AS TIPO FROM NFS WHERE IDNOTA <> '' ";

                    /* Data de Envio */
                    if (edtInicio.Enabled)
                    {
                        // The date filter is on when edtInicio is enabled, which
                        // chkDataEnvio_CheckedChanged ties to the checkbox. On SQL Native Client
                        // the full timestamps are compared, from 00:00:00 of the start day to
                        // 23:59:59 of the end day. Example: start day D1 and end day D2 give
                        // BETWEEN 'D1 00:00:00' AND 'D2 23:59:59'.
                        if (c.protocoloBanco_.Equals("SQL Native Client"))
                        {
                            sqlPesquisaNFE += " AND  DATA_ENVIO BETWEEN '" + edtInicio.Value.ToString("yyyy-MM-dd") + " 00:00:00' AND '" + eDtFim.Value.ToString("yyyy-MM-dd") + " 23:59:59'";
                            sqlPesquisaNFS += " AND  DATA_ENVIO BETWEEN '" + edtInicio.Value.ToString("yyyy-MM-dd") + " 00:00:00' AND '" + eDtFim.Value.ToString("yyyy-MM-dd") + " 23:59:59'";
                        }
                        else
                        {
                            // On other protocols DATE() drops the time part, so both ends of the
                            // range are inclusive whole days.
                            sqlPesquisaNFE += " AND  DATE(DATA_ENVIO) BETWEEN '" + edtInicio.Value.ToString("yyyy-MM-dd") + "' AND '" + eDtFim.Value.ToString("yyyy-MM-dd") + "'";
                            sqlPesquisaNFS += " AND  DATE(DATA_ENVIO) BETWEEN '" + edtInicio.Value.ToString("yyyy-MM-dd") + "' AND '" + eDtFim.Value.ToString("yyyy-MM-dd") + "'";

                        }
                    }

                /* Id da Nota */
                if (eIdNota.Enabled)
                    {
                        // The typed text is trimmed and escaped, then wrapped in % on both sides,
                        // so any key containing it matches.
                        sqlPesquisaNFE += " AND IDNOTA LIKE '%" + escapaSql(eIdNota.Text.Trim(), c) + "%'";
                        sqlPesquisaNFS += " AND IDNOTA LIKE '%" + escapaSql(eIdNota.Text.Trim(), c) + "%'";
                    }

                    /* Pesquisa parametrizaca por Perfil de usuario */
                    if (BraroLio.fLogin.perfil.cnpjs.Trim().Length > 0)
                    {
                        // perfil.cnpjs is a '|'-separated list that limits which keys this user
                        // may see. Each non-blank piece adds an IDNOTA LIKE clause; the clauses
                        // are joined with OR inside parentheses so they combine with the other
                        // filters by AND. Example: "A|B" adds AND ( IDNOTA LIKE '%A%'  OR IDNOTA
                        // LIKE '%B%'  ).
                        char[] delimitadorCampos = { '|' };
                        String[] cnpjsDaPesquisa = BraroLio.fLogin.perfil.cnpjs.Split(delimitadorCampos);
                        sqlPesquisaNFE += " AND (";
                        sqlPesquisaNFS += " AND (";
                        // This m is a local string that collects the OR clauses, separate from the
                        // connection variables named m elsewhere in the class.
                        string m = "";
                        foreach (String emit in cnpjsDaPesquisa)
                        {
                            if (emit.Trim().Length > 0)
                            {
                                // The first non-blank piece gets no OR prefix; each later piece
                                // does.
                                if (m.Trim().Length == 0)
                                    m += " IDNOTA LIKE '%" + escapaSql(emit, c) + "%' ";
                                else
                                    m += " OR IDNOTA LIKE '%" + escapaSql(emit, c) + "%' ";
                            }
                        }
                        // The same clause group goes to both queries, so the profile limit also
                        // applies to NFS rows.
                        sqlPesquisaNFE += m + " )";
                        sqlPesquisaNFS += m + " )";
                    }

                    /* Status */
                    if (cmbStatusNota.Enabled)
                    {
                        // With the status filter on and nothing selected, the search stops here;
                        // sqlPesquisa keeps the previous query because it is only assigned after
                        // this point.
                        if (cmbStatusNota.SelectedIndex == -1)
                        {
                            MessageBox.Show("Selecione um status de nota para pesquisa");
                            return;
                        }
                        // The status filter matches XMOTIVO exactly, using the text of the
                        // selected combo item.
                        sqlPesquisaNFE += " AND XMOTIVO = '" + escapaSql(cmbStatusNota.SelectedItem.ToString(), c) + "'";
                        sqlPesquisaNFS += " AND XMOTIVO = '" + escapaSql(cmbStatusNota.SelectedItem.ToString(), c) + "'";
                    }
                // On SQL Native Client only the NOTAS query is used, whatever the type radio
                // buttons say, so NFS rows are not listed on that protocol. With Nfs checked
                // there, the NOTAS query still runs with its computed TIPO.
                if (c.protocoloBanco_.Equals("SQL Native Client"))
                {
                    sqlPesquisa = sqlPesquisaNFE;
                }
                else
                {
                    // On other protocols Todas joins both queries with UNION, which also removes
                    // duplicate rows; Nfe and Nfce each use the NOTAS query, already narrowed by
                    // its SUBSTRING test, and Nfs uses only the NFS query.
                    if (rbAmbas.Checked)
                        sqlPesquisa = sqlPesquisaNFE + " UNION " + sqlPesquisaNFS;
                    else if (rbNFE.Checked)
                        sqlPesquisa = sqlPesquisaNFE;
                    else if (rbNFS.Checked)
                        sqlPesquisa = sqlPesquisaNFS;
                    else if (rbNFCE.Checked)
                        sqlPesquisa = sqlPesquisaNFE;
                }

                // LoadNotas reports its own errors, so the total below is always updated, and it
                // shows 0 if the list was cleared and then failed.
                LoadNotas(c);

                // The total counts the rows shown in the list, not the rows returned by the
                // database.
                lblTotalNotas.Text = "Total Notas - " + lstNotas.Items.Count.ToString();

            }
            finally
            {
                // Runs on every exit, normal or not, so the busy picture never stays visible.
                pt.Visible = false;
            }
            
        }

        /// <summary>
        /// Opens a print preview for the selected row. NFE and NFCE rows are written to XML files
        /// beside the executable along with an auxiliary file of extra texts, and both are passed
        /// to the external program in the danfe folder. NFS rows go through a separate path that
        /// depends on their cStat value. Without a selection it returns right after reading the
        /// configuration.
        /// </summary>
        private void btnImprimir_Click(object sender, EventArgs e)
        {
            // Both configurations are read before the selection check.
            BraroLio.regConfig c = BraroLio.registros.getConfs();
            BraroLio.Configs cc = BraroLio.Configs.getConfsBanco(c.servidor_, c.porta_.ToString(), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);

            if (lstNotas.SelectedIndices.Count == 0)
                return;

            // cStat is subitem 4 and the type is subitem 1, in the order LoadNotas adds them.
            String stStatus = lstNotas.SelectedItems[0].SubItems[4].Text.Trim();
            String stTipo = lstNotas.SelectedItems[0].SubItems[1].Text.Trim();


            // The type comparison ignores case; anything other than NFE or NFCE takes the NFS
            // branch.
            if (stTipo.ToUpper().Equals("NFE") || stTipo.ToUpper().Equals("NFCE"))
            {
                // Only the cStat values 100, 888, 124 and 136 are accepted for printing; any other
                // value stops with a message.
                if (!stStatus.Equals("100") && !stStatus.Equals("888") && !stStatus.Equals("124") && !stStatus.Equals("136"))
                {
                    MessageBox.Show("Nota não autorizada o uso pelo SEFAZ.\nImpossível Imprimir!");
                    return;
                }

                // The key is the row text, the same value as subitem 0.
                String nota = lstNotas.SelectedItems[0].Text;
                // After removing "#NFe", the 14 characters starting at zero-based index 6 are
                // taken as the issuer number. This needs a key at least 20 characters long after
                // the removal.
                String cnpj = nota.Replace("#NFe", "").Substring(6, 14);
                // cDestino may be null; the footer text below chooses between its branches on
                // that.
                BraroLio.Certificado cDestino = BraroLio.Configs.getConfigCNPJ(cnpj, c.servidor_, c.porta_.ToString(), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);

                /* Download do Logotipo do Danfe */                
                BraroLio.regConfig conf = BraroLio.registros.getConfs();
                // dadosEmitente stays null when no configured entry matches, and then no logo
                // parameter is added.
                BraroLio.regCNPJ dadosEmitente = null;                
                for (int i = 0; i < conf.cnpjs_.Length; i++)
                {
                            // Stored numbers may carry formatting, so '/', '-' and '.' are removed
                            // before comparing. Example: AA.BBB.CCC/DDDD-EE becomes AABBBCCCDDDDEE
                            // and can then equal the digits taken from the key.
                            String cnpj_ = conf.cnpjs_[i].cnpj_;
                            cnpj_ = cnpj_.Replace("/", "");
                            cnpj_ = cnpj_.Replace("-", "");
                            cnpj_ = cnpj_.Replace(".", "");
                            if (cnpj_.Equals(cnpj))
                            {
                                dadosEmitente = conf.cnpjs_[i];
                                // The first matching entry wins.
                                break;
                            }
                }


                // Filled from the first xNome under emit and used in the footer text.
                String emitente = null;

                // The external program must exist in the danfe folder under the startup path;
                // otherwise the handler stops before writing any file.
                if (!File.Exists(Application.StartupPath + "\\danfe\\unidanfe.exe"))
                {
                    MessageBox.Show("Biblioteca de impressão não encontrada!");
                    return;
                }
                else
                {

                    // The XML is loaded from the file written below, not parsed straight from the
                    // string.
                    XmlDocument xmlNota = new XmlDocument();
                    string xmlConteudo = "";
                    // With no stored protocol return (null or empty), the plain note XML is used;
                    // otherwise geraFormatoRemessa combines the signed XML with that return.
                    if (String.IsNullOrEmpty(BraroLio.dbNfe.getXmlProcRetbyIDNota(nota, c)))
                        xmlConteudo = BraroLio.dbNfe.getXmlNotabyIDNota(nota, c);
                    else
                        xmlConteudo = BraroLio.GeraXmlNfe.geraFormatoRemessa(BraroLio.dbNfe.getXmlAssinadoNotabyIDNota(nota, c), BraroLio.dbNfe.getXmlProcRetbyIDNota(nota, c));

                    // The file name is the full key, including any '#' in it, plus .xml, in the
                    // startup folder; an existing file is overwritten.
                    string xmlArq = Application.StartupPath + "\\" + nota + ".xml";
                    xmlArq = xmlArq.Replace("<detPag>", "");
                    xmlArq = xmlArq.Replace("</detPag>", "");

                    // The file is written as UTF-8 and closed before xmlNota.Load reads it back.
                    StreamWriter xm = new StreamWriter(xmlArq, false, Encoding.UTF8);
                    xm.Write(xmlConteudo);
                    xm.Close();

                    xmlNota.Load(xmlArq);



                    // The first tpEmis element must exist and hold an integer; its value decides
                    // below whether the RETDPEC file is added.
                    int tpEmis = Convert.ToInt32(xmlNota.GetElementsByTagName("tpEmis")[0].InnerText);

                    // The protocol return is read again here and later parsed for nProt.
                    String xmlProt = BraroLio.dbNfe.getXmlProcRetbyIDNota(nota, c);
                    string informacoesAuxiliares = null;
                    // When the integration database is in use, its auxiliary XML is fetched. The
                    // exact declaration string and the OutrasInf tags are removed so that only the
                    // inner content remains, to be inserted inside outrasInf later.
                    if (cc.usaBancoIntegracao_)
                    {
                        informacoesAuxiliares = BraroLio.BancoIntegracao.getXMLAuxilizarDeColunasDeDanfe(nota, cc);
                        if(informacoesAuxiliares != null)
                        {
                            if (informacoesAuxiliares.Length > 0)
                            {
                                informacoesAuxiliares = informacoesAuxiliares.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>","");
                                informacoesAuxiliares = informacoesAuxiliares.Replace("<OutrasInf>", "");
                                informacoesAuxiliares = informacoesAuxiliares.Replace("</OutrasInf>", "");
                            }
                        }
                    }

                    // The same program path that was checked above.
                    string comandoArq = Application.StartupPath + "\\danfe\\unidanfe.exe";
                    // The command line is one string; both file paths are wrapped in double quotes
                    // so folders with spaces still work.
                    string parametros = " arquivo=\"" + xmlArq + "\" configuracao=RETRATO visualizar=1  imprimir=0  impressora=\"selecionar\" Delete=1 ";
                    // The logo is added only when the issuer matched a configured entry with a
                    // non-empty img_ path.
                    if(dadosEmitente != null)
                    {
                        if (dadosEmitente.img_.Length > 0)                        
                            parametros = parametros + " Logotipo=\"" + dadosEmitente.img_ + "\"";                        
                    }
                    // For tpEmis 4, the RETDPEC column of this note is written to
                    // <key>-ret-EPEC.xml and passed as ArquivoEPEC. Row 0 is read directly, so the
                    // note must exist in NOTAS. This file is written with Encoding.Default, unlike
                    // the UTF-8 files around it.
                    if (tpEmis == 4)
                    {
                            String fullSql = " SELECT RETDPEC FROM NOTAS WHERE IDNOTA = '" + escapaSql(nota, c) + "'";
                            BraroLio.Mysql m = new BraroLio.Mysql(c.servidor_, Convert.ToString(c.porta_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                            DataView dVX = m.RetornaDataSet(fullSql).Tables[0].DefaultView;
                            if (dVX != null)
                            {
                                String xmlDpec = dVX[0]["RETDPEC"].ToString();
                                String xmlDpecArq = Application.StartupPath + "\\" + nota + "-ret-EPEC.xml";

                                StreamWriter xm_ = new StreamWriter(xmlDpecArq, false, Encoding.Default);
                                xm_.Write(xmlDpec);
                                xm_.Close();
                                parametros = parametros + " ArquivoEPEC=\"" + xmlDpecArq + "\"";
                            }
                            dVX.Dispose();
                            m.close();
                                                      
                    }
                    
                    // The first emit element must exist; emitente stays null if it has no xNome
                    // child, and concatenating null adds no text.
                    XmlNode emit = xmlNota.GetElementsByTagName("emit")[0];
                    
                    for (int i = 0; i < emit.ChildNodes.Count; i++)
                    {
                        if (emit.ChildNodes[i].Name.Equals("xNome"))
                        {
                            emitente = emit.ChildNodes[i].InnerText;
                            break;
                        }
                    }

                    

                    // The versao attribute of the first infNFe chooses the date element: "2.00"
                    // reads dEmi, and any other value reads dhEmi.
                    XmlNodeList dados = xmlNota.GetElementsByTagName("infNFe");
                    String versao = dados[0].Attributes["versao"].InnerText;
                    String modelo = xmlNota.GetElementsByTagName("mod")[0].InnerText;



                    String nPedido = "";

                    String dataEmissao = "";

                    // Both date forms are parsed and shown as a short date in the current culture.
                    if (versao.Equals("2.00"))
                    {
                        dataEmissao = DateTime.Parse(xmlNota.GetElementsByTagName("dEmi")[0].InnerText).ToShortDateString();
                    }
                    else
                    {
                        dataEmissao = DateTime.Parse(xmlNota.GetElementsByTagName("dhEmi")[0].InnerText).ToShortDateString();
                    }
                    // The total is copied as the raw text of the first vNF element, with no number
                    // formatting.
                    String valorTotalNF = xmlNota.GetElementsByTagName("vNF")[0].InnerText;
                    // The auxiliary XML is built by string concatenation: declaration, outrasInf
                    // opening tag, optional protocolonfe, optional textocanhoto, optional
                    // integration content, and the closing tag.
                    String outrasInformacoes = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n";
                    outrasInformacoes += "<outrasInf>\n";


                    // The protocol number is added only when a protocol return exists; its first
                    // nProt element is used.
                    XmlDocument protocolo = new XmlDocument();
                    if (xmlProt != null && xmlProt.Trim().Length > 0)
                    {
                        
                        protocolo.InnerXml = xmlProt;
                        String numProt = protocolo.GetElementsByTagName("nProt")[0].InnerText;
                        outrasInformacoes = outrasInformacoes + "<protocolonfe>" + numProt + "</protocolonfe>\n";
                    }

                    // Three footer cases: with no destination configuration a generic receipt text
                    // is used; with one and a model other than 65, imprimeDadosCupomRodapeNota_
                    // chooses between the generic text plus the configured footer note and a
                    // longer text with recipient, duplicates and coupon numbers. Model 65 with a
                    // configuration adds no textocanhoto.
                    if (cDestino == null)
                    {
                        // The print date and time come from the local clock at the moment of
                        // printing.
                        outrasInformacoes = outrasInformacoes + "<textocanhoto>RECEBEMOS DE " + emitente + " OS PRODUTOS E/OU SERVICOS CONSTANTES DA NOTA FISCAL ELETRONICA INDICADA ACIMA. EMISSAO: " + dataEmissao + " VALOR TOTAL: " + valorTotalNF + " DATA IMPRESSAO: " + System.DateTime.Now.ToShortDateString() + " - " + System.DateTime.Now.ToShortTimeString();

                        if (nPedido.Length > 0)
                            outrasInformacoes = outrasInformacoes + " Pedido nº: " + nPedido;

                        outrasInformacoes += "</textocanhoto>\n";
                    }
                    else
                    {
                        // The model is the text of the first mod element.
                        if (!modelo.Equals("65"))
                        {
                            if (!cDestino.imprimeDadosCupomRodapeNota_)
                            {

                                // The recipient name is the second xNome in document order, after
                                // the issuer's, and the recipient number is the first child of the
                                // first dest element.
                                String destinatario = xmlNota.GetElementsByTagName("xNome")[1].InnerText;
                                XmlNode dest = xmlNota.GetElementsByTagName("dest")[0];
                                String cnpjDest = dest.FirstChild.InnerText;

                                // The configured footer note is appended in upper case after the
                                // print date and time.
                                outrasInformacoes = outrasInformacoes + "<textocanhoto>RECEBEMOS DE " + emitente + " OS PRODUTOS E/OU SERVICOS CONSTANTES DA NOTA FISCAL ELETRONICA INDICADA ACIMA. EMISSAO: " + dataEmissao + " VALOR TOTAL: " + valorTotalNF + " DATA IMPRESSAO: " + System.DateTime.Now.ToShortDateString() + " - " + System.DateTime.Now.ToShortTimeString() + "   " + cDestino.informacoesAdcionaisObsRodape_.ToUpper();

                                if (nPedido.Length > 0)
                                    outrasInformacoes = outrasInformacoes + " Pedido nº: " + nPedido;

                                outrasInformacoes += "</textocanhoto>\n";

                            }
                            else
                            {
                                // This branch puts the recipient number and upper-cased name in
                                // front of the receipt text.
                                String destinatario = xmlNota.GetElementsByTagName("xNome")[1].InnerText;
                                XmlNode dest = xmlNota.GetElementsByTagName("dest")[0];
                                String cnpjDest = dest.FirstChild.InnerText;

                                String dadosDup = "";
                                String dadosCOO = "";

                                // Duplicates and coupon numbers are read from the note XML only
                                // when the integration database is off; with it on, both strings
                                // stay empty.
                                if (!cc.usaBancoIntegracao_)
                                {
                                    // Each dup contributes its first child, its second child
                                    // parsed as a date, and its third child, followed by " ; ".
                                    // Example: children 001, a date and 150.00 give "001 <short
                                    // date> 150.00 ; ".
                                    XmlNodeList dups = xmlNota.GetElementsByTagName("dup");
                                    
                                    if (dups.Count > 0)
                                    {
                                        dadosDup += " Dups: ";
                                        foreach (XmlNode dd in dups)
                                        {
                                            dadosDup = dadosDup + dd.ChildNodes[0].InnerText + " " + Convert.ToDateTime(dd.ChildNodes[1].InnerText).ToShortDateString() + " " + dd.ChildNodes[2].InnerText + " ; ";
                                        }
                                    }
                                    



                                    // Every nCOO value is appended, separated by spaces, after the
                                    // " Cupons: " label.
                                    XmlNodeList COOs = xmlNota.GetElementsByTagName("nCOO");
                                    if (COOs.Count > 0)
                                    {
                                        dadosCOO += " Cupons: ";
                                        foreach (XmlNode cn in COOs)
                                            dadosCOO = dadosCOO + cn.InnerText + " ";
                                    }
                                }
                                // The duplicates and coupon texts are appended after the footer
                                // note, just before textocanhoto closes.
                                outrasInformacoes = outrasInformacoes + "<textocanhoto>" + cnpjDest + " - " + destinatario.ToUpper() + ", RECEBEMOS DE " + emitente + " OS PRODUTOS E/OU SERVICOS CONSTANTES DA NOTA FISCAL ELETRONICA INDICADA ACIMA. EMISSAO: " + dataEmissao + " VALOR TOTAL: " + valorTotalNF + " DATA IMPRESSAO: " + System.DateTime.Now.ToShortDateString() + " - " + System.DateTime.Now.ToShortTimeString() + " " + cDestino.informacoesAdcionaisObsRodape_.ToUpper();

                                if (nPedido.Length > 0)
                                    outrasInformacoes = outrasInformacoes + " Pedido nº: " + nPedido + " ";

                                outrasInformacoes = outrasInformacoes + dadosDup + dadosCOO + "</textocanhoto>\n";
                            }

                        }

                    }


                    // The integration content goes inside outrasInf, after the receipt text.
                    if (informacoesAuxiliares != null)
                        if (informacoesAuxiliares.Length > 0)
                            outrasInformacoes = outrasInformacoes + informacoesAuxiliares;

                    outrasInformacoes = outrasInformacoes + "</outrasInf>";

                    // The auxiliary file name is the key followed directly by danfe.xml, in the
                    // startup folder.
                    String xmlAdd = Application.StartupPath + "\\" + nota + "danfe.xml";
                    StreamWriter xmDanfe = new StreamWriter(xmlAdd, false, Encoding.UTF8);
                    xmDanfe.Write(outrasInformacoes);
                    xmDanfe.Close( );
                    
                    // The auxiliary file is passed as arquivoauxiliar next to the main XML.
                    if (xmlAdd != null)
                        parametros = parametros + " arquivoauxiliar=\"" + xmlAdd + "\"";

                    // Process.Start returns as soon as the program starts; this handler does not
                    // wait for it, and the written files stay on disk for the program to read.
                    Process p = Process.Start(comandoArq, parametros);
                    

                }
            }
            else
            {
                // NFS branch: only cStat L000 or 100 can be printed.
                String numNota = lstNotas.SelectedItems[0].Text;

                if (!stStatus.Equals("L000") && !stStatus.Equals("100"))
                {
                    MessageBox.Show("Nota não autorizada pela Prefeitura.\nImpossível Imprimir!");
                    return;
                }


                // For L000, three values from the stored return XML (InscricaoMunicipal, Numero,
                // CodigoVerificacao, first occurrence of each) are put into a web address, which
                // Process.Start opens with the system's default handler.
                if (stStatus.Equals("L000"))
                {

                    XmlDocument retNFS = new XmlDocument();
                    retNFS.InnerXml = BraroLio.dbNfe.getXmlRetornoNFS(numNota, c);

                    String inscM = retNFS.GetElementsByTagName("InscricaoMunicipal")[0].InnerText;
                    String numNFS = retNFS.GetElementsByTagName("Numero")[0].InnerText;
                    String codVerificacao = retNFS.GetElementsByTagName("CodigoVerificacao")[0].InnerText;


                    Process.Start("http://www2.goiania.go.gov.br/sistemas/snfse/asp/snfse00200w0.asp?inscricao=" + inscM + "&nota=" + numNFS + "&verificador=" + codVerificacao);
                }

                // An NFS with 100 is first imported into the print tables, then printed by the
                // number, series and type of its RPS (IdentificacaoRps, tipos_complexos namespace).
                if (stStatus.Equals("100"))
                {
                    // The stored NFS XML must contain an IdentificacaoRps element with integer
                    // Numero, Serie and Tipo children in that namespace; Convert.ToInt32 throws
                    // otherwise.
                    XmlDocument retNFS = new XmlDocument();
                    retNFS.InnerXml = BraroLio.dbNfe.getXmlNFS(numNota, c);

                    // The import uses the selected row's key, the same value as numNota.
                    BraroLio.dbNfe.importaXmlNfsToImpressao(lstNotas.SelectedItems[0].Text, retNFS.InnerXml);

                    XmlElement rps = (XmlElement)retNFS.GetElementsByTagName("IdentificacaoRps", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd")[0];
                    XmlNodeList cRel = rps.GetElementsByTagName("Numero", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd");
                    int numIntRel = Convert.ToInt32(cRel[0].InnerText);
                    cRel = rps.GetElementsByTagName("Serie", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd");
                    int serIntRel = Convert.ToInt32(cRel[0].InnerText);
                    cRel = rps.GetElementsByTagName("Tipo", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd");
                    int txIntRel = Convert.ToInt32(cRel[0].InnerText);

                    // printNFs receives the database settings plus the three RPS integers read
                    // above.
                    ArtNFsDanfe.NFs_Danfe nf = new ArtNFsDanfe.NFs_Danfe();

                    nf.printNFs(c.servidor_, c.banco_, c.usuario_, c.senha_, c.porta_, c.protocoloBanco_, numIntRel, serIntRel, txIntRel, "", false, 1);
                }


            }

        }

        /// <summary>
        /// Shows the stored XML of the selected row in a modal viewer. NFS rows load their XML with
        /// getXmlNFS, all other types with getXmlNotabyIDNota, and the row key is passed along as
        /// the second argument of loadNota.
        /// </summary>
        private void btnVisualizarNota_Click(object sender, EventArgs e)
        {
            BraroLio.regConfig c = BraroLio.registros.getConfs();


            // Without a selection nothing opens.
            if (lstNotas.SelectedIndices.Count == 0)
                return;

            BraroLio.fVisualizaXml v = new BraroLio.fVisualizaXml();
            // The type check here is exact and case-sensitive on the text "NFS".
            if (lstNotas.SelectedItems[0].SubItems[1].Text.Equals("NFS"))
                v.loadNota(BraroLio.dbNfe.getXmlNFS(lstNotas.SelectedItems[0].SubItems[0].Text, c), lstNotas.SelectedItems[0].Text);
            else
                v.loadNota(BraroLio.dbNfe.getXmlNotabyIDNota(lstNotas.SelectedItems[0].SubItems[0].Text, c), lstNotas.SelectedItems[0].Text);
            // ShowDialog blocks until the viewer closes.
            v.ShowDialog();


        }

        /// <summary>
        /// Marks the checked rows for a status query by writing a new status to each one. NFE and
        /// NFCE rows get updateStatusNota with status 887, NFS rows get updateStatusNFS with status
        /// "4", and rows whose cStat is 102 or 136 are skipped even when checked. The count of rows
        /// updated is shown at the end.
        /// </summary>
        private void btnConsultaNota_Click(object sender, EventArgs e)
        {
            try
            {
                // This check tests whether the list has any rows, not whether any are checked;
                // with rows but none checked, the loop runs and reports 0.
                if (lstNotas.Items.Count == 0)
                {
                    MessageBox.Show("Selecione as notas que deseja consultar!");
                    return;
                }


                BraroLio.regConfig c = BraroLio.registros.getConfs();
                // A Configs object is filled by hand from the registry settings, with the port
                // converted to a string.
                BraroLio.Configs cc = new BraroLio.Configs();
                cc.servidor_ = c.servidor_;
                cc.banco_ = c.banco_;
                cc.usuario_ = c.usuario_;
                cc.senha_ = c.senha_;
                cc.portaBanco_ = Convert.ToString(c.porta_);
                cc.protocoloBanco_ = c.protocoloBanco_;

                DialogResult dr = MessageBox.Show("Deseja consultar as notas selecionadas?", "Pergunta", MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    // n counts only rows that were updated. Example: checked rows with cStat 100
                    // (NFE), 102 (NFE) and L000 (NFS) give n = 2.
                    int n = 0;
                    for (int i = 0; i < lstNotas.Items.Count; i++)
                        if (lstNotas.Items[i].SubItems[4].Text.Trim().Equals("102"))
                        {
                            continue;
                        }
                        else if (lstNotas.Items[i].SubItems[4].Text.Trim().Equals("136"))
                            continue;
                        else if (lstNotas.Items[i].Checked)
                        {
                            // Any type other than the exact text "NFS" takes the NOTAS update.
                            if (!lstNotas.Items[i].SubItems[1].Text.Equals("NFS"))
                            {
                                n++;
                                String fullChave = lstNotas.Items[i].Text;
                                BraroLio.dbNfe.updateStatusNota(fullChave, 887, "Consultando status da nota no servidor", cc);
                            }
                            else
                            {
                                n++;
                                String fullChave = lstNotas.Items[i].Text;
                                BraroLio.dbNfe.updateStatusNFS(fullChave, "4", "Consultando status da nota no servidor", cc);
                            }

                        }
                    // The message reports that the notes were queued; the result arrives later.
                    MessageBox.Show(n.ToString() + " notas enviadas para consulta. Aguarde retorno!");
                }
            }
            catch (Exception e1)
            {
                // The exception message is used both as the text and inside the caption.
                MessageBox.Show(e1.Message, "Erro consultaNota() " + e1.Message);

            }
        }

        /// <summary>
        /// The two date pickers are enabled together; btnProcurar_Click tests edtInicio.Enabled, so
        /// this checkbox switches the date filter on and off.
        /// </summary>
        private void chkDataEnvio_CheckedChanged(object sender, EventArgs e)
        {
            
            edtInicio.Enabled = chkDataEnvio.Checked;
            eDtFim.Enabled = chkDataEnvio.Checked;
        }

        /// <summary>
        /// Closes the form the same way as the menu item, but without asking first.
        /// </summary>
        private void btnFechar_Click(object sender, EventArgs e)
        {
            Close( );
        }

        /// <summary>
        /// Reloads the list with the last query built by btnProcurar_Click, without rebuilding it,
        /// so filters changed since then do not apply until the next search. The total label is not
        /// updated here.
        /// </summary>
        private void timerRefreshPesquisa_Tick(object sender, EventArgs e)
        {

			// Ticks with no stored configuration do nothing.
			BraroLio.regConfig c = BraroLio.registros.getConfs();
			if (c == null)
					return;

			LoadNotas( c );
        }

        /// <summary>
        /// The combo is enabled with the checkbox, and btnProcurar_Click tests
        /// cmbStatusNota.Enabled to apply the status filter. Ticking it also reloads the reasons
        /// list, so new values in the view appear.
        /// </summary>
        private void chkStatusNota_CheckedChanged(object sender, EventArgs e)
        {
            cmbStatusNota.Enabled = chkStatusNota.Checked;
            if (chkStatusNota.Checked)
                LoadMotivosNotas();
        }

        /// <summary>
        /// The ID text box is enabled with the checkbox, and btnProcurar_Click tests
        /// eIdNota.Enabled to apply the key filter.
        /// </summary>
        private void chkIdNota_CheckedChanged(object sender, EventArgs e)
        {
            eIdNota.Enabled = chkIdNota.Checked;
        }

        /// <summary>
        /// Only profiles where isAdmin() returns true may open the system settings dialog.
        /// </summary>
        private void configuraçõesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!BraroLio.fLogin.perfil.isAdmin())
            {
                MessageBox.Show("Somente administradores podem acessar este módulo!");
                return;
            }

            // The settings dialog is modal; searches made afterwards read the configuration again.
            BraroLio.fLocalizadorDanfePrincipal fld = new BraroLio.fLocalizadorDanfePrincipal();
            fld.ShowDialog();
       }

        /// <summary>
        /// Closes only after a Yes in the confirmation dialog.
        /// </summary>
        private void sairToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Deseja Sair?", "Pergunta", MessageBoxButtons.YesNo) == DialogResult.Yes)
                Close( );
        }

        /// <summary>
        /// Validates the stored XML of the selected row against its schema. NFE and NFCE rows,
        /// compared ignoring case and spaces, send the signed XML to validaXML_NFE2; all others
        /// send the NFS XML to validaXML_RPS with the database settings. A null result means valid;
        /// any other result is error text shown in a dialog.
        /// </summary>
        private void btnValidaSchema_Click(object sender, EventArgs e)
        {
            try
            {

                BraroLio.regConfig c = BraroLio.registros.getConfs();
                if (c == null)
                {
                    MessageBox.Show("Parâmetros de banco não definidos!");
                    return;
                }


                // Without a selection the handler returns silently.
                if (lstNotas.SelectedIndices.Count == 0)
                    return;

                BraroLio.ValidadorSchemaXML vs = new BraroLio.ValidadorSchemaXML();
                String retSchema = null;
                if (lstNotas.SelectedItems[0].SubItems[1].Text.ToUpper().Trim().Equals("NFE") || lstNotas.SelectedItems[0].SubItems[1].Text.ToUpper().Trim().Equals("NFCE"))

                    retSchema = vs.validaXML_NFE2(BraroLio.dbNfe.getXmlAssinadoNotabyIDNota(lstNotas.SelectedItems[0].Text, c));
                else
                    retSchema = vs.validaXML_RPS(BraroLio.dbNfe.getXmlNFS(lstNotas.SelectedItems[0].Text, c), c.servidor_, c.porta_.ToString(), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);


                // Any non-null result, even an empty string, opens the error dialog.
                if (retSchema != null)
                {
                    BraroLio.fVisualizaErrosSchema f = new BraroLio.fVisualizaErrosSchema();
                    f.loadStringErros(retSchema);
                    f.ShowDialog();

                }
                else
                    MessageBox.Show("Schema Válido");
            }
            catch (Exception e1)
            {
                // Failures from reading or validating are caught and shown, so the form stays
                // open.
                MessageBox.Show("Erro validaSchema() - " + e1.Message);
            }
        }

        /// <summary>
        /// Matches the ValidationEventHandler signature, so it can be attached to schema
        /// validation; each call clears isValid and appends the message and a newline to
        /// errosSchema.
        /// </summary>
        public void MyValidationEventHandler(object sender, ValidationEventArgs args) {
            isValid = false;
            errosSchema = errosSchema + args.Message + "\n";
        }

        /// <summary>
        /// Saves the XML of every checked row into a folder chosen by the user. The cStat and type
        /// decide the content and file name; rows with any other combination are skipped without a
        /// message. The key, with '#' removed, forms the file name, and existing files are
        /// overwritten.
        /// </summary>
        private void btnSalvaXml_Click(object sender, EventArgs e)
        {
            BraroLio.regConfig c = BraroLio.registros.getConfs();
            try
            {
                

                // This tests for any rows in the list, not for checked ones.
                if (lstNotas.Items.Count == 0)
                {
                    MessageBox.Show("Selecione as notas que deseja salvar!");
                    return;
                }

                // Cancelling the folder dialog ends the handler without writing anything.
                DialogResult dr = dirToSave.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    // n counts notes, not files: a cStat 101 note writes two files but adds 1.
                    int n = 0;
                    for (int i = 0; i < lstNotas.Items.Count; i++)
                    {
                        String dirToSave_ = dirToSave.SelectedPath;
                        if (lstNotas.Items[i].Checked)
                        {
                            String stStatus = lstNotas.Items[i].SubItems[4].Text.Trim();
                            String arqToSave = "";
                            String fileText = "";
                            String numNota = lstNotas.Items[i].Text;
                            String stTipo = lstNotas.Items[i].SubItems[1].Text.Trim();
                            // For cStat 100 with type NFE or NFCE (case-sensitive here), the
                            // signed XML combined with its protocol return is written to
                            // <key>-procNfe.xml.
                            if (stStatus == "100" && (stTipo.Equals("NFE") || stTipo.Equals("NFCE")))
                            {
                                arqToSave = dirToSave_ + "\\" + lstNotas.Items[i].SubItems[0].Text.Replace("#", "") + "-procNfe.xml";
                                fileText = BraroLio.GeraXmlNfe.geraFormatoRemessa(BraroLio.dbNfe.getXmlAssinadoNotabyIDNota(numNota, c), BraroLio.dbNfe.getXmlProcRetbyIDNota(numNota, c));
                                // StreamWriter(path) writes UTF-8 and overwrites an existing file;
                                // WriteLine adds a trailing newline.
                                StreamWriter sw = new StreamWriter(arqToSave);
                                sw.WriteLine(fileText);
                                sw.Close();
                                n++;

                            }
                            else if (stStatus == "101" && (stTipo.Equals("NFE") || stTipo.Equals("NFCE")))
                            {
                                arqToSave = dirToSave_ + "\\" + lstNotas.Items[i].SubItems[0].Text.Replace("#", "") + "-procNfe.xml";
                                fileText = BraroLio.GeraXmlNfe.geraFormatoRemessa(BraroLio.dbNfe.getXmlAssinadoNotabyIDNota(numNota, c), BraroLio.dbNfe.getXmlProcRetbyIDNota(numNota, c));
                                StreamWriter sw = new StreamWriter(arqToSave);
                                sw.WriteLine(fileText);
                                sw.Close();
                                
                                // For cStat 101 the authorized note is saved as above, and then
                                // the cancellation XML is combined with its signed form into a
                                // second file.
                                fileText = BraroLio.GeraXmlNfe.geraFormatoRemessaCancelamento(BraroLio.dbNfe.getXMLCancelamentoSigned(numNota, c), 
                                    BraroLio.dbNfe.getXMLCancelamento(numNota, c));

                                // The root name of the combined text picks the file name:
                                // procEventoNFe gives <key>-procEventoNfe.xml, anything else gives
                                // <key>-procCancNFe.xml.
                                XmlDocument xmlDoc = new XmlDocument();
                                xmlDoc.InnerXml = fileText;
                                if(xmlDoc.FirstChild.Name.Equals("procEventoNFe"))
                                    arqToSave = dirToSave_ + "\\" + lstNotas.Items[i].SubItems[0].Text.Replace("#", "") + "-procEventoNfe.xml";
                                else
                                    arqToSave = dirToSave_ + "\\" + lstNotas.Items[i].SubItems[0].Text.Replace("#", "") + "-procCancNFe.xml";

                                sw = new StreamWriter(arqToSave);
                                sw.WriteLine(fileText);
                                sw.Close();
                                
                                
                                n++;
                            }
                            else if ((stStatus == "L000" && stTipo.Equals("NFS")) || (stStatus == "100" && stTipo.Equals("NFS")))
                            {
                                // NFS rows with cStat L000 or 100 save the stored return XML to
                                // <key>-nfs.xml.
                                arqToSave = dirToSave_ + "\\" + lstNotas.Items[i].SubItems[0].Text.Replace("#", "") + "-nfs.xml";
                                StreamWriter sw = new StreamWriter(arqToSave);
                                sw.WriteLine(BraroLio.dbNfe.getXmlRetornoNFS(numNota, c));
                                sw.Close();
                                n++;
                            }
                        }
                    }
                    // No message appears when none of the checked rows matched a case above.
                    if (n > 0)
                        MessageBox.Show(Convert.ToString(n) + " Notas Salvas!");

                }

            }
            catch (Exception e1)
            {
                MessageBox.Show("Erro menuFormatoRemessa_Click() - " + e1.Message);
            }

        }

        /// <summary>
        /// Checks every row; the checked rows are the input for status query, save and batch print.
        /// </summary>
        private void btnMarkAllNfe_Click(object sender, EventArgs e)
        {
            if (lstNotas.Items.Count > 0)
            {
                for (int i = 0; i < lstNotas.Items.Count; i++)
                {
                    lstNotas.Items[i].Checked = true;
                }

            }
        }

        /// <summary>
        /// Unchecks every row, the reverse of btnMarkAllNfe_Click.
        /// </summary>
        private void btnUmarkAllNfe_Click(object sender, EventArgs e)
        {
            if (lstNotas.Items.Count > 0)
            {
                for (int i = 0; i < lstNotas.Items.Count; i++)
                {
                    lstNotas.Items[i].Checked = false;

                }
            }
        }

        /// <summary>
        /// Sends each checked row to zeraDataImpressaoNFE or zeraDataImpressaoNFS after a Yes
        /// confirmation; this handler starts no printing itself. Any type other than NFE or NFCE
        /// goes to the NFS call.
        /// </summary>
        private void btnImprimirIntervaloNotas_Click(object sender, EventArgs e)
        {
            BraroLio.regConfig c = BraroLio.registros.getConfs();
            // This tests for any rows, not checked ones; with none checked the message reports 0.
            if (lstNotas.Items.Count == 0)
            {
                MessageBox.Show("Selecione as notas que deseja reimprimir!");
                return;
            }

            DialogResult dr = MessageBox.Show("Deseja imprimir as notas selecionadas?", "Pergunta", MessageBoxButtons.YesNo);
            if (dr == DialogResult.Yes)
            {
                // n counts every checked row, of either type.
                int n = 0;
                for (int i = 0; i < lstNotas.Items.Count; i++)
                {
                    String dirToSave_ = dirToSave.SelectedPath;
                    if (lstNotas.Items[i].Checked)
                    {
                        if (lstNotas.Items[i].SubItems[1].Text.Equals("NFE") || lstNotas.Items[i].SubItems[1].Text.Equals("NFCE"))
                        {
                            n++;
                            BraroLio.dbNfe.zeraDataImpressaoNFE(lstNotas.Items[i].SubItems[0].Text, c);
                        }
                        else
                        {
                            n++;
                            BraroLio.dbNfe.zeraDataImpressaoNFS(lstNotas.Items[i].SubItems[0].Text, c);
                        }
                    }
                }
                MessageBox.Show(n.ToString() + " notas enviadas para impressão!");
            }
        }

        private void menuFormatoRemessa_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// For each checked row, writes the signed XML from its first "&lt;NFe" onward to
        /// &lt;key&gt;.xml in the chosen folder, with "&lt;/enviNFe&gt;" and every newline removed.
        /// If "&lt;NFe" is not found, IndexOf gives -1 and Substring throws; the catch shows the
        /// error, and files written for earlier rows remain.
        /// </summary>
        private void menuFormatoSpeed_Click(object sender, EventArgs e)
        {
            BraroLio.regConfig c = BraroLio.registros.getConfs();
            try
            {
                if (lstNotas.Items.Count == 0)
                {
                    MessageBox.Show("Selecione as notas que deseja salvar!");
                    return;
                }

                DialogResult dr = dirToSave.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    for (int i = 0; i < lstNotas.Items.Count; i++)
                    {
                        // The file path is rebuilt from SelectedPath for each row, so the name of
                        // one row does not carry into the next.
                        String dirToSave_ = dirToSave.SelectedPath;
                        if (lstNotas.Items[i].Checked)
                        {
                            dirToSave_ = dirToSave_ + "\\" + lstNotas.Items[i].SubItems[0].Text.Replace("#", "") + ".xml";

                            String file = BraroLio.dbNfe.getXmlAssinadoNotabyIDNota(lstNotas.Items[i].Text, c).Trim();
                            // Here cc is a character index, not a configuration object.
                            int cc = file.IndexOf("<NFe");

                            file = file.Substring(cc, file.Length - cc);
                            file = file.Replace("</enviNFe>", "");
                            file = file.Replace("\n", "");
                            StreamWriter sw = new StreamWriter(dirToSave_);
                            sw.WriteLine(file);
                            sw.Close();
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                MessageBox.Show("Erro menuFormatoSpeed_Click() - " + e1.Message);
            }
        }

        /// <summary>
        /// Queues the selected note for sending by email to an address typed by the user. Only
        /// cStat 100 or 101 is accepted. NFE and NFCE rows go to insertNFEParaEnvioEmail and all
        /// other types to insertNFSParaEnvioEmail, and the returned bool picks the message.
        /// </summary>
        private void btnEnviaNotaMail_Click(object sender, EventArgs e)
        {
            if (lstNotas.SelectedIndices.Count == 0)
            {
                MessageBox.Show("Selecione uma nota!");
                return;
            }

            String stStatus = lstNotas.SelectedItems[0].SubItems[4].Text.Trim();

            // The status test runs before the address prompt, so no prompt appears for notes that
            // cannot be sent.
            if (!stStatus.Equals("100") && !stStatus.Equals("101"))
            {
                MessageBox.Show("Nota não autorizada o uso pelo SEFAZ.\nImpossível Enviar XML!");
                return;
            }

            String nota = lstNotas.SelectedItems[0].Text;

            // InputBox returns an empty string when cancelled, so cancelling and a blank entry
            // both leave through the check below with nothing queued.
            String input = Interaction.InputBox("Digite o Email", "Enviar nota por Email", "");

            String tipoNota = lstNotas.SelectedItems[0].SubItems[1].Text;

            BraroLio.regConfig c = BraroLio.registros.getConfs();

            // The address is not checked beyond being non-blank after trimming.
            if (input.Trim().Length > 0)
            {
                if (tipoNota.Equals("NFE") || tipoNota.Equals("NFCE"))
                {
                    if (BraroLio.dbNfe.insertNFEParaEnvioEmail(nota, input, c.servidor_, Convert.ToString(c.porta_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_))
                        MessageBox.Show("A Nota será enviada automaticamente");
                    else
                        MessageBox.Show("Erro ao tentar reenviar a nota!");
                }
                else
                {
                    if (BraroLio.dbNfe.insertNFSParaEnvioEmail(nota, input, c.servidor_, Convert.ToString(c.porta_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_))
                        MessageBox.Show("A Nota será enviada automaticamente");
                    else
                        MessageBox.Show("Erro ao tentar reenviar a nota!");
                }
            }


        }

        /// <summary>
        /// Opens the correction-letter viewer as a modal dialog; no profile flag is checked here.
        /// </summary>
        private void visualizarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BraroLio.fVisualizaCCe c = new BraroLio.fVisualizaCCe();
            c.ShowDialog();
        }

        /// <summary>
        /// Requires the resnfensu profile flag before opening the NSU dialog.
        /// </summary>
        private void ultimosNSUToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!BraroLio.fLogin.perfil.resnfensu)
            {
                MessageBox.Show("Você não tem permissão para acessar este módulo!");
                return;
            }

            BraroLio.fUltimosNSU f = new BraroLio.fUltimosNSU();
            f.ShowDialog();
        }

        /// <summary>
        /// The new form is stored in the static fc_ field for as long as its modal dialog is open,
        /// then disposed and set back to null, so fc_ refers to a form only during that time.
        /// </summary>
        private void listagemToolStripMenuItem_Click(object sender, EventArgs e)
        {            
            BraroLio.fManifestacaoDestinatario.fc_ = new BraroLio.fManifestacaoDestinatario();
            BraroLio.fManifestacaoDestinatario.fc_.ShowDialog();
            BraroLio.fManifestacaoDestinatario.fc_.Dispose();
            BraroLio.fManifestacaoDestinatario.fc_ = null;
        }

        /// <summary>
        /// Requires the emailacess profile flag. btnRefresh_Click is called before ShowDialog so
        /// the queue is already filled when the dialog appears; the form is disposed after it
        /// closes.
        /// </summary>
        private void filaDeEmailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!BraroLio.fLogin.perfil.emailacess)
            {
                MessageBox.Show("Você não tem permissão para acessar este módulo!");
                return;
            }

            BraroLio.fVisualizaFilaEmails ne = new BraroLio.fVisualizaFilaEmails();
            ne.btnRefresh_Click(sender, e);
            ne.ShowDialog();
            ne.Dispose();
        }

        private void usuáriosToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Only administrators may open the user profile list; the using block disposes the dialog
        /// when it closes.
        /// </summary>
        private void listagemToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (!BraroLio.fLogin.perfil.isAdmin())
            {
                MessageBox.Show("Somente administradores podem acessar este módulo!");
                return;
            }

            using (BraroLio.fPerfilUser fpu = new BraroLio.fPerfilUser())
            {
                fpu.ShowDialog();
                fpu.Dispose();
            }
        }

        /// <summary>
        /// Only administrators may start the external program with " configurar=1"; Process.Start
        /// returns without waiting for it to finish.
        /// </summary>
        private void configuraçõesDeDanfeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!BraroLio.fLogin.perfil.isAdmin())
            {
                MessageBox.Show("Somente administradores podem acessar este módulo!");
                return;
            }
            String comando = Application.StartupPath + "\\danfe\\unidanfe.exe";
            String parametros = " configurar=1";
            System.Diagnostics.Process p = System.Diagnostics.Process.Start(comando, parametros);
        }

        /// <summary>
        /// Opens the contingency correction dialog only when the typed text equals the configured
        /// password exactly, with case counting; any other text shows a message.
        /// </summary>
        private void correçõesDeContigênciaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            String input = Interaction.InputBox("Informe a Senha", "Recurso restrito", "", 100, 100);
            // The password is the senhaRestrita setting of SybeRa.exe.config, read from beside this
            // program whichever process hosts it.
            String senha = System.Configuration.ConfigurationManager.OpenExeConfiguration(typeof(fMonitorPrincipal).Assembly.Location).AppSettings.Settings["senhaRestrita"].Value;
            // The comparison is ordinal and exact, with no trimming of the typed text.
            if (input.Equals(senha))
            {
                BraroLio.fCorrigeContigencia f = new BraroLio.fCorrigeContigencia();
                f.ShowDialog();
            }
            else
                MessageBox.Show("Senha Incorreta!");
                                   
        }

        /// <summary>
        /// Each of the four radio handlers saves the ordering. CheckedChanged fires on both the
        /// button that becomes checked and the one that is cleared, so one click can save more than
        /// once; each save reads all four buttons.
        /// </summary>
        private void rbChave_CheckedChanged(object sender, EventArgs e)
        {
            gravaOrdenacaoPesquisa();
        }

        private void rbData_CheckedChanged(object sender, EventArgs e)
        {
            gravaOrdenacaoPesquisa();
        }

        private void rbCrescente_CheckedChanged(object sender, EventArgs e)
        {
            gravaOrdenacaoPesquisa();
        }

        private void rbDecrescente_CheckedChanged(object sender, EventArgs e)
        {
            gravaOrdenacaoPesquisa();
        }

        /// <summary>
        /// Clicking a new column sorts it ascending; clicking the same column again switches
        /// between ascending and descending. Example: clicking column 2 twice gives Ascending and
        /// then Descending. sortColumn starts at -1, so the first click on any column counts as
        /// new.
        /// </summary>
        private void lstNotas_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column != sortColumn)
            {
                sortColumn = e.Column;
                lstNotas.Sorting = SortOrder.Ascending;                
            }
            else
            {                
                if (lstNotas.Sorting == SortOrder.Ascending)
                    lstNotas.Sorting = SortOrder.Descending;
                else
                    lstNotas.Sorting = SortOrder.Ascending;
            }

            // Sort() here still uses the comparer left by the previous click; assigning the new
            // ListViewItemCompare on the next line makes the ListView sort again by the clicked
            // column and the chosen order.
            lstNotas.Sort();
            this.lstNotas.ListViewItemSorter = new BraroLio.ListViewItemCompare(e.Column, lstNotas.Sorting);
        }

        /// <summary>
        /// A right click shows the context menu at the cursor, converted to screen coordinates, but
        /// only while some row is selected. The click need not land on that row.
        /// </summary>
        private void lstNotas_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (lstNotas.SelectedItems.Count > 0)
                {
                    this.CMS.Show(lstNotas.PointToScreen(new Point(e.X, e.Y)));
                }

            }
        }

        /// <summary>
        /// Copies the selected key to the clipboard as text, with "#NFe" removed; without a
        /// selection nothing is copied.
        /// </summary>
        private void copiarChaveDaNotaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(lstNotas.SelectedItems.Count > 0)
                Clipboard.SetData(DataFormats.Text, lstNotas.SelectedItems[0].SubItems[0].Text.Replace("#NFe", ""));
        }
    }


}
