using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;
using BraroLio;

namespace ArtNFsDanfe
{
    /// <summary>
    /// The NFS-e's printed document, drawn from its row in NFS_CAB_IMP (filled by
    /// dbNfe.importaXmlNfsToImpressao).
    /// </summary>
    public class NFs_Danfe
    {
        /// <summary>
        /// Money is printed in Brazilian format: "1234.5" in the row becomes "1.234,50".
        /// </summary>
        private static readonly CultureInfo ptBR = CultureInfo.GetCultureInfo("pt-BR");
        private DataRow nota;
        // Lines of the document; a line starting with '#' is a section title.
        private List<string> linhas;
        private int proximaLinha;
        private bool emPontos;

        /// <summary>
        /// Prints the NFS-e of the RPS to the printer named (the default one when empty), or shows
        /// its preview when imprimir is false.
        /// </summary>
        public void printNFs(string servidor, string banco, string usuario, string senha, int porta, string protocoloBanco,
            int numeroRps, int serie, int tipo, string impressora, bool imprimir, int copias)
        {
            Mysql db = new Mysql(servidor, porta.ToString(), banco, usuario, senha, protocoloBanco);
            DataTable tabela = new DataTable();
            try
            {
                OdbcCommand cmd = db.getStatement("SELECT * FROM NFS_CAB_IMP WHERE NUMERO_RPS = ? AND SERIE = ? AND TIPO = ?");
                cmd.Parameters.Add("@NUMERO_RPS", OdbcType.Int).Value = numeroRps;
                cmd.Parameters.Add("@SERIE", OdbcType.Int).Value = serie;
                cmd.Parameters.Add("@TIPO", OdbcType.Int).Value = tipo;
                using (OdbcDataAdapter da = new OdbcDataAdapter(cmd))
                    da.Fill(tabela);
            }
            finally
            {
                // The connection is closed even when the query fails.
                db.close();
            }

            // Without the row there is nothing to draw, so nothing is printed or previewed.
            if (tabela.Rows.Count == 0)
                throw new Exception("NFS_CAB_IMP sem o RPS " + numeroRps + " série " + serie + " tipo " + tipo);
            nota = tabela.Rows[0];
            linhas = montaLinhas();
            // Points are used only on the printer. The preview keeps the default unit (see
            // imprimePagina).
            emPontos = imprimir;

            PrintDocument doc = new PrintDocument();
            doc.DocumentName = "NFS-e " + campo("NUMERO_NOTA");
            // A null or blank name leaves the default printer selected.
            if (impressora != null && impressora.Trim().Length > 0)
                doc.PrinterSettings.PrinterName = impressora.Trim();
            // Copies must be at least 1. When printing with copias of zero or less, nothing is
            // printed at all.
            doc.PrinterSettings.Copies = (short)Math.Max(copias, 1);
            doc.BeginPrint += new PrintEventHandler(iniciaImpressao);
            doc.PrintPage += new PrintPageEventHandler(imprimePagina);

            if (!imprimir)
            {
                using (PrintPreviewDialog preview = new PrintPreviewDialog())
                {
                    preview.Document = doc;
                    preview.ShowDialog();
                }
            }
            else if (copias > 0)
                doc.Print();
        }

        private string campo(string coluna)
        {
            // A missing column reads as empty, and so does a database null. The document then
            // prints with blanks instead of failing.
            return nota.Table.Columns.Contains(coluna) ? nota[coluna].ToString().Trim() : "";
        }

        private string valor(string coluna)
        {
            double v;
            // Values are stored with a dot decimal and shown with two decimals. Text that does not
            // parse is printed as it stands.
            return double.TryParse(campo(coluna), NumberStyles.Any, CultureInfo.InvariantCulture, out v) ? v.ToString("N2", ptBR) : campo(coluna);
        }

        private List<string> montaLinhas()
        {
            List<string> l = new List<string>();
            l.Add("#NOTA FISCAL DE SERVIÇOS ELETRÔNICA - NFS-e");
            l.Add("Número: " + campo("NUMERO_NOTA") + "    Emissão: " + campo("DATA_EMISSAO") + "    Código de verificação: " + campo("CODIGO_VERIFICACAO_AUTENTICIDADE"));
            l.Add("RPS: " + campo("NUMERO_RPS") + "    Série: " + campo("SERIE") + "    Tipo: " + campo("TIPO") + "    Emissão do RPS: " + campo("DATA_EMISSAO_RPS"));
            l.Add("#PRESTADOR DE SERVIÇOS");
            l.Add(campo("RAZAO_PRESTADOR") + (campo("FANTASIA_PRESTADOR").Length > 0 ? " (" + campo("FANTASIA_PRESTADOR") + ")" : ""));
            l.Add("CPF/CNPJ: " + campo("CPFCNPJ_PRESTADOR") + "    Inscrição municipal: " + campo("INSCRICAO_PRESTADOR"));
            l.Add(campo("ENDERECO_PRESTADOR") + ", " + campo("NUMERO_PRESTADOR") + " " + campo("COMPLEMENTO_PRESTADOR") + " - " + campo("BAIRRO_PRESTADOR"));
            l.Add(campo("CIDADE_PRESTADOR") + "/" + campo("UF_PRESTADOR") + "    CEP: " + campo("CEP_PRESTADOR") + "    E-mail: " + campo("EMAIL_PRESTADOR"));
            l.Add("#TOMADOR DE SERVIÇOS");
            l.Add(campo("NOME_TOMADOR"));
            l.Add("CPF/CNPJ: " + campo("CPFCNPJ_TOMADOR") + "    Inscrição municipal: " + campo("INSCRICAOMUNICIPAL_TOMADOR") + "    Inscrição estadual: " + campo("INSCRICAOESTATUDAL_TOMADOR"));
            l.Add(campo("ENDERECO_TOMADOR") + ", " + campo("NUMERO_TOMADOR") + " " + campo("COMPLEMENTO_TOMADOR") + " - " + campo("BAIRRO_TOMADOR"));
            l.Add(campo("CIDADE_TOMADOR") + "/" + campo("UF_TOMADOR") + "    CEP: " + campo("CEP_TOMADOR") + "    E-mail: " + campo("EMAIL_TOMADOR"));
            if (campo("RAZAOSOCIAL_INTERMEDIARIO").Length > 0)
            {
                l.Add("#INTERMEDIÁRIO DE SERVIÇOS");
                l.Add(campo("RAZAOSOCIAL_INTERMEDIARIO") + "    CPF/CNPJ: " + campo("CPFCNPJ_INTERMEDIARIO") + "    Inscrição municipal: " + campo("INSCRICAOMUNICIPAL_INTERMEDIARIO"));
            }
            l.Add("#DISCRIMINAÇÃO DOS SERVIÇOS");
            // Each line of DISCRIMINACAO becomes its own document line. CRLF is reduced to LF
            // first so no '\r' is left in the text. A line here that starts with '#' prints as a
            // title.
            l.AddRange(campo("DISCRIMINACAO").Replace("\r\n", "\n").Split('\n'));
            l.Add("Item da lista: " + campo("ITEM_LISTA_SERVICO") + "    CNAE: " + campo("CODIGO_CNAE") + "    Tributação municipal: " + campo("CODIGO_TRIBUTACAO_MUNICIPIO"));
            l.Add("Natureza da operação: " + campo("NATUREZA_OPERACAO_DESC") + "    ISS retido: " + campo("ISS_RETIDO_DESC"));
            l.Add("#VALORES");
            l.Add("Serviços: " + valor("VALOR_SERVICOS") + "    Deduções: " + valor("VALOR_DEDUCOES") + "    Desconto incondicionado: " + valor("DESCONTO_INCONDICIONADO") + "    Desconto condicionado: " + valor("DESCONTO_CONDICIONADO"));
            l.Add("PIS: " + valor("VALOR_PIS") + "    COFINS: " + valor("VALOR_COFINS") + "    INSS: " + valor("VALOR_INSS") + "    IR: " + valor("VALOR_IR") + "    CSLL: " + valor("VALOR_CSLL") + "    Outras retenções: " + valor("OUTRAS_RETENCOES"));
            l.Add("Base de cálculo: " + valor("BASE_CALCULO") + "    Alíquota: " + valor("ALIQUOTA") + "    ISS: " + valor("VALOR_ISS") + "    ISS retido: " + valor("VALOR_ISS_RETIDO"));
            // The '#' prints the net value in the title font.
            l.Add("#VALOR LÍQUIDO DA NOTA: R$ " + valor("VALOR_LIQUIDO_NFS"));
            if (campo("OUTRAS_INFORMACOES").Length > 0)
            {
                l.Add("#OUTRAS INFORMAÇÕES");
                l.Add(campo("OUTRAS_INFORMACOES"));
            }
            return l;
        }

        private void iniciaImpressao(object sender, PrintEventArgs e)
        {
            // Reset at each BeginPrint, so every run starts from the first line, whether it is a
            // preview render or a real print.
            proximaLinha = 0;
        }

        private void imprimePagina(object sender, PrintPageEventArgs e)
        {
            RectangleF area = e.MarginBounds;
            // A printer page is drawn in points (the margins come in hundredths of an inch): Mono's print
            // surface takes its default unit for points, while its preview draws text only in that default unit.
            if (emPontos)
            {
                e.Graphics.PageUnit = GraphicsUnit.Point;
                // Margins come in hundredths of an inch and a point is 1/72 inch. For example, 100
                // becomes 72.
                area = new RectangleF(area.X * 0.72f, area.Y * 0.72f, area.Width * 0.72f, area.Height * 0.72f);
            }
            float y = area.Top;
            using (Font normal = new Font(FontFamily.GenericSansSerif, 9f))
            using (Font titulo = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold))
            {
                while (proximaLinha < linhas.Count)
                {
                    string texto = linhas[proximaLinha];
                    // The '#' only marks the font and is not printed.
                    Font fonte = texto.StartsWith("#") ? titulo : normal;
                    if (fonte == titulo)
                        texto = texto.Substring(1);
                    // Height is measured wrapped to the area width. Titles get 8 extra units, 6 of
                    // which go above the title; normal lines get 2.
                    float altura = e.Graphics.MeasureString(texto, fonte, (int)area.Width).Height + (fonte == titulo ? 8 : 2);
                    // A line that does not fit goes to the next page, unless the page is still empty.
                    if (y + altura > area.Bottom && y > area.Top)
                    {
                        // proximaLinha still points at the line that did not fit, so the next page
                        // starts with it.
                        e.HasMorePages = true;
                        return;
                    }
                    // The box reaches the page's foot: under Mono a box of just the measured height draws nothing.
                    e.Graphics.DrawString(texto, fonte, Brushes.Black, new RectangleF(area.Left, y + (fonte == titulo ? 6 : 0), area.Width, area.Bottom - y));
                    y += altura;
                    proximaLinha++;
                }
            }
            // This is reached only after every line has been drawn.
            e.HasMorePages = false;
        }
    }
}
