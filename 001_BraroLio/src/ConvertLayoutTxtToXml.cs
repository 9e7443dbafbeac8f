/*
 * Converts between a pipe-delimited text layout and electronic-invoice XML. convertTxtNfeToXml
 * reads one record per line, dispatches on the first field to ConvertNfe builders, and keeps the
 * latest group nodes in locals so later child records attach to them. The other convert methods
 * build cancellation, number-voiding, correction-letter and service-invoice XML from
 * fixed-position or tagged text. Every text line first passes through RemoveCaracteresInvalidos,
 * and most outputs go to cfg.dirInput_ as a .tmp file that is renamed once written.
 * convertNfeToTxt goes the other way: Trata methods each consume a group from one shared XmlReader
 * and append records to one string.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace BraroLio
{
  /// <summary>
  /// Instances keep only the schema-validation results and the split separator. Each convert method
  /// opens its own reader and builds its document in locals, so nothing carries over from one
  /// conversion to the next except isValid and errosSchema.
  /// </summary>
  public class ConvertLayoutTxtToXml
  {
    /// <summary>
    /// Starts true and is set to false by MyValidationEventHandler on the first validation event.
    /// No member of this class sets it back, so it covers every validation run on this instance
    /// since it was created.
    /// </summary>
    private Boolean isValid = true;
    /// <summary>
    /// Collects the message of each validation event, one per line, in the order the events arrive.
    /// Like isValid, it is never cleared here.
    /// </summary>
    private string errosSchema = "";

    /// <summary>
    /// Used with Split(string[], StringSplitOptions.None), which keeps empty fields, so each value
    /// stays at its fixed position. For example "HP18|a||c" splits into four fields, the third one
    /// empty.
    /// </summary>
    private String[] st = new String[1] { "|" };

    /// <summary>
    /// Returns the line with accented letters folded to plain ones and some symbols replaced. Each
    /// replacement runs on the result of the previous one and maps one character to one character,
    /// so the returned text has the same length as the input. For example "Ação &amp; Cia" comes
    /// back as "Acao e Cia". On any exception, including a null line, it logs and returns null.
    /// </summary>
    public string RemoveCaracteresInvalidos(string line)
    {
      string convertLine = line;
      try
      {

        // Uppercase Ç and the a-family keep their case, and lowercase ç and a forms stay
        // lowercase. The lowercase accented e, i, o and u forms listed below map to the uppercase
        // letters written, so "é" becomes "E", not "e".
        convertLine = convertLine.Replace("Ç", "C");
        convertLine = convertLine.Replace("ç", "c");

        convertLine = convertLine.Replace("Ã", "A");
        convertLine = convertLine.Replace("Â", "A");
        convertLine = convertLine.Replace("Á", "A");
        convertLine = convertLine.Replace("À", "A");

        convertLine = convertLine.Replace("ã", "a");
        convertLine = convertLine.Replace("â", "a");
        convertLine = convertLine.Replace("á", "a");
        convertLine = convertLine.Replace("à", "a");

        convertLine = convertLine.Replace("Ê", "E");
        convertLine = convertLine.Replace("É", "E");
        convertLine = convertLine.Replace("È", "E");

        convertLine = convertLine.Replace("ê", "E");
        convertLine = convertLine.Replace("é", "E");
        convertLine = convertLine.Replace("è", "E");

        convertLine = convertLine.Replace("Î", "I");
        convertLine = convertLine.Replace("Í", "I");
        convertLine = convertLine.Replace("Ì", "I");

        convertLine = convertLine.Replace("î", "I");
        convertLine = convertLine.Replace("í", "I");
        convertLine = convertLine.Replace("ì", "I");

        convertLine = convertLine.Replace("Õ", "O");
        convertLine = convertLine.Replace("Ô", "O");
        convertLine = convertLine.Replace("Ó", "O");
        convertLine = convertLine.Replace("Ò", "O");

        convertLine = convertLine.Replace("õ", "O");
        convertLine = convertLine.Replace("ô", "O");
        convertLine = convertLine.Replace("ó", "O");
        convertLine = convertLine.Replace("ó", "O");

        convertLine = convertLine.Replace("Û", "U");
        convertLine = convertLine.Replace("Ú", "U");
        convertLine = convertLine.Replace("Ù", "U");

        convertLine = convertLine.Replace("û", "U");
        convertLine = convertLine.Replace("ú", "U");
        convertLine = convertLine.Replace("ú", "U");

        // Standalone accent marks become a space instead of being removed, which keeps the
        // one-for-one length rule; "a~b" becomes "a b".
        convertLine = convertLine.Replace("~", " ");
        convertLine = convertLine.Replace("^", " ");
        convertLine = convertLine.Replace("´", " ");
        convertLine = convertLine.Replace("`", " ");

        // §, ª, º and ° also become spaces, so "n° 5" turns into "n  5" with two spaces. Trim in
        // the callers removes such spaces only at the ends of a line.
        convertLine = convertLine.Replace("§", " ");
        convertLine = convertLine.Replace("ª", " ");
        convertLine = convertLine.Replace("º", " ");
        convertLine = convertLine.Replace("°", " ");

        // The ampersand becomes the letter 'e', so no ampersand reaches the XML from a text field;
        // "P&D" becomes "PeD".
        convertLine = convertLine.Replace("&", "e");

        // Line breaks become spaces, so the cleaned text never contains one. Lines from ReadLine
        // hold none, but the cancellation readers also pass the justification text through here a
        // second time.
        convertLine = convertLine.Replace("\n", " ");
        convertLine = convertLine.Replace("\r", " ");

        // '#' becomes a space, so no value read from a text file can contain the '#' that this
        // class puts in front of the keys it passes to dbNfe.
        convertLine = convertLine.Replace("#", " ");

        return convertLine;
      }
      catch (Exception eg)
      {
        // The log carries the line as received, before any replacement.
        Logs.addLog("ConvertLayoutTxtToXml", "RemoveCaracteresInvalidos()", eg.Message, null, null, line);
        return null;
      }
    }

    // Converte o valor em texto XML (escapa <, >, &, aspas e apóstrofo)
    private static string textoXml(string valor)
    {
      // A null value yields an empty string, so optional fields give empty elements instead of
      // failing in concatenation. For example "A<B & C" comes back as "A&lt;B &amp; C".
      return valor == null ? "" : System.Security.SecurityElement.Escape(valor);
    }

    /// <summary>
    /// Deletes each file in cfg.dirInput_ whose name matches "*" + cnpj + "*" + nNF + "*-nfe.xml".
    /// For cnpj "12345678000199" and nNF "000000123" the pattern is
    /// *12345678000199*000000123*-nfe.xml. Errors are logged with the file last tried and are not
    /// rethrown, so the caller goes on to save its own file.
    /// </summary>
    public static void removeNotaDeEmissaoNormal(string cnpj, string nNF, Configs cfg)
    {
      // Stays "" if GetFiles itself fails, and the log then names no file.
      string file = "";
      try
      {
        // GetFiles searches only the top folder. A missing folder throws into the catch below.
        string[] nfe = Directory.GetFiles(cfg.dirInput_, "*" + cnpj + "*" + nNF + "*-nfe.xml");
        foreach (string nfe1 in nfe)
        {
          file = nfe1;
          // The existence check skips a file that disappeared between the listing and this delete.
          if (File.Exists(nfe1))
            File.Delete(nfe1);
        }
      }
      catch (Exception exp)
      {
        // (char)10 is the line feed; replacing it keeps the logged message on one line.
        string msg = exp.Message.Replace((char)10, ' ');
        Logs.addLog("ConvertLayoutTxtToXml", "removeNotaDeEmissaoNormal", msg, cfg, null, file);
      }
    }

    /// <summary>
    /// Cria o arquivo XML da NF-e
    /// </summary>
    /// <param name="input">Arquivo de Origem</param>
    public string convertTxtNfeToXml(string input)
    {
      // Records depend on earlier ones. A must come before the others because it sets versaoTxt,
      // infNFe and cert. B sets identificacao and the values that later name the file. Each child
      // record attaches to the node its parent record left in a local, so a missing parent leaves
      // that local null, the child throws, and the catch handles it.
      StreamReader txtFile = null;
      string line = null;
      string nNF = null;
      string IdNota = null;
      string numeroSerieDocFiscal = "";
      string modelo = null;
      string versaoTxt = null;
      // Defaults to "1", so a file without a B record is named with the -nfe.xml suffix and modelo
      // is never read.
      string tpNFF = "1";
      // Starts as "" so the Trim().Equals("3.10.1") checks run safely even before a B record.
      string layout = "";

      // Every node is created from this one document, which the ConvertNfe builders receive,
      // because XmlNode.AppendChild rejects nodes owned by another document.
      XmlDocument xml = new XmlDocument();
      Configs cfg = Configs.getConfs();
      // Group nodes kept across loop iterations. A parent record sets one, and the following child
      // records attach to whatever it last held, so a second parent record redirects every later
      // child to the new group.
      XmlNode nfe = null, infNFe = null;
      XmlAttribute attribute = null;
      Certificado cert = null;
      XmlNode identificacao = null, emitente = null, destinatario = null, local_retirada = null, local_entrega = null;
      XmlNode total = null, transporte = null, transportador = null, vol = null, cobr = null, pag = null, infAdic = null;
      XmlNode detProd = null, tagAtual = null, declaracaoImportacao = null;
      XmlNode grupoProduto = null, impostoProd = null, icms = null, icmsUfDest = null, ipi = null, ipiTrib = null;
      XmlNode pis = null, cofins = null;
      // Pending between records. The flushes at the next H and at W are the only places it is
      // attached, so the last item gets its text when W arrives, and a file with no W never
      // attaches it.
      XmlElement infAdProd = null;
      XmlNode pessoasAutorizadasOperacao = null;
      XmlNode exportacaoItem = null;
      XmlNode combustivel = null;
      XmlNode tributosDevolvidos = null;
      XmlNode pisOutras = null;
      XmlNode cofinsOutras = null;

      try
      {
        // Abre o .txt a ser convertido
        txtFile = new StreamReader(input, Encoding.Default);

        // The root NFe gets its xmlns as an ordinary attribute. After the loop the whole document
        // is rebuilt from its text by the InnerXml assignment.
        nfe = xml.CreateNode(XmlNodeType.Element, "NFe", "");
        attribute = xml.CreateAttribute("xmlns");
        attribute.InnerText = "http://www.portalfiscal.inf.br/nfe";
        nfe.Attributes.Append(attribute);

       

        // ReadLine returns null at end of file, which ends the loop and leaves line null for the
        // code after it.
        while ((line = txtFile.ReadLine()) != null)
        {

          // Trimming before cleaning removes outer spaces from the raw line. Characters that
          // RemoveCaracteresInvalidos turns into spaces are caught by the second Trim below.
          line = line.Trim();
          line = RemoveCaracteresInvalidos(line);

          // Blank lines are skipped, including a line made only of characters that became spaces,
          // such as "#~".
          if (line.Trim().Length == 0) continue;

          // Split('|') keeps empty fields, and a trailing '|' adds a final empty one, so
          // "A|4.00|NFe35...|" gives four fields. Builders index fields by position, and some
          // branches pick a builder by campos.Length, which counts that final empty field. Record
          // ids are compared in upper case, so "c02a" matches "C02A". An id that no branch accepts
          // throws "Parametro Inexistente" and stops the whole file.
          String[] campos = line.Split('|');

          // i01 "REGISTRO MESTRE DA NOTA FISCAL"
          if (campos[0].ToUpper().Trim().Equals("NOTA FISCAL") || campos[0].ToUpper().Trim().Equals("NOTAFISCAL"))
          {
            // The NOTA FISCAL header is accepted in either spelling and changes no state.
            continue;
          }
          // A01 "Grupo de informações da NF-e"
          else if (campos[0].ToUpper().Equals("A"))
          {
            // campos[1] is the layout version and campos[2] the note id. versaoTxt is compared
            // exactly with "2.00" and "4.00"; any other value takes the branches named with 310.
            IdNota = campos[2].Trim();
            versaoTxt = campos[1].Trim();
            // infNFe is the parent of nearly every later group, so a record other than the header
            // that comes before A throws on a null node or on a null versaoTxt.
            infNFe = nfe.AppendChild(ConvertNfe.getAtributos(campos, xml));

            // Takes 14 characters from index 9. With "NFe" followed by the access key, index 9 is
            // the seventh key digit. The slice goes to Configs.getConfigCNPJ and later to
            // removeNotaDeEmissaoNormal as its cnpj argument. An id shorter than 23 characters
            // throws here.
            numeroSerieDocFiscal = IdNota.Substring(9, 14);

            // cert is passed on to the B builders and to getInfoAdicional; it is not checked for
            // null here.
            cert = Configs.getConfigCNPJ(numeroSerieDocFiscal);

          }
          // B01 "Grupo de informações de identificação da NF-e"
          else if (campos[0].ToUpper().Equals("B"))
          {
            // The 4.00 B record puts each of these values one position earlier than the other
            // layouts: nNF at 6 instead of 7, tpNFF at 13 instead of 14, layout at 20 instead of
            // 21, and modelo at 4 instead of 5.
            if (versaoTxt.Equals("4.00"))
            {
              // The number is parsed and zero-padded to nine digits, so "123" becomes "000000123",
              // which is the form removeNotaDeEmissaoNormal searches for. A non-numeric value
              // throws FormatException.
              nNF = Convert.ToInt32(campos[6].Trim()).ToString("D9");
              tpNFF = campos[13].Trim();
              layout = campos[20].Trim();
              modelo = campos[4].Trim();
            }
            else
            {
              nNF = Convert.ToInt32(campos[7].Trim()).ToString("D9");
              tpNFF = campos[14].Trim();
              layout = campos[21].Trim();
              modelo = campos[5].Trim();
            }

            // Versions 2.00 and 4.00 have their own builders; every other version uses the 310
            // one.
            if (versaoTxt.Equals("2.00"))
              identificacao = infNFe.AppendChild(ConvertNfe.getIdentificadores(campos, xml, cert));
            else if (versaoTxt.Equals("4.00"))
              identificacao = infNFe.AppendChild(ConvertNfe.getIdentificadores_400(campos, xml, cert));
            else
              identificacao = infNFe.AppendChild(ConvertNfe.getIdentificadores310(campos, xml, cert));

          }
          // B02 "Grupo de interface com o fisco"
          else if (campos[0].ToUpper().Equals("BA"))
          {
            // BA only opens the referenced-documents section. Its BA02, BA03, BA10 and BA20
            // children append directly to identificacao.
            continue;
          }
          // B02 "Grupo de informações de documentos fiscais referenciados B02 - NF-e"
          else if (campos[0].ToUpper().Equals("BA02"))
          {
            // Appended at the end of identificacao, after whatever the B builder put there.
            tagAtual = identificacao.AppendChild(ConvertNfe.getChaveNFeReferenciadas(campos, xml));
          }
          else if (campos[0].ToUpper().Equals("BA03"))
          {
            tagAtual = identificacao.AppendChild(ConvertNfe.getInfoNFeReferenciadas(campos, xml));
          }
          else if (campos[0].ToUpper().Equals("BA10"))
          {
            tagAtual = identificacao.AppendChild(ConvertNfe.getInfoNFeReferenciadasProdutorRural(campos, xml));
          }
          else if (campos[0].ToUpper().Equals("BA20"))
          {
            tagAtual = identificacao.AppendChild(ConvertNfe.getInfoNFeReferenciadasCupomFiscal(campos, xml));
          }
          // B13 "Informação das NF / NF-e relacionadas à NFC-e emitida em contingência"
          else if (campos[0].ToUpper().Equals("B13"))
          {
            // B13, B14, B20A, B20I and B20J insert right after cMunFG instead of appending. Each
            // goes directly behind cMunFG, so several of them end up in reverse file order: B13 x
            // then B13 y yields cMunFG, y, x. If cMunFG is absent, InsertAfter with a null
            // reference inserts at the start.
            tagAtual = identificacao.SelectSingleNode("cMunFG");
            identificacao.InsertAfter(ConvertNfe.getChaveNFeReferenciadas(campos, xml), tagAtual);
          }
          // B14 "Informação das NF / NF-e relacionadas à NFC-e emitida em contingência"
          else if (campos[0].ToUpper().Equals("B14"))
          {
            tagAtual = identificacao.SelectSingleNode("cMunFG");
            identificacao.InsertAfter(ConvertNfe.getInfoNFeReferenciadas(campos, xml), tagAtual);
          }
          // B20A "Informação das NF de produtor rural referenciadas"
          else if (campos[0].ToUpper().Equals("B20A"))
          {
            tagAtual = identificacao.SelectSingleNode("cMunFG");
            identificacao.InsertAfter(ConvertNfe.getInfoNFeReferenciadasProdutorRural(campos, xml), tagAtual);
          }
          // B20I "Informação de CT-e referenciados"
          else if (campos[0].ToUpper().Equals("B20I"))
          {
            tagAtual = identificacao.SelectSingleNode("cMunFG");
            identificacao.InsertAfter(ConvertNfe.getInfoNFeReferenciadasCTE(campos, xml), tagAtual);
          }
          // B20J "Informação de CF referenciados"
          else if (campos[0].ToUpper().Equals("B20J"))
          {
            tagAtual = identificacao.SelectSingleNode("cMunFG");
            identificacao.InsertAfter(ConvertNfe.getInfoNFeReferenciadasCupomFiscal(campos, xml), tagAtual);
          }
          // C01 "Identificação do emitente da NF-e"
          else if (campos[0].ToUpper().Equals("C"))
          {
            emitente = infNFe.AppendChild(ConvertNfe.getEmitente(campos, xml));
            // tagAtual points at xFant when present, else at xNome, so a later C05 address lands
            // right after the names. C02 and C02A prepend their document number, so it ends up
            // first even though it arrives after C.
            if ((tagAtual = emitente.SelectSingleNode("xFant")) == null)
              tagAtual = emitente.SelectSingleNode("xNome");
          }
          // C02 "CNPJ do Emitente"
          else if (campos[0].ToUpper().Equals("C02"))
            emitente.PrependChild(ConvertNfe.getCNPJEmitente(campos, xml));
          // C02a "CPF do Emitente"
          else if (campos[0].ToUpper().Equals("C02A"))
            emitente.PrependChild(ConvertNfe.getCPFEmitente(campos, xml));
          // C05 "Endereço do Emitente"
          else if (campos[0].ToUpper().Equals("C05"))
            emitente.InsertAfter(ConvertNfe.getEnderEmitente(campos, xml), tagAtual);
          // D "Nota Técnica 2013/05 Identificação do Fisco Emitente de NF-e"
          else if (campos[0].ToUpper().Equals("D"))
          {
            XmlNode fiscoEmitente = infNFe.AppendChild(ConvertNfe.getFiscoEmitente(campos, xml));
          }
          // E01 "Identificação do Destinatário da NF-e"
          else if (campos[0].ToUpper().Equals("E"))
          {
            if (versaoTxt.Equals("2.00"))
              destinatario = infNFe.AppendChild(ConvertNfe.getDestinatario(campos, xml));
            else
              destinatario = infNFe.AppendChild(ConvertNfe.getDestinatario_310(campos, xml, IdNota));
            // tagAtual moves to this xNome, and E05 inserts the address after it, while E02, E03
            // and E03A prepend. E99 and E98 write to dbNfe under "#" + IdNota instead of into the
            // XML. IdNota still carries its NFe prefix here, so the key has the same "#NFe…" form
            // used for isEPECAutorizado after the loop.
            tagAtual = destinatario.SelectSingleNode("xNome");
          }
          // E02 "CNPJ do Destinatário"
          else if (campos[0].ToUpper().Equals("E02"))
            destinatario.PrependChild(ConvertNfe.getCNPJDestinatario(campos, xml));
          // E03 "CPF do Destinatário"
          else if (campos[0].ToUpper().Equals("E03"))
            destinatario.PrependChild(ConvertNfe.getCPFDestinatario(campos, xml));
          // E03A "ID do Destinatário Estrangeiro"
          else if (campos[0].ToUpper().Equals("E03A"))
            destinatario.PrependChild(ConvertNfe.getIdEstrangeiro(campos, xml));
          // E05 "Endereço do Destinatário"
          else if (campos[0].ToUpper().Equals("E05"))
            destinatario.InsertAfter(ConvertNfe.getEnderDestinatario(campos, xml), tagAtual);
          // E99 "Registro de E-Mail do Destinatário (Opcional)"
          else if (campos[0].ToUpper().Equals("E99"))
            dbNfe.insertEMailNota("#" + IdNota, campos[1]);
          // E98 "Impressora Específica na saída de mercadoria (Opcional)"
          else if (campos[0].ToUpper().Equals("E98"))
            dbNfe.insertImpressoraEspecificaToDanfe("#" + IdNota, campos);
          // F01 "Identificação do Local de retirada"
          else if (campos[0].ToUpper().Equals("F"))
          {
            // More than 8 split fields selects the NT2018_05 builder. An F record with seven
            // values and a closing '|' already splits into 9 elements and takes that form. F02 and
            // F02A then prepend their document number to local_retirada.
            if (campos.Length > 8)
              local_retirada = infNFe.AppendChild(ConvertNfe.getDadosLocalRetirada_NT2018_05(campos, xml));
            else
              local_retirada = infNFe.AppendChild(ConvertNfe.getDadosLocalRetirada(campos, xml));
          }
          // F7 "CNPJ do Local de Retirada"
          else if (campos[0].ToUpper().Equals("F02"))
            local_retirada.PrependChild(ConvertNfe.getCNPJLocalRetirada(campos, xml));
          // F7a "CPF do Local de Retirada"
          else if (campos[0].ToUpper().Equals("F02A"))
            local_retirada.PrependChild(ConvertNfe.getCPFLocalRetirada(campos, xml));
          // G01 "Identificação do Local de entrega"
          else if (campos[0].ToUpper().Equals("G"))
          {
            // Same field-count rule for G, and G02 and G02A prepend to local_entrega. Each GA
            // opens a new group, and GA02 and GA03 append to the latest one.
            if (campos.Length > 8)
              local_entrega = infNFe.AppendChild(ConvertNfe.getDadosLocalEntrega_NT2018_05(campos, xml));
            else
              local_entrega = infNFe.AppendChild(ConvertNfe.getDadosLocalEntrega(campos, xml));
          }
          // G7 "CNPJ do Local de Entrega"
          else if (campos[0].ToUpper().Equals("G02"))
            local_entrega.PrependChild(ConvertNfe.getCNPJLocalEntrega(campos, xml));
          // G7a "CPF do Local de Entrega"
          else if (campos[0].ToUpper().Equals("G02A"))
            local_entrega.PrependChild(ConvertNfe.getCPFLocalEntrega(campos, xml));
          // GA "Pessoas autorizadas a acessar o XML"
          else if (campos[0].ToUpper().Equals("GA"))
            pessoasAutorizadasOperacao = infNFe.AppendChild(ConvertNfe.getDadosPessoasAutorizadasAcessarXml(campos, xml));
          else if (campos[0].ToUpper().Equals("GA02"))
            pessoasAutorizadasOperacao.AppendChild(ConvertNfe.getDadosPessoasAutorizadasAcessarXmlCNPJ(campos, xml));
          else if (campos[0].ToUpper().Equals("GA03"))
            pessoasAutorizadasOperacao.AppendChild(ConvertNfe.getDadosPessoasAutorizadasAcessarXmlCPF(campos, xml));
          // H01 "Detalhamento de Produtos e Serviços da NF-e"
          else if (campos[0].ToUpper().Equals("H"))
          {
            // Este if, faz com que seja inserido o produto primeiro e depois a informação adicional. lei da ordem do xml.
            // Ele verifica se o nó já esta pronto ( quando não tem info adicional para ser inserido)
            if (infAdProd != null)
            {
              // Closes the previous item: its pending infAdProd goes after the prod and imposto
              // groups that item has already received.
              detProd.AppendChild((XmlNode)infAdProd);
              infAdProd = null;
            }
            // Each H creates a new det under infNFe. That det becomes the target of I, M, UA and
            // the pending infAdProd.
            if (versaoTxt.Equals("4.00"))
              detProd = infNFe.AppendChild(ConvertNfe.getDetalhamentoServico_400(campos, xml));
            else
              detProd = infNFe.AppendChild(ConvertNfe.getDetalhamentoServico(campos, xml));

            // Aqui ele cria a "node" de 'infAdProd', que só é inserida no item quando vier o próximo "H" ou o "W"
            if (campos[2].Trim().Length > 0)
            {
              infAdProd = xml.CreateElement("infAdProd");
              infAdProd.InnerText = campos[2].Trim();
            }
          }
          // I01 "Produtos e Serviços da NF-e"
          else if (campos[0].ToUpper().Equals("I"))
          {
            // Insere no imposto do item anterior o grupo ICMSUFDest pendente
            if (icmsUfDest != null)
              if (impostoProd != null)
              {
                // At I, impostoProd still refers to the previous item, because this item's M has
                // not arrived. The ICMSUFDest built from that item's NA record is appended there,
                // after every tax group it already holds.
                impostoProd.AppendChild(icmsUfDest);
                icmsUfDest = null;
              }

            // For 2.00 and the 310 layouts, prod is prepended while an infAdProd is pending and
            // appended otherwise. For 4.00 it is always appended.
            if (versaoTxt.Equals("2.00"))
            {
              // Note a baixo que 'detProd' aceita  > 1 'Prod'
              if (infAdProd != null)
                grupoProduto = detProd.PrependChild(ConvertNfe.getProdutoServico(campos, xml));
              else
                grupoProduto = detProd.AppendChild(ConvertNfe.getProdutoServico(campos, xml));
            }
            else if (versaoTxt.Equals("4.00"))
            {
              grupoProduto = detProd.AppendChild(ConvertNfe.getProdutoServico_400(campos, xml));
            }
            else
            {
              // layout comes from the B record. Exactly "3.10.1" selects the 310_1 builder; any
              // other value selects the plain 310 builder.
              if (layout.Trim().Equals("3.10.1"))
              {
                if (infAdProd != null)
                  grupoProduto = detProd.PrependChild(ConvertNfe.getProdutoServico_310_1(campos, xml));
                else
                  grupoProduto = detProd.AppendChild(ConvertNfe.getProdutoServico_310_1(campos, xml));
              }
              else
              {
                if (infAdProd != null)
                  grupoProduto = detProd.PrependChild(ConvertNfe.getProdutoServico_310(campos, xml));
                else
                  grupoProduto = detProd.AppendChild(ConvertNfe.getProdutoServico_310(campos, xml));
              }
            }
          }
          // I05C CEST
          else if (campos[0].ToUpper().Equals("I05C"))
          {
            if (versaoTxt.Equals("4.00"))
            {
              // In 4.00 the builder receives grupoProduto and returns a node that is kept in
              // declaracaoImportacao. In the other versions I05C is handled exactly like I18.
              declaracaoImportacao = ConvertNfe.getSeqXMLCEST_400(campos, xml, grupoProduto);
            }
            else if (versaoTxt.Equals("2.00"))
              declaracaoImportacao = grupoProduto.AppendChild(ConvertNfe.getDeclaracaoDeImportacao(campos, xml));
            else
              declaracaoImportacao = grupoProduto.AppendChild(ConvertNfe.getDeclaracaoDeImportacao310(campos, xml));
          }
          // I18
          else if (campos[0].ToUpper().Equals("I18"))
          {
            // I18 opens an import-declaration group under the current prod. I25 additions and I50
            // export groups attach to whichever group was last stored here, so they need an
            // earlier I05C or I18.
            if (versaoTxt.Equals("2.00"))
              declaracaoImportacao = grupoProduto.AppendChild(ConvertNfe.getDeclaracaoDeImportacao(campos, xml));
            else
              declaracaoImportacao = grupoProduto.AppendChild(ConvertNfe.getDeclaracaoDeImportacao310(campos, xml));
          }
          // I25
          else if (campos[0].ToUpper().Equals("I25"))
          {
            if (versaoTxt.Equals("2.00"))
              declaracaoImportacao.AppendChild(ConvertNfe.getDeclaracaoDeImportacaoAdicoes(campos, xml));
            else
              declaracaoImportacao.AppendChild(ConvertNfe.getDeclaracaoDeImportacaoAdicoes310(campos, xml));
          }
          // I50 "Grupo de informação de exportação"
          else if (campos[0].ToUpper().Equals("I50"))
          {
            // exportacaoItem receives the I52 records that follow.
            exportacaoItem = declaracaoImportacao.AppendChild(ConvertNfe.getGrupoInformacoesExportacaoItem310(campos, xml));
          }
          // I52 detalhamento de exportação indireta
          else if (campos[0].ToUpper().Equals("I52"))
          {
            exportacaoItem.AppendChild(ConvertNfe.getGrupoExportacaoIndireta310(campos, xml));
          }
          else if (campos[0].ToUpper().Equals("I80"))
          {
            // I80 appends to the current prod, as J, K, L and LB do.
            grupoProduto.AppendChild(ConvertNfe.getGrupoRAstro_400(campos, xml));
          }
          // J01 "Informações específicas de produtos veículos novos"
          else if (campos[0].ToUpper().Equals("J"))
          {
            grupoProduto.AppendChild(ConvertNfe.getDetalhamentoEspecificoVeiculosNovos(campos, xml));
          }
          // K01 "Informações específicas de medicamentos"
          else if (campos[0].ToUpper().Equals("K"))
          {
            // In 4.00, more than 3 split fields selects the NT2018_05 medicine builder. The other
            // versions have a single builder.
            if (versaoTxt.Equals("4.00"))
            {
              if (campos.Length > 3)
                grupoProduto.AppendChild(ConvertNfe.getDetalhamentoEspecificoMedicamento_400_NT2018_05(campos, xml));
              else
                grupoProduto.AppendChild(ConvertNfe.getDetalhamentoEspecificoMedicamento_400(campos, xml));
            }
            else
            {
              grupoProduto.AppendChild(ConvertNfe.getDetalhamentoEspecificoMedicamento(campos, xml));
            }
          }
          // L01 "Informações específicas de armamentos"
          else if (campos[0].ToUpper().Equals("L"))
          {
            grupoProduto.AppendChild(ConvertNfe.getDetalhamentoEspecificoArmamento(campos, xml));
          }
          // L101 "Informações específicas combustíveis, Versão 2.0/3.1"
          else if (campos[0].ToUpper().Equals("L01"))
          {
            // L01 and LA both set combustivel, and L105, LA07 and LA11 append to the last one set,
            // so fuel detail records must follow their fuel group within the same item.
            combustivel = grupoProduto.AppendChild(ConvertNfe.getDetalhamentoEspecificoCombustivel(campos, xml));
          }
          // L105
          else if (campos[0].ToUpper().Equals("L105"))
          {
            combustivel.AppendChild(ConvertNfe.getDetalhamentoEspecificoCombustivel_CIDE(campos, xml));
          }
          // LA "Versao 4.00 - Informações específicas combustíveis"
          else if (campos[0].ToUpper().Equals("LA"))
          {
            #region Versao 4.00
            if (versaoTxt.Equals("4.00"))
              combustivel = grupoProduto.AppendChild(ConvertNfe.getDetalhamentoEspecificoCombustivel_400(campos, xml));
            else
              combustivel = grupoProduto.AppendChild(ConvertNfe.getDetalhamentoEspecificoCombustivel310(campos, xml));
            #endregion
          }
          else if (campos[0].ToUpper().Equals("LA07"))
          {
            combustivel.AppendChild(ConvertNfe.getDetalhamentoEspecificoCombustivel_CIDE(campos, xml));
          }
          else if (campos[0].ToUpper().Equals("LA11"))
          {
            combustivel.AppendChild(ConvertNfe.getDetalhamentoEspecificoCombustivelEncerrante_400(campos, xml));
          }
          // L109
          else if (campos[0].ToUpper().Equals("LB"))
          {
            grupoProduto.AppendChild(ConvertNfe.getNumeroRECOPI310(campos, xml));
          }
          // M01 "Tributos incidentes no Produto ou Serviço"
          else if (campos[0].ToUpper().Equals("M"))
          {
            // Each M creates a new imposto, and the item's N, O, P, Q, R, S and U groups attach to
            // it. getImposto also receives versaoTxt.
            impostoProd = detProd.AppendChild(ConvertNfe.getImposto(campos, xml, versaoTxt));
          }
          // N01 "ICMS Normal e ST"
          else if (campos[0].ToUpper().Equals("N"))
            icms = impostoProd.AppendChild(ConvertNfe.getICMS(campos, xml));
          // N02 "Grupo de informações do ICMS Tributada pela Integral - Nota 02"
          else if (campos[0].ToUpper().Equals("N02"))
          {
            // icms is set by N. Each N02 to N10H record appends its group to it and picks the
            // builder by version.
            if (versaoTxt.Equals("4.00"))
              icms.AppendChild(ConvertNfe.getGetICMS00_400(campos, xml));
            else
              icms.AppendChild(ConvertNfe.getGetICMS00(campos, xml));
          }
          // N02 "Grupo de informações do ICMS Tributada pela Integral - Nota 03"
          else if (campos[0].ToUpper().Equals("N03"))
          {
            if (versaoTxt.Equals("4.00"))
              icms.AppendChild(ConvertNfe.getGetICMS10_400(campos, xml));
            else
              icms.AppendChild(ConvertNfe.getGetICMS10(campos, xml));
          }
          // NO4 "Grupo de informações do ICMS Tributada com redução de base de cálculo - Nota 03"
          else if (campos[0].ToUpper().Equals("N04"))
          {
            if (versaoTxt.Equals("2.00"))
              icms.AppendChild(ConvertNfe.getGetICMS20(campos, xml));
            else if (versaoTxt.Equals("4.00"))
              icms.AppendChild(ConvertNfe.getGetICMS20_400(campos, xml));
            else
              icms.AppendChild(ConvertNfe.getGetICMS20_310(campos, xml));
          }
          // N05 "Grupo de informações do ICMS Isenta ou não tributada e com cobrança do ICMS por substituição tributária - Nota 04"
          else if (campos[0].ToUpper().Equals("N05"))
          {
            if (versaoTxt.Equals("2.00"))
              icms.AppendChild(ConvertNfe.getGetICMS30(campos, xml));
            else if (versaoTxt.Equals("4.00"))
              icms.AppendChild(ConvertNfe.getGetICMS30_400(campos, xml));
            else
              icms.AppendChild(ConvertNfe.getGetICMS30_310(campos, xml));
          }
          // N06 "Grupo de informações do ICMS Isenta, não tributada ou diferido  - Nota 05"
          else if (campos[0].ToUpper().Equals("N06"))
          {
            if (versaoTxt.Equals("2.00"))
              icms.AppendChild(ConvertNfe.getGetICMS40(campos, xml));
            else if (versaoTxt.Equals("4.00"))
              icms.AppendChild(ConvertNfe.getGetICMS40_400(campos, xml));
            else
              icms.AppendChild(ConvertNfe.getGetICMS40_310(campos, xml));
          }
          // N07 "Grupo de informações do ICMS com cobrança por substituição tributária, com redução de base de cálculo  - Nota 06"
          else if (campos[0].ToUpper().Equals("N07"))
          {
            if (versaoTxt.Equals("2.00"))
              icms.AppendChild(ConvertNfe.getGetICMS51(campos, xml));
            else if (versaoTxt.Equals("4.00"))
              icms.AppendChild(ConvertNfe.getGetICMS51_400(campos, xml));
            else
              icms.AppendChild(ConvertNfe.getGetICMS51_310(campos, xml));
          }
          // N08 "Grupo de informações do ICMS com cobrança por substituição tributária, com redução de base de cálculo  - Nota 07"
          else if (campos[0].ToUpper().Equals("N08"))
          {
            if (versaoTxt.Equals("4.00"))
            {
              // In 4.00, more than 14 split fields selects the NT2018_05 builder for this group.
              if (campos.Length > 14)
                icms.AppendChild(ConvertNfe.getGetICMS60_400_NT2018_05(campos, xml));
              else
                icms.AppendChild(ConvertNfe.getGetICMS60_400(campos, xml));
            }
            else
            {
              icms.AppendChild(ConvertNfe.getGetICMS60(campos, xml));
            }
          }
          // N09 "Grupo de informações do ICMS Com redução de base de cálculo - Nota 08"
          else if (campos[0].ToUpper().Equals("N09"))
          {
            if (versaoTxt.Equals("2.00"))
              icms.AppendChild(ConvertNfe.getGetICMS70(campos, xml));
            else if (versaoTxt.Equals("4.00"))
              icms.AppendChild(ConvertNfe.getGetICMS70_400(campos, xml));
            else
              icms.AppendChild(ConvertNfe.getGetICMS70_310(campos, xml));
          }
          // N10 "Grupo de informações do ICMS Outros - Nota 09"
          else if (campos[0].ToUpper().Equals("N10"))
          {
            if (versaoTxt.Equals("2.00"))
              icms.AppendChild(ConvertNfe.getGetICMS90(campos, xml));
            else if (versaoTxt.Equals("4.00"))
              icms.AppendChild(ConvertNfe.getGetICMS90_400(campos, xml));
            else
              icms.AppendChild(ConvertNfe.getGetICMS90_310(campos, xml));
          }
          // N10a "Grupo de informações do ICMSPart - Nota 09"
          else if (campos[0].ToUpper().Equals("N10A"))
          {
            icms.AppendChild(ConvertNfe.getGetICMSPART(campos, xml));
          }
          // N10b "Grupo de informações do ICMSST - Nota 09"
          else if (campos[0].ToUpper().Equals("N10B"))
          {
            // More than 16 split fields selects the NT2019_05 builder, in every version.
            if (campos.Length > 16)
              icms.AppendChild(ConvertNfe.getGetICMSST_NT2019_05(campos, xml));
            else
              icms.AppendChild(ConvertNfe.getGetICMSST(campos, xml));

          }
          // N10c "Grupo de informações do ICMSSN101 - Nota 10"
          else if (campos[0].ToUpper().Equals("N10C"))
          {
            icms.AppendChild(ConvertNfe.getGetICMSSN101(campos, xml));
          }
          // N10d "Grupo de informações do ICMSSN102 - Nota 10"
          else if (campos[0].ToUpper().Equals("N10D"))
          {
            icms.AppendChild(ConvertNfe.getGetICMSSN102(campos, xml));
          }
          // N10e "Grupo de informações do ICMSSN201 - Nota 10"
          else if (campos[0].ToUpper().Equals("N10E"))
          {
            if (versaoTxt.Equals("4.00"))
              icms.AppendChild(ConvertNfe.getGetICMSSN201_400(campos, xml));
            else
              icms.AppendChild(ConvertNfe.getGetICMSSN201(campos, xml));
          }
          // N10f "Grupo de informações do ICMSSN202 - Nota 10"
          else if (campos[0].ToUpper().Equals("N10F"))
          {
            if (versaoTxt.Equals("4.00"))
              icms.AppendChild(ConvertNfe.getGetICMSSN202_400(campos, xml));
            else
              icms.AppendChild(ConvertNfe.getGetICMSSN202(campos, xml));
          }
          // N10g "Grupo de informações do ICMSSN500 - Nota 10"
          else if (campos[0].ToUpper().Equals("N10G"))
          {
            if (versaoTxt.Equals("4.00"))
            {
              // Same 14-field rule as N08, applied only in 4.00.
              if (campos.Length > 14)
                icms.AppendChild(ConvertNfe.getGetICMSSN500_400_NT2018_05(campos, xml));
              else
                icms.AppendChild(ConvertNfe.getGetICMSSN500_400(campos, xml));
            }
            else
            {
              icms.AppendChild(ConvertNfe.getGetICMSSN500(campos, xml));
            }
          }
          // N10h "Grupo de informações do ICMSSN900 - Nota 10"
          else if (campos[0].ToUpper().Equals("N10H"))
          {
            if (versaoTxt.Equals("4.00"))
              icms.AppendChild(ConvertNfe.getGetICMSSN900_400(campos, xml));
            else
              icms.AppendChild(ConvertNfe.getGetICMSSN900(campos, xml));
          }
          // NA01 "ICMS Partilha para a UF do Destinatário"
          else if (campos[0].ToUpper().Equals("NA"))
          {
            if (versaoTxt.Equals("4.00"))
              icmsUfDest = ConvertNfe.getICMSUFDest_400(campos, xml);
            else
              icmsUfDest = ConvertNfe.getICMSUFDest(campos, xml);
          }

          // O01 "Grupo de informações do IPI"
          else if (campos[0].ToUpper().Equals("O"))
          {
            // ipi is the parent for O07 and O08. O07 also sets ipiTrib, which the O10 and O11
            // builders receive and fill in place instead of returning a node to append.
            if (versaoTxt.Equals("4.00"))
              ipi = impostoProd.AppendChild(ConvertNfe.getIPI_400(campos, xml));
            else
              ipi = impostoProd.AppendChild(ConvertNfe.getIPI(campos, xml));
          }
          // O07 "Grupo de informações para o IPI - Nota 02"
          else if (campos[0].ToUpper().Equals("O07"))
          {
            if (versaoTxt.Equals("4.00"))
              ipiTrib = ipi.AppendChild(ConvertNfe.getIPITributavel_400(campos, xml));
            else
              ipiTrib = ipi.AppendChild(ConvertNfe.getIPITributavel(campos, xml));
          }
          // O08 "Grupo de informações do  IPI - Nota 03"
          else if (campos[0].ToUpper().Equals("O08"))
            ipi.AppendChild(ConvertNfe.getIPINaoTributavel(campos, xml));
          // O10 "Grupo de informações do  IPI - Nota 04"
          else if (campos[0].ToUpper().Equals("O10"))
            ConvertNfe.getIPITributavel10(campos, xml, ipiTrib);
          // O11 "Grupo de informações do  IPI - Nota 04"
          else if (campos[0].ToUpper().Equals("O11"))
          {
            // O10, O11, Q07, Q10, S07 and S09 pass the parent node to the builder, which adds to
            // it itself. They need an O07, Q05 or S05 earlier in the same item.
            if (versaoTxt.Equals("4.00"))
              ConvertNfe.getIPITributavel11_400(campos, xml, ipiTrib);
            else
              ConvertNfe.getIPITributavel11(campos, xml, ipiTrib);
          }

          // P02 "Grupo de informações de Impostos de Importação"
          else if (campos[0].ToUpper().Equals("P"))
            impostoProd.AppendChild(ConvertNfe.getII(campos, xml));
          // Q01
          else if (campos[0].ToUpper().Equals("Q"))
            pis = impostoProd.AppendChild(ConvertNfe.getPIS(campos, xml));
          // Q02 "Grupo de informações de Impostos de Pis"
          else if (campos[0].ToUpper().Equals("Q02"))
            pis.AppendChild(ConvertNfe.getPISTributadoAliquota(campos, xml));
          // Q03 "Grupo de informações de Impostos de Pis - Nota 02"
          else if (campos[0].ToUpper().Equals("Q03"))
            pis.AppendChild(ConvertNfe.getPISTributadoPorQtde(campos, xml));
          // Q04 "Grupo de informações de Impostos de Pis - Nota 03"
          else if (campos[0].ToUpper().Equals("Q04"))
            pis.AppendChild(ConvertNfe.getPISNaoTributado(campos, xml));
          // Q05 "Grupo de informações de Impostos de Pis - Nota 04"
          else if (campos[0].ToUpper().Equals("Q05"))
            pisOutras = pis.AppendChild(ConvertNfe.getPISOutras(campos, xml));
          // Q07 "Grupo de informações do PIS Outras Operações (Qtde) - Nota 02"
          else if (campos[0].ToUpper().Equals("Q07"))
            ConvertNfe.getPISOutras07(campos, xml, pisOutras);
          // Q10 "Grupo de informações do PIS Outras Operações (Aliquota Mon) - Nota 04"
          else if (campos[0].ToUpper().Equals("Q10"))
            ConvertNfe.getPISOutras10(campos, xml, pisOutras);

          // R01
          else if (campos[0].ToUpper().Equals("R"))
            impostoProd.AppendChild(ConvertNfe.getPISST(campos, xml));

          // S01
          else if (campos[0].ToUpper().Equals("S"))
            cofins = impostoProd.AppendChild(ConvertNfe.getCOFINS(campos, xml));

          else if (campos[0].ToUpper().Equals("S02"))
            cofins.AppendChild(ConvertNfe.getCOFINSAliquota(campos, xml));
            
          else if (campos[0].ToUpper().Equals("S03"))
            cofins.AppendChild(ConvertNfe.getCOFINSQTDE(campos, xml));
            
          else if (campos[0].ToUpper().Equals("S04"))
            cofins.AppendChild(ConvertNfe.getCOFINSNT(campos, xml));

          else if (campos[0].ToUpper().Equals("S05"))
            cofinsOutras = cofins.AppendChild(ConvertNfe.getCOFINSOutras(campos, xml));

          else if (campos[0].ToUpper().Equals("S07"))
            ConvertNfe.getCOFINSOutras07(campos, xml, cofinsOutras);

          else if (campos[0].ToUpper().Equals("S09"))
            ConvertNfe.getCOFINSOutras09(campos, xml, cofinsOutras);

          // U01
          else
            if (campos[0].ToUpper().Equals("U"))
          {
            // U picks its builder by version. UA and UA03 add a returned-tax group directly under
            // det, then an IPI part inside it.
            if (versaoTxt.Equals("2.00"))
              impostoProd.AppendChild(ConvertNfe.getISSQN(campos, xml));
            else
              impostoProd.AppendChild(ConvertNfe.getISSQN_310(campos, xml));
          }


          // UA - Nota técnica 2020/006
          else if (campos[0].ToUpper().Equals("UA"))
            tributosDevolvidos = detProd.AppendChild(ConvertNfe.getTributosDevolvidos_310(campos, xml));

          // UA03 - Nota técnica 2020/006
          else if (campos[0].ToUpper().Equals("UA03"))
            tributosDevolvidos.AppendChild(ConvertNfe.getIPIDevolvido_310(campos, xml));


          else
            // W01
            if (campos[0].ToUpper().Equals("W"))
          {
            // Fecha o último item: informação adicional e ICMSUFDest pendentes
            if (infAdProd != null)
            {
              detProd.AppendChild((XmlNode)infAdProd);
              infAdProd = null;
            }
            if (icmsUfDest != null)
              if (impostoProd != null)
              {
                impostoProd.AppendChild(icmsUfDest);
                icmsUfDest = null;
              }
            // total is the parent for W02, W17 and W23. The W04C, W04E and W04G records are
            // skipped.
            total = infNFe.AppendChild(ConvertNfe.getTotal(campos, xml));

          }
            // W02
            else if (campos[0].ToUpper().Equals("W02"))
          {
            // W02 uses the same version choice as I: 2.00, 4.00, and for the others layout
            // "3.10.1" or the plain 310 builder.
            if (versaoTxt.Equals("2.00"))
            {
              total.AppendChild(ConvertNfe.getTotalICMS(campos, xml));
            }
            else if(versaoTxt.Equals("4.00"))
            {
              total.AppendChild(ConvertNfe.getTotalICMS_400(campos, xml));
            }
            else
            {
              if (layout.Trim().Equals("3.10.1"))
                total.AppendChild(ConvertNfe.getTotalICMS_310_1(campos, xml));
              else
                total.AppendChild(ConvertNfe.getTotalICMS_310(campos, xml));
            }
          }
            // W04c              
            else if (campos[0].ToUpper().Equals("W04C"))
              continue;
            // W04e
            else if (campos[0].ToUpper().Equals("W04E"))
              continue;
            // W04g
            else if (campos[0].ToUpper().Equals("W04G"))
              continue;
            // W17
            else if (campos[0].ToUpper().Equals("W17"))
          {
            // W17 uses the 2.00 builder only for that version. W23 appends retentions with a
            // single builder.
            if (versaoTxt.Equals("2.00"))
              total.AppendChild(ConvertNfe.getTotalISSQN(campos, xml));
            else
              total.AppendChild(ConvertNfe.getTotalISSQN_310(campos, xml));
          }
            // W23
            else if (campos[0].ToUpper().Equals("W23"))
            total.AppendChild(ConvertNfe.getRetencoesDeTributos(campos, xml));
          // X01
          else if (campos[0].ToUpper().Equals("X"))
          {
            // transporte is the parent for X03, X11, X18, X22 and X26. X04 and X05 prepend to the
            // last transportador, and X33 seals append to the last volume.
            transporte = infNFe.AppendChild(ConvertNfe.getTransporte(campos, xml));
          }
          // X03
          else if (campos[0].ToUpper().Equals("X03"))
          {
            if (versaoTxt.Equals("2.00"))
              transportador = transporte.AppendChild(ConvertNfe.getTransportador(campos, xml));
            else
              transportador = transporte.AppendChild(ConvertNfe.getTransportador_310(campos, xml));
          }
          // X04
          else if (campos[0].ToUpper().Equals("X04"))
            transportador.PrependChild(ConvertNfe.getTransportadorCNPJ(campos, xml));
          // X05
          else if (campos[0].ToUpper().Equals("X05"))
            transportador.PrependChild(ConvertNfe.getTransportadorCPF(campos, xml));
          // X11
          else if (campos[0].ToUpper().Equals("X11"))
            transporte.AppendChild(ConvertNfe.getICMSServTranspRetido(campos, xml));
          // X18
          else if (campos[0].ToUpper().Equals("X18"))
            transporte.AppendChild(ConvertNfe.getVeiculo(campos, xml));
          // X22
          else if (campos[0].ToUpper().Equals("X22"))
            transporte.AppendChild(ConvertNfe.getReboque(campos, xml));
          // X26
          else if (campos[0].ToUpper().Equals("X26"))
            vol = transporte.AppendChild(ConvertNfe.getVolumes(campos, xml));
          // X33
          else if (campos[0].ToUpper().Equals("X33"))
            vol.AppendChild(ConvertNfe.getLacres(campos, xml));
          // Y01
          else if (campos[0].ToUpper().Equals("Y"))
            cobr = infNFe.AppendChild(ConvertNfe.getCobranca(campos, xml));
          // Y02
          else if (campos[0].ToUpper().Equals("Y02"))
            cobr.AppendChild(ConvertNfe.getCobrancaFatura(campos, xml));
          // Y07
          else if (campos[0].ToUpper().Equals("Y07"))
            cobr.AppendChild(ConvertNfe.getCobrancaDuplicata(campos, xml));

          // YA01
          else if (campos[0].ToUpper().Equals("YA"))
          {
            if (versaoTxt.Equals("4.00"))
            {
              // In 4.00 the first YA creates a new group under infNFe with the flag true. Later YA
              // records find that pag element and append under it with the flag false. In both
              // cases pag then holds the node just appended, which is where YA04 looks next.
              XmlNode tagPag = infNFe.SelectSingleNode("pag");
              if (tagPag == null)
                pag = infNFe.AppendChild(ConvertNfe.getFormasPagamento_400(campos, xml, true));
              else
                pag = tagPag.AppendChild(ConvertNfe.getFormasPagamento_400(campos, xml, false));
            }
            else
            {
              // Other versions append one group per YA directly to infNFe. pag stays null there,
              // so a YA04 in those versions throws.
              infNFe.AppendChild(ConvertNfe.getFormasPagamento_310(campos, xml));
            }
          }
          // YB01
          else if (campos[0].ToUpper().Equals("YB"))
          {
            // YB appends the intermediary group to infNFe with the 4.00 builder in every version.
            infNFe.AppendChild(ConvertNfe.getIntermediadorOperacao_400(campos, xml));
          }
          // YA04 "Grupo de cartões"
          else if (campos[0].ToUpper().Equals("YA04"))
          {

            // A card group goes under the first detPag child of pag when there is one, otherwise
            // directly under pag.
            XmlNode temDetPag = pag.SelectSingleNode("detPag");
            if (temDetPag == null)
              pag.AppendChild(ConvertNfe.getGrupoCartoes_400(campos, xml));
            else
              temDetPag.AppendChild(ConvertNfe.getGrupoCartoes_400(campos, xml));
          }
          // Z01
          else if (campos[0].ToUpper().Equals("Z"))
            infAdic = infNFe.AppendChild(ConvertNfe.getInfoAdicional(campos, xml, cert));
          // ZA01
          else
            if (campos[0].ToUpper().Equals("ZA"))
          {
            // Z, ZA and ZB each replace infAdic, and Z04 observations attach to the last of them.
            // ZD is skipped.
            if (versaoTxt.Equals("2.00"))
              infAdic = infNFe.AppendChild(ConvertNfe.getInfoComercioExterior(campos, xml));
            else
              infAdic = infNFe.AppendChild(ConvertNfe.getInfoComercioExterior_310(campos, xml));
          }
          // ZB01
          else if (campos[0].ToUpper().Equals("ZB"))
            infAdic = infNFe.AppendChild(ConvertNfe.getInformacoesDeCompra(campos, xml));
          // Z04
          else if (campos[0].ToUpper().Equals("Z04"))
            infAdic.AppendChild(ConvertNfe.getObservacaoContribuinte(campos, xml));
          // ZD "Informações adicionais de interesse do Fisco - Nota 01"
          else if(campos[0].ToUpper().Equals("ZD"))
            continue;
          else
            throw new Exception("Parametro Inexistente " + campos[0]);

        }

        // The root is attached only after every record is processed, so all of its children were
        // placed while it was still detached.
        xml.AppendChild(nfe);
        // Setting InnerXml rebuilds the whole document from text with a UTF-8 declaration in
        // front. The nodes kept in the locals belong to the replaced tree, and none of them is
        // used after this.
        xml.InnerXml = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" + xml.InnerXml;
        // Drops the NFe prefix, leaving the bare key used in file names, so "NFe3519…" becomes
        // "3519…". With no A record IdNota is null and this throws.
        IdNota = IdNota.Replace("NFe", "");

        // FAZENDO RENAME NO ARQUIVO DE ENTRADA
        string xmlFilename = "";

        // The suffix depends on tpNFF and modelo from the B record. "1" gives -nfe.xml. "4" gives
        // -envEPEC.xml unless dbNfe reports "#NFe" + key as authorized. modelo "55" with "5", or
        // "65" with "9", gives -cont.xml. Anything else gives -nfe.xml.
        if (tpNFF.Trim().Equals("1"))
        {
          xmlFilename = IdNota + "-nfe.xml";
        }
        else if (tpNFF.Trim().Equals("4"))
        {
          if (!dbNfe.isEPECAutorizado("#NFe" + IdNota))
          {
            // Before the -envEPEC.xml file is written, any -nfe.xml file for the same CNPJ slice
            // and nine-digit number is deleted from the input folder.
            xmlFilename = IdNota + "-envEPEC.xml";

            // Verifica se Existe on .XML do mesmo númeno de NFe Normal, se tiver excluirá
            removeNotaDeEmissaoNormal(numeroSerieDocFiscal, nNF, cfg);
          }
          else
          {
            xmlFilename = IdNota + "-nfe.xml";
          }
        }
        else if (modelo.Trim().Equals("55") && tpNFF.Trim().Equals("5"))
        {
          xmlFilename = IdNota + "-cont.xml";
        }
        else if (modelo.Trim().Equals("65") && tpNFF.Trim().Equals("9"))
        {
          xmlFilename = IdNota + "-cont.xml";
        }
        else
        {
          xmlFilename = IdNota + "-nfe.xml";
        }

        // The document is saved under a .tmp name first. The final name appears only through the
        // rename below, after the write has finished.
        xml.Save(cfg.dirInput_ + @"\" + xmlFilename + ".tmp");

        // An older file with the final name is deleted first, because RenameFile throws when the
        // target name already exists.
        if (Microsoft.VisualBasic.FileIO.FileSystem.FileExists(cfg.dirInput_ + @"\" + xmlFilename))
          Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(cfg.dirInput_ + @"\" + xmlFilename);

        // RenameFile takes only the new file name, not a path, so the file stays in cfg.dirInput_.
        Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(cfg.dirInput_ + @"\" + xmlFilename + ".tmp", xmlFilename);

        // Returns the bare file name, not the full path.
        return xmlFilename;
      }
      catch (Exception convEx)
      {

        // Any failure lands here. IdNota may be null or may still carry its NFe prefix;
        // uppercasing before removing "NFE" handles both, so "NFe3519…" becomes "3519…".
        IdNota = (IdNota ?? "").ToUpper().Replace("NFE", "");
        // line holds the record being processed when the error was thrown. After the loop it is
        // null, so errors raised while naming or saving report an empty line.
        line = (line ?? "").Replace("\n", "");
        // Status "886" is recorded with the message and the failing line. The last argument is
        // false here, while convertNfeToTxt passes true.
        dbNfe.geraNFE_RET(IdNota, "", "886", "Erro de conversão de txt. " + convEx.Message.Trim() + " "+line.Trim(), false);

        // The log entry uses the "#NFe" + key form, the same key form used for E99, E98 and the
        // EPEC lookup.
        IdNota = "#NFe" + IdNota;
        dbNfe.insertLogNovaEnviada(IdNota, "", "", 886, convEx.Message.Trim(), cfg,
          numeroSerieDocFiscal, "");

        Logs.addLog("ConvertLayoutTxtToXml", "convertTxtNfeToXml()", convEx.Message + "\nIdNota " + IdNota + "\n" + line,
          null, null, input);
        
        return null;

      }
      finally
      {
        // The reader is closed on success and on failure alike.
        if (txtFile != null)
          txtFile.Close();
      }
    }

    /// <summary>
    /// Builds a cancellation or number-voiding request from an eight-line text file. Lines are
    /// taken by position: key, protocol, CNPJ or CPF, model, series, number, issue date and
    /// justification. A blank protocol selects an inutNFe 4.00 document; otherwise a cancellation
    /// event 1.00 is written. Blank lines are not skipped, so one extra blank line shifts every
    /// later value.
    /// </summary>
    public string convertTxtCancelamentoToXmlViaEvento(string input)
    {

      StreamReader txtFile = null;
      XmlDocument xml = new XmlDocument();
      Configs cfg = Configs.getConfs();
      string cancelFileInput = null;
      string IdNota = null;

      string chNFe = "";
      string nProt = "";
      string CNPJ = "";
      string modelo = "";
      string serie = "";
      string nNF = "";
      string dEmi = "";
      string nJust = "";

      try
      {

        // Abre o .txt a ser convertido
        txtFile = new StreamReader(input, Encoding.Default);

        // IdNota comes from the file name, not the content. "ACN_NPG_3519….txt" gives "3519…" once
        // the extension, "ACN", "NPG" and underscores are removed. It only names the output file.
        IdNota = System.IO.Path.GetFileNameWithoutExtension(input);
        IdNota = IdNota.ToUpper();
        IdNota = IdNota.Replace("ACN", "");
        IdNota = IdNota.Replace("NPG", "");
        IdNota = IdNota.Replace("_", "");
        
        String line = null;

        // c is the number of the next expected line. After eight lines it is 9, and any further
        // lines fall through the switch unused.
        int c = 1;
        while ((line = txtFile.ReadLine()) != null)
        {

          line = line.Trim();
          line = RemoveCaracteresInvalidos(line);

          switch (c)
          {
            case 1:
              chNFe = line.Trim(); c++;
              break;
            case 2:
              nProt = line.Trim(); c++;
              break;
            case 3:
              CNPJ = line; c++;
              break;
            case 4:
              modelo = line; c++;
              break;
            case 5:
              serie = line; c++;
              break;
            case 6:
              nNF = line; c++;
              break;
            case 7:
              dEmi = line; c++;
              break;
            case 8:
              nJust = line; c++;
              break;
          }
        }

        // An empty first line is rejected before the line count is checked, so an empty file
        // reports "Dados inválidos" rather than the layout error.
        if (chNFe.Length == 0)
          throw new Exception("Dados inválidos para conversão" + input);

        // Fewer than eight lines leave c below 9, and the file is rejected.
        if (c != 9)
          throw new Exception("Arquivo de cancelamento fora do layout " + input);

        // cert supplies the environment and the state; its uf_ goes through WebAddr.getCodUf for
        // cUF and cOrgao.
        Certificado cert = Configs.getConfigCNPJ(CNPJ);

        string xml_cancela = "";

        // With a blank protocol the request becomes an inutNFe covering a single number, since
        // nNFIni and nNFFin both take the sixth line.
        if (nProt.Trim().Length == 0)
        {
          nJust = RemoveCaracteresInvalidos(nJust);
          // The Id is "ID" plus the first line as given, so that line must already hold the full
          // voiding id. ano is characters 2 and 3 of the date line: "2023-05-10" gives "23". A
          // date shorter than four characters throws.
          xml_cancela = "<inutNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"4.00\">\n" +
          "<infInut Id=\"ID" + textoXml(chNFe) + "\">\n" +
          "<tpAmb>" + cert.ambiente_ + "</tpAmb>\n" +
          "<xServ>INUTILIZAR</xServ>\n" +
          "<cUF>" + WebAddr.getCodUf(cert.uf_).ToString() + "</cUF>\n" +
          "<ano>" + textoXml(dEmi.Substring(2, 2)) + "</ano>\n" +
          "<CNPJ>" + textoXml(CNPJ) + "</CNPJ>\n" +
          "<mod>" + textoXml(modelo) + "</mod>\n" +
          "<serie>" + textoXml(serie) + "</serie>\n" +
          "<nNFIni>" + textoXml(nNF) + "</nNFIni>\n" +
          "<nNFFin>" + textoXml(nNF) + "</nNFFin>\n" +
          "<xJust>" + textoXml(nJust) + "</xJust>\n" +
          "</infInut>\n" +
          "</inutNFe>";

          cancelFileInput = IdNota + "-ped-inu.xml";
        }
        else
        {

          DateTime date = System.DateTime.Now;
          System.TimeZone zone = System.TimeZone.CurrentTimeZone;
          System.TimeSpan currentOffset = zone.GetUtcOffset(System.DateTime.Now);
          // dhEvento is local time with the UTC offset. ToString("s") gives "yyyy-MM-ddTHH:mm:ss",
          // and "zzz" the signed offset, such as "-03:00" or "+00:00".
          string oData = date.ToString("s")+date.ToString("zzz");

          // The event Id joins "ID", the fixed event code, the key and "01". The trailing "01"
          // matches the nSeqEvento of 1 below, so changing one means changing the other.
          xml_cancela =
          "<evento xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n" +
          "<infEvento Id=\"ID110111" + textoXml(chNFe) + "01\">\n" +
          "<cOrgao>" + WebAddr.getCodUf(cert.uf_).ToString() + "</cOrgao>\n" +
          "<tpAmb>" + cert.ambiente_ + "</tpAmb>\n";

          // A value shorter than 14 characters is written as CPF, otherwise as CNPJ. An 11-digit
          // value gives CPF and a 14-digit one gives CNPJ.
          if (CNPJ.Length < 14)
            xml_cancela = xml_cancela + "<CPF>" + textoXml(CNPJ) + "</CPF>\n";
          else
            xml_cancela = xml_cancela + "<CNPJ>" + textoXml(CNPJ) + "</CNPJ>\n";

          // The event type and the sequence number are fixed, so every request built here carries
          // nSeqEvento 1.
          xml_cancela = xml_cancela +
          "<chNFe>" + textoXml(chNFe) + "</chNFe>\n" +
          "<dhEvento>" + oData + "</dhEvento>\n" +
          "<tpEvento>110111</tpEvento>\n" +
          "<nSeqEvento>1</nSeqEvento>\n" +
          "<verEvento>1.00</verEvento>\n" +
          "<detEvento versao=\"1.00\">\n" + 
          "<descEvento>Cancelamento</descEvento>\n" +
          "<nProt>" + textoXml(nProt) + "</nProt>\n" +
          "<xJust>" + textoXml(nJust) + "</xJust>\n"+
          "</detEvento>\n" + 
          "</infEvento>\n"+
          "</evento>\n";

          cancelFileInput = IdNota + "-ped-canc.xml";
        }
              
        // writeXmlFile receives the string as built; nothing here parses or validates it before it
        // reaches the .tmp file.
        fileXMLObj.writeXmlFile(cfg.dirInput_ + @"\" + cancelFileInput + ".tmp", xml_cancela);
        
        if (Microsoft.VisualBasic.FileIO.FileSystem.FileExists(cfg.dirInput_ + @"\" + cancelFileInput))
          Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(cfg.dirInput_ + @"\" + cancelFileInput);

        Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(cfg.dirInput_ + @"\" + cancelFileInput + ".tmp", cancelFileInput);

        return cancelFileInput;
      }
      catch (Exception eg)
      {
        // This method logs under the label convertTxtCancelamentoToXml(), the same label the 2.00
        // method below uses.
        Logs.addLog("ConvertLayoutTxtToXml", "convertTxtCancelamentoToXml()", eg.Message, null, null, input);

        // chNFe is "" when the failure came before the first line, and dbNfe then receives an
        // empty key.
        chNFe = chNFe.ToUpper().Replace("NFE", "");
        dbNfe.geraNFE_RET(chNFe, "", "886", eg.Message, false);

        return null;
      }
      finally
      {
        if (txtFile != null)
          txtFile.Close();
      }
    }
    /// <summary>
    /// Same eight-line input, checks and naming as the event-based method above, but it builds the
    /// 2.00 documents. A blank protocol gives inutNFe 2.00. Otherwise it gives a cancNFe whose
    /// infCanc Id is "ID" plus the key and whose body carries the key, protocol and justification.
    /// </summary>
    public string convertTxtCancelamentoToXml(string input)
    {

      StreamReader txtFile = null;
      XmlDocument xml = new XmlDocument();
      Configs cfg = Configs.getConfs();
      string cancelFileInput = null;
      string IdNota = null;
      string chNFe = "";
      string nProt = "";
      string CNPJ = "";
      string modelo = "";
      string serie = "";
      string nNF = "";
      string dEmi = "";
      string nJust = "";

      try
      {

        // Abre o .txt a ser convertido
        txtFile = new StreamReader(input, Encoding.Default);

        IdNota = System.IO.Path.GetFileNameWithoutExtension(input);
        IdNota = IdNota.ToUpper();
        IdNota = IdNota.Replace("ACN", "");
        IdNota = IdNota.Replace("NPG", "");
        IdNota = IdNota.Replace("_", "");
        
        String line = null;

        int c = 1;
        while ((line = txtFile.ReadLine()) != null)
        {

          line = line.Trim();
          line = RemoveCaracteresInvalidos(line);

          switch (c)
          {
            case 1:
              chNFe = line.Trim(); c++;
              break;
            case 2:
              nProt = line.Trim(); c++;
              break;
            case 3:
              CNPJ = line; c++;
              break;
            case 4:
              modelo = line; c++;
              break;
            case 5:
              serie = line; c++;
              break;
            case 6:
              nNF = line; c++;
              break;
            case 7:
              dEmi = line; c++;
              break;
            case 8:
              nJust = line; c++;
              break;
          }
        }

        if (chNFe.Length == 0)
          throw new Exception("Dados inválidos para conversão" + input);

        if (c != 9)
          throw new Exception("Arquivo de cancelamento fora do layout " + input);

        Certificado cert = Configs.getConfigCNPJ(CNPJ);

        string xml_cancela = "";

        if (nProt.Trim().Length == 0)
        {
          nJust = RemoveCaracteresInvalidos(nJust);
          // Identical to the 4.00 voiding body above except for the versao attribute.
          xml_cancela = "<inutNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"2.00\">\n" +
          "<infInut Id=\"ID" + textoXml(chNFe) + "\">\n" +
          "<tpAmb>" + cert.ambiente_ + "</tpAmb>\n" +
          "<xServ>INUTILIZAR</xServ>\n" +
          "<cUF>" + WebAddr.getCodUf(cert.uf_).ToString() + "</cUF>\n" +
          "<ano>" + textoXml(dEmi.Substring(2, 2)) + "</ano>\n" +
          "<CNPJ>" + textoXml(CNPJ) + "</CNPJ>\n" +
          "<mod>" + textoXml(modelo) + "</mod>\n" +
          "<serie>" + textoXml(serie) + "</serie>\n" +
          "<nNFIni>" + textoXml(nNF) + "</nNFIni>\n" +
          "<nNFFin>" + textoXml(nNF) + "</nNFFin>\n" +
          "<xJust>" + textoXml(nJust) + "</xJust>\n" +
          "</infInut>\n" +
          "</inutNFe>";

          cancelFileInput = IdNota + "-ped-inu.xml";

        }
        else
        {

          // There is no date or event code here. The element names and xServ CANCELAR carry the
          // request type.
          xml_cancela = "<cancNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"2.00\">\n" +
          "<infCanc Id=\"ID" + textoXml(chNFe) + "\">\n" +
          "<tpAmb>" + cert.ambiente_ + "</tpAmb>\n" +
          "<xServ>CANCELAR</xServ>\n" +
          "<chNFe>" + textoXml(chNFe) + "</chNFe>\n" +
          "<nProt>" + textoXml(nProt) + "</nProt>\n" +
          "<xJust>" + textoXml(nJust) + "</xJust>\n" +
          "</infCanc>\n" +
          "</cancNFe>";

          cancelFileInput = IdNota + "-ped-canc.xml";
        }
              
        fileXMLObj.writeXmlFile(cfg.dirInput_ + @"\" + cancelFileInput + ".tmp", xml_cancela);
        
        if (Microsoft.VisualBasic.FileIO.FileSystem.FileExists(cfg.dirInput_ + @"\" + cancelFileInput))
          Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(cfg.dirInput_ + @"\" + cancelFileInput);

        Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(cfg.dirInput_ + @"\" + cancelFileInput + ".tmp", cancelFileInput);

        return cancelFileInput;
      }
      catch (Exception eg)
      {
        Logs.addLog("ConvertLayoutTxtToXml", "convertTxtCancelamentoToXml()", eg.Message, null, null, input);

        chNFe = chNFe.ToUpper().Replace("NFE", "");
        dbNfe.geraNFE_RET(chNFe, "", "886", eg.Message, false);
        

        return null;
      }
      finally
      {
        if (txtFile != null)
          txtFile.Close();
      }

    }

    /// <summary>
    /// Builds a correction-letter event from tagged records: HP02 gives the version, HP07 the event
    /// header, and HP18 the correction text and conditions of use. Other records are ignored, and a
    /// repeated record overwrites earlier values. Unlike the cancellation readers, lines are not
    /// trimmed, so spaces around a field reach the XML as they are.
    /// </summary>
    public string convertTxtCartaCorrecaoToXml(string input)
    {
      StreamReader txtFile = null;
      XmlDocument xml = new XmlDocument();
      Configs cfg = Configs.getConfs();
      string CCeFileInput = null;
      string IdNota = null;



      try
      {

        String line = null;
        string versao = "";
        string idEvento = "";
        string cOrgao = "";
        string tppessoa = "";
        string CNPJ = "";
        string chNFe = "";
        string dhEvento = "";
        string tpEvento = "";
        string nSeqEvento = "";
        string verEvento = "";
        string descEvento = "";
        string nCOrrecao = "";
        string nCondUso = "";



        txtFile = new StreamReader(input, Encoding.Default);

        // The output id comes from the file name with "CCE", ".TXT" and underscores removed. The
        // extension is already gone, so ".TXT" matters only for a name like "CCE_x.txt.txt".
        IdNota = System.IO.Path.GetFileNameWithoutExtension(input);
        IdNota = IdNota.ToUpper();
        IdNota = IdNota.Replace("CCE", "");
        IdNota = IdNota.Replace(".TXT", "");
        IdNota = IdNota.Replace("_", "");


    
        while ((line = txtFile.ReadLine()) != null)
        {

          line = RemoveCaracteresInvalidos(line);
          // Empty fields are kept, so positions match the record layout even when a value is
          // blank. A record with fewer fields than are read throws IndexOutOfRangeException.
          String[] campos = line.Split(st, StringSplitOptions.None);
          if (campos[0].ToUpper().Equals("HP02"))
          {
            versao = campos[1];
          }
          else if (campos[0].ToUpper().Equals("HP07"))
          {

            // idEvento is used verbatim as the Id attribute, and cOrgao comes from the file,
            // whereas the cancellation event derives these values from cert.
            idEvento = campos[1];
            cOrgao = campos[2];
            tppessoa = campos[3];
            CNPJ = campos[4];
            chNFe = campos[5];
            dhEvento = campos[6];
            tpEvento = campos[7];
            nSeqEvento = campos[8];

            // verEvento is copied from the HP02 version at this point, so HP02 must come before
            // HP07. Otherwise verEvento stays "" while detEvento still gets the later version.
            verEvento = versao;
          }
          else if (campos[0].ToUpper().Equals("HP18"))
          {
            descEvento = campos[1];
            nCOrrecao = campos[2];
            nCondUso = campos[3];
          }
        }



        // Only cert.ambiente_ is taken from the configuration.
        Certificado cert = Configs.getConfigCNPJ(CNPJ);

        string xml_cancela = "";

        xml_cancela = "<evento xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n" +
        "<infEvento Id=\"" + textoXml(idEvento) + "\">\n" +
        "<cOrgao>" + textoXml(cOrgao) + "</cOrgao>\n" +
        "<tpAmb>" + cert.ambiente_ + "</tpAmb>\n";
        // Same 14-character rule as the cancellation event: shorter values are written as CPF.
        if (CNPJ.Length < 14)
          xml_cancela = xml_cancela + "<CPF>" + textoXml(CNPJ) + "</CPF>\n";
        else
          xml_cancela = xml_cancela + "<CNPJ>" + textoXml(CNPJ) + "</CNPJ>\n";

        xml_cancela = xml_cancela +
        "<chNFe>" + textoXml(chNFe) + "</chNFe>\n" +
        "<dhEvento>" + textoXml(dhEvento) + "</dhEvento>\n" +
        "<tpEvento>" + textoXml(tpEvento) + "</tpEvento>\n" +
        "<nSeqEvento>" + textoXml(nSeqEvento) + "</nSeqEvento>\n" +
        "<verEvento>" + textoXml(verEvento) + "</verEvento>\n" +
        "<detEvento versao=\"" + textoXml(versao) + "\">\n" +
        "<descEvento>" + textoXml(descEvento) + "</descEvento>\n" +
        "<xCorrecao>" + textoXml(nCOrrecao) + "</xCorrecao>\n" +
        "<xCondUso>" + textoXml(nCondUso) + "</xCondUso>\n" +
        "</detEvento>\n" +
        "</infEvento>\n" +
         "</evento>\n";

        // The output name is <id>-cce.xml in the input folder, written through a .tmp file like
        // the others.
        CCeFileInput = IdNota + "-cce.xml";

        fileXMLObj.writeXmlFile(cfg.dirInput_ + @"\" + CCeFileInput + ".tmp", xml_cancela);

        if (Microsoft.VisualBasic.FileIO.FileSystem.FileExists(cfg.dirInput_ + @"\" + CCeFileInput))
          Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(cfg.dirInput_ + @"\" + CCeFileInput);

        Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(cfg.dirInput_ + @"\" + CCeFileInput + ".tmp", CCeFileInput);



        return CCeFileInput;
      }
      catch (Exception eg)
      {
        Logs.addLog("ConvertLayoutTxtToXml", "convertTxtCartaCorrecaoToXml()", eg.Message, null, null, input);
        // IdNota is null if the failure came before the file name was read.
        dbNfe.geraNFE_RET(IdNota, "", "886", eg.Message, false);
        

        return null;
      }
      finally
      {
        if (txtFile != null)
          txtFile.Close();
      }

    }

    /// <summary>
    /// Converte o txt de cancelamento / inutilização
    /// </summary>
    /// <param name="input">Arquivo de Origem</param>
    public string convertTxtCANINUToACN_NPG_SPF(string input)
    {
      // Only the first line of the file is processed. Both branches return, so later lines are
      // never read, and an empty file returns null. An HP02 line turns a stored note into an
      // ACN_NPG_<key>.SPF text file; any other line is read as a voiding record and becomes an
      // inutNFe 4.00 request.
      StreamReader txtFile = null;
      Configs cfg = Configs.getConfs();
      string IdNota = null;
      string fResult = "";

      try
      {
        // Abre o .txt a ser convertido
        using (txtFile = new StreamReader(input, Encoding.Default))
        {
          String line = null;

          while ((line = txtFile.ReadLine()) != null)
          {

            line = RemoveCaracteresInvalidos(line);

            String[] campos = line.Split(st, StringSplitOptions.None);

            if (campos[0].ToUpper().Equals("HP02"))
            {
              // The key after HP02 is looked up in dbNfe under "#NFe" + key, both for the note XML
              // and for its protocol XML.
              IdNota = campos[1].Trim();
              string CNPJ = campos[2].Trim();

              XmlDocument xNFe = new XmlDocument();
              xNFe.InnerXml = dbNfe.getXmlNotabyIDNota("#NFe" + IdNota);

              XmlDocument xProtNFe = new XmlDocument();
              xProtNFe.InnerXml = dbNfe.getXmlProcRetbyIDNota("#NFe" + IdNota);

              // The protocol number is the first nProt in the stored protocol XML. When there is
              // none, the indexer yields null, and the InnerText access throws into the catch.
              string numeroProtocolo = xProtNFe.GetElementsByTagName("nProt")[0].InnerText;
              // The CNPJ is searched inside emit only. For the other values OwnerDocument sends the
              // search back to the whole document, so each is the first matching tag anywhere in the note.
              string cnpjNFe = ((XmlElement)xNFe.GetElementsByTagName("emit")[0]).GetElementsByTagName("CNPJ")[0].InnerText;
              string modelo = xNFe.GetElementsByTagName("ide")[0].OwnerDocument.GetElementsByTagName("mod")[0].InnerText;
              string serie = xNFe.GetElementsByTagName("ide")[0].OwnerDocument.GetElementsByTagName("serie")[0].InnerText;
              string numeroNFe = xNFe.GetElementsByTagName("ide")[0].OwnerDocument.GetElementsByTagName("nNF")[0].InnerText;
              string dataEmissao = xNFe.GetElementsByTagName("ide")[0].OwnerDocument.GetElementsByTagName("dhEmi")[0].InnerText;
              // Only the date part of dhEmi is kept, so "2023-05-10T10:00:00-03:00" becomes
              // "2023-05-10".
              dataEmissao = dataEmissao.Split('T')[0].Trim();

              // The eight lines follow the order in which the cancellation readers take lines by
              // position: key, protocol, CNPJ, model, series, number and date. The eighth
              // position, which those readers take as the justification, holds the second HP02
              // field.
              fResult = IdNota + "\n";
              fResult += numeroProtocolo + "\n";
              fResult += cnpjNFe + "\n";
              fResult += modelo + "\n";
              fResult += serie + "\n";
              fResult += numeroNFe + "\n";
              fResult += dataEmissao + "\n";
              fResult += CNPJ + "\n";

              // GRAVA ARQUIVO texto ACN_NPG
              using (StreamWriter w = new StreamWriter(cfg.dirInput_ + @"\" + "ACN_NPG_" + IdNota + ".tmp", false, Encoding.Default))
              {
                // WriteLine adds a line break after the final "\n", leaving a blank ninth line
                // that the readers ignore because their counter is already 9.
                w.WriteLine(fResult);
              }

              // Replaces an older .SPF for the same key; the .tmp file is then renamed into place.
              if (System.IO.File.Exists(cfg.dirInput_ + @"\" + "ACN_NPG_" + IdNota + ".SPF"))
                System.IO.File.Delete(cfg.dirInput_ + @"\" + "ACN_NPG_" + IdNota + ".SPF");

              Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(cfg.dirInput_ + @"\" + "ACN_NPG_" + IdNota + ".tmp", "ACN_NPG_" + IdNota + ".SPF");
              // This branch returns the full path of the .SPF file, while the voiding branch
              // returns only a file name.
              return cfg.dirInput_+ @"\" + "ACN_NPG_" + IdNota + ".SPF";
            }
            else
            {
              // Inutilização
              string ano = campos[3];
              // Fields 3 to 9 hold year, CNPJ, model, series, first and last number, and
              // justification. Fields 0 to 2 are not read.
              string CNPJ = campos[4];
              string modelo = campos[5];
              // Series and numbers go through int to drop leading zeros, so "001" becomes "1". A
              // non-numeric value throws FormatException, which the catch only logs.
              string serie = Convert.ToInt32(campos[6]).ToString();
              string NI = Convert.ToInt32(campos[7]).ToString();
              string NF = Convert.ToInt32(campos[8]).ToString();
              string xJust = campos[9].Trim();

              Certificado cert = Configs.getConfigCNPJ(CNPJ);

              // The id joins the state code, year, CNPJ and model, then the series padded to 3
              // digits and the two numbers padded to 9. For series 1 and numbers 10 to 20 that
              // gives "001", "000000010" and "000000020". The XML body below uses the unpadded
              // forms.
              IdNota = WebAddr.getCodUf(cert.uf_).ToString() + ano + CNPJ + modelo + serie.PadLeft(3, '0') + NI.PadLeft(9, '0') + NF.PadLeft(9, '0');
              xJust = RemoveCaracteresInvalidos(xJust);

              string xml_cancela = "<inutNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"4.00\">\n" +
              "<infInut Id=\"ID" + textoXml(IdNota) + "\">\n" +
              "<tpAmb>" + cert.ambiente_ + "</tpAmb>\n" +
              "<xServ>INUTILIZAR</xServ>\n" +
              "<cUF>" + WebAddr.getCodUf(cert.uf_).ToString() + "</cUF>\n" +
              "<ano>" + textoXml(ano) + "</ano>\n" +
              "<CNPJ>" + textoXml(CNPJ) + "</CNPJ>\n" +
              "<mod>" + textoXml(modelo) + "</mod>\n" +
              "<serie>" + serie + "</serie>\n" +
              "<nNFIni>" + NI + "</nNFIni>\n" +
              "<nNFFin>" + NF + "</nNFFin>\n" +
              "<xJust>" + textoXml(xJust) + "</xJust>\n" +
              "</infInut>\n" +
              "</inutNFe>";

              string inutFileInput = IdNota + "-ped-inu.xml";

              fileXMLObj.writeXmlFile(cfg.dirInput_ + @"\" + inutFileInput + ".tmp", xml_cancela);

              if (Microsoft.VisualBasic.FileIO.FileSystem.FileExists(cfg.dirInput_ + @"\" + inutFileInput))
                Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(cfg.dirInput_ + @"\" + inutFileInput);

              Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(cfg.dirInput_ + @"\" + inutFileInput + ".tmp", inutFileInput);

              return inutFileInput;
            }


          }
        }
        return null;


      }
      catch (Exception eg)
      {
        // Unlike most of the other converters, failures here are only logged; no status is written
        // to dbNfe.
        Logs.addLog("ConvertLayoutTxtToXml", "convertTxtCANINUToXml()", eg.Message, null, null, input);
        return null;
      }
    }

    /// <summary>
    /// Novo Layout NFStxt
    /// </summary>
    /// <param name="input">Arquivo de Origem</param>
    public string convertTxtNfsToXml(string input)
    {
      // Picks the municipal layout by the CNPJ of the first D2 record whose configuration names
      // one. "APG" or "GYN" in cert.ufFNS_ hands the whole file to the matching converter, which
      // reads it again from the start. A D2 with no configuration throws out of this method, which
      // has no catch. A file with no matching D2 returns null.
      Certificado cert = null;
      string idUnicoRPS = null;
      StreamReader txtFile = null;
      string line;

      using (txtFile = new StreamReader(input, Encoding.Default))
      {

        while ((line = txtFile.ReadLine()) != null)
        {
          // Tira BarraR, Barra N, #
          line = line.Trim();
          line = RemoveCaracteresInvalidos(line);

          if (line.Trim().Length == 0) continue;
          String[] campos = line.Split('|');
          if (campos[0].ToUpper().Equals("D2"))
          {
            idUnicoRPS = campos[1].Trim();
            cert = Configs.getConfigCNPJ(idUnicoRPS);
            if (cert == null)
              throw new Exception("Certificado Inexistente para o CNPJ " + idUnicoRPS);

            if (cert.ufFNS_.Equals("APG"))
            {
              // The reader is closed before the converter reopens the same path. The using block
              // then disposes it again, which StreamReader allows.
              txtFile.Close();
              // The converter's return value passes through unchanged: "" on success, null on
              // failure.
              return convertTxtNfsToXml_APG(input);
            }
            else if (cert.ufFNS_.Equals("GYN"))
            {
              txtFile.Close();
              return convertTxtNfsToXml_GYN(input);
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Novo Layout NFStxt
    /// </summary>
    /// <param name="input">Arquivo de Origem</param>
    public string convertTxtNfsToXml_APG(string input)
    {
      // Reads every record into locals first and builds the XML only after the whole file is read.
      // Single-value records keep their last occurrence, and C1 is the only record that
      // accumulates, one service item per line. D1/D2, E1/E2 and F1/F2 each set one value and
      // clear its partner, so the later record of each pair wins.
      StreamReader txtFile = null;
      string line = null;
      string nf = null;
      string cpf = null;
      string cnpj = null;
      string inscMunicipPrestad = null;
      string codigoRPS = null;
      string numeroLote = null;
      string numeroRP = null;
      string serieRPS = null;
      string tipoRPS = null;
      string data = null;
      string natOper = null;
      string optSimp = null;
      string incentCult = null;
      string status = null;
      string regimeEspTrib = null;
      string rpsSubstituido = null;
      string Info_MunicipalDespesa = null;
      //
      string valorServico = null;
      string valorDeducoes = null;
      string valorPis = null;
      string valorCofins = null;
      string valorInss = null;
      string valorIr = null;
      string valorCsll = null;
      string issRetido = null;
      string valorIss = null;
      string valorIssRetido = null;
      string outrasRetencoes = null;
      string baseCalculo = null;
      string aliquota = null;
      string valorLiqNfse = null;
      string descIncond = null;
      string descCondic = null;
      //
      string razaoSocialTomador = null, IMTomador = null;
      string nCPF = null, nCNPJ = null;
      string email = null;
      string enderTomador = null, enderNr = null, enderComp = null, enderBairro = null, enderCodMunicipio = null, enderEstado = null, enderCEP = null;
      string enderMunicipioName = null;
      string PIS = null, cpfIntermed = null, cnpjIntermed = null, inscMunIntermed = null;
      string cno = null, cei = null, info = null;

      // Grows by one per C1 through Array.Resize, which copies the array each time.
      ItensServico[] itensServico = new ItensServico[0];

      XmlDocument xml = new XmlDocument();
      Configs cfg = Configs.getConfs();
      Certificado cert = null;

      try
      {
        // Abre o .txt a ser convertido
        txtFile = new StreamReader(input, Encoding.Default);
        // The root and LoteRps are in defaultNS. Everything else is in attrNS, which the root
        // declares with the tc prefix.
        XNamespace defaultNS = "http://www.issnetonline.com.br/webserviceabrasf/vsd/servico_enviar_lote_rps_envio.xsd";
        XNamespace attrNS = "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd";
        var criaXmlEnvioLote = new XElement(
        defaultNS + "EnviarLoteRpsEnvio");
        criaXmlEnvioLote.Add(new XAttribute("xmlns", "http://www.issnetonline.com.br/webserviceabrasf/vsd/servico_enviar_lote_rps_envio.xsd"));
        criaXmlEnvioLote.Add(new XAttribute(XNamespace.Xmlns + "tc", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd"));

        DateTime mydate = DateTime.Now;
        // The batch number is the date and time to the millisecond, zero-padded to the 15 digits
        // (yyMMddHHmmssfff) that NumeroLote takes at most.
        string mydate_str = mydate.ToString("yyMMddHHmmssfff", System.Globalization.CultureInfo.InvariantCulture);


        // The NumeroLote written comes from the clock, not from the numeroLote read from the A
        // record. That value only names the output file and keys the e-mail record.
        var criaLoteRps = new XElement(
            defaultNS + "LoteRps");
        var nroLote = new XElement(
          attrNS + "NumeroLote", mydate_str
          );
        criaLoteRps.Add(nroLote);

        XElement criaXmlListaRps, criaXmlRps, criaXmlInfRps, criaXmlIdtRps;

        while ((line = txtFile.ReadLine()) != null)
        {

          // Tira BarraR, Barra N, #
          line = line.Trim();
          line = RemoveCaracteresInvalidos(line);

          if (line.Trim().Length == 0) continue;
          String[] campos = line.Split('|');
          if (campos[0].ToUpper().Equals("A"))
          {
            codigoRPS = campos[1].Trim();
            numeroLote = campos[2].Trim();
          }
          else if (campos[0].ToUpper().Equals("B"))
          {
            numeroRP = campos[1].Trim();
            serieRPS = campos[2].Trim();
            tipoRPS = campos[3].Trim();
          }
          else if (campos[0].ToUpper().Equals("B1"))
          {
            data = campos[1].Trim();
            natOper = campos[2].Trim();
            optSimp = campos[3].Trim();
            incentCult = campos[4].Trim();
            status = campos[5].Trim();
            regimeEspTrib = campos[6].Trim();
            rpsSubstituido = campos[7].Trim();
            Info_MunicipalDespesa = campos[8].Trim();
          }
          else if (campos[0].ToUpper().Equals("C"))
          {
            valorServico = campos[1].Trim();
            valorDeducoes = campos[2].Trim();
            valorPis = campos[3].Trim();
            valorCofins = campos[4].Trim();
            valorInss = campos[5].Trim();
            valorIr = campos[6].Trim();
            valorCsll = campos[7].Trim();
            issRetido = campos[8].Trim();
            valorIss = campos[9].Trim();
            valorIssRetido = campos[10].Trim();
            outrasRetencoes = campos[11].Trim();
            baseCalculo = campos[12].Trim();
            aliquota = campos[13].Trim();
            valorLiqNfse = campos[14].Trim();
            descIncond = campos[15].Trim();
            descCondic = campos[16].Trim();
          }
          else if (campos[0].ToUpper().Equals("C1"))
          {
            Array.Resize(ref itensServico, itensServico.Length + 1);
            itensServico[itensServico.Length - 1] = new ItensServico();
            itensServico[itensServico.Length - 1].itemListaServico = campos[1].Trim();
            itensServico[itensServico.Length - 1].codigoCNAE = campos[2].Trim();
            itensServico[itensServico.Length - 1].codigoTributacaoMunicipio = campos[3].Trim();
            itensServico[itensServico.Length - 1].discriminacao = campos[4].Trim();
            itensServico[itensServico.Length - 1].municipioPrestacaoServico = campos[5].Trim();
          }
          else if (campos[0].ToUpper().Equals("D1"))
          {
            cpf = campos[1].Trim();
            cnpj = null;
          }
          else if (campos[0].ToUpper().Equals("D2"))
          {
            cpf = null;
            cnpj = campos[1].Trim();
          }
          else if (campos[0].ToUpper().Equals("D3"))
          {
            inscMunicipPrestad = campos[1].Trim();
          }
          else if (campos[0].ToUpper().Equals("E"))
          {
            razaoSocialTomador = campos[1].Trim();
            IMTomador = campos[2].Trim();
          }
          else if (campos[0].ToUpper().Equals("E1"))
          {
            nCPF = campos[1].Trim();
            nCNPJ = null;
          }
          else if (campos[0].ToUpper().Equals("E2"))
          {
            nCPF = null;
            nCNPJ = campos[1].Trim();
          }
          else if (campos[0].ToUpper().Equals("E3"))
          {
            email = campos[1].Trim();
          }
          else if (campos[0].ToUpper().Equals("E4"))
          {
            enderTomador = campos[1].Trim();
            enderNr = campos[2].Trim();
            enderComp = campos[3].Trim();
            enderBairro = campos[4].Trim();
            enderCodMunicipio = campos[5].Trim();
            enderEstado = campos[6].Trim();
            enderCEP = campos[7].Trim();
            // A ninth field with the city name is optional. When present, it is stored in dbNfe
            // under the city code from field 5.
            if (campos.Length > 8)
            {
              enderMunicipioName = campos[8].Trim();
              dbNfe.insertNomeCidadeImpressaoNFS_RENLAVIO(enderCodMunicipio, enderMunicipioName);
            }
          }
          else if (campos[0].ToUpper().Equals("F"))
          {
            PIS = campos[1].Trim();
          }
          else if (campos[0].ToUpper().Equals("F1"))
          {
            cpfIntermed = campos[1].Trim();
            cnpjIntermed = null;
          }
          else if (campos[0].ToUpper().Equals("F2"))
          {
            cpfIntermed = null;
            cnpjIntermed = campos[1].Trim();
          }
          else if (campos[0].ToUpper().Equals("F3"))
          {
            inscMunIntermed = campos[1].Trim();
          }
          else if (campos[0].ToUpper().Equals("G"))
          {
            cno = campos[1].Trim();
            cei = campos[2].Trim();
          }
          else if (campos[0].ToUpper().Equals("Z"))
          {
            info = campos[1].Trim();
            // The e-mail is stored under "#NFs" + numeroLote, so the A record must come before Z;
            // otherwise the key is just "#NFs".
            dbNfe.insertEmailNFS("#NFs" + numeroLote, info, cfg);
          }
        }

        // The configuration is looked up by CNPJ when a D2 was read, else by CPF, and a missing
        // configuration throws. cert is used only for its NFS environment below.
        if (cnpj != null)
        {
          cert = Configs.getConfigCNPJ(cnpj);
          if (cert == null)
            throw new Exception("Certificado Inexistente para o CNPJ " + cnpj);
        }
        else
        {
          cert = Configs.getConfigCNPJ(cpf);
          if (cert == null)
            throw new Exception("Certificado Inexistente para o CPF " + cpf);
        }

        // Enquanto tiver em modo homolog a prefeitura exige um codigo de municipio antigo
        // quando estiver em produção subistitui "999" pela Tag: enderCodMunicipio
        if (cert.ambienteCertificadoNFS_.Equals("2"))
        {
          // Only an environment value of exactly "2" triggers the replacement, and it covers every
          // C1 item.
          for (int i = 0; i < itensServico.Length; i++)
            itensServico[i].municipioPrestacaoServico = "999";
        }

        var CpfCnpj_Remetente = new XElement(attrNS + "CpfCnpj");
        if (cpf == null)
          CpfCnpj_Remetente.Add(new XElement(attrNS + "Cnpj", cnpj));
        else
          CpfCnpj_Remetente.Add(new XElement(attrNS + "Cpf", cpf));

        criaLoteRps.Add(CpfCnpj_Remetente);

        var iMunicipal = new XElement(
        attrNS + "InscricaoMunicipal", inscMunicipPrestad
        );
        criaLoteRps.Add(iMunicipal);

        // QuantidadeRps is fixed at "1", so each file yields one Rps.
        var qtdeRps = new XElement(
        attrNS + "QuantidadeRps", "1"
        );
        criaLoteRps.Add(qtdeRps);

        // Incializa ListaRPS
        criaXmlListaRps = new XElement(attrNS + "ListaRps");

        // Cria RPS dentro de listaRps
        criaXmlRps = new XElement(attrNS + "Rps");

        // Cria InfRPS
        criaXmlInfRps = new XElement(attrNS + "InfRps");

        criaXmlIdtRps = new XElement(attrNS + "IdentificacaoRps");

        criaXmlIdtRps.Add(new XElement(attrNS + "Numero", numeroRP));
        criaXmlIdtRps.Add(new XElement(attrNS + "Serie", serieRPS));
        criaXmlIdtRps.Add(new XElement(attrNS + "Tipo", tipoRPS));

        criaXmlInfRps.Add(criaXmlIdtRps);

        // The emission time is the current clock time in ToLongTimeString form, which follows the
        // current culture, appended to the B1 date after a "T".
        DateTime dData = System.DateTime.Now;
        string sD = dData.ToLongTimeString();

        // Cria sub-itens : DATA, NaturezaOperacao, OptanteSimplesNacional, IncentivadorCultural, Status, RegimeEspecialTributacao
        criaXmlInfRps.Add(new XElement(attrNS + "DataEmissao", data + "T" + sD));
        criaXmlInfRps.Add(new XElement(attrNS + "NaturezaOperacao", natOper));
        criaXmlInfRps.Add(new XElement(attrNS + "OptanteSimplesNacional", optSimp));
        criaXmlInfRps.Add(new XElement(attrNS + "IncentivadorCultural", incentCult));
        criaXmlInfRps.Add(new XElement(attrNS + "Status", status));
        criaXmlInfRps.Add(new XElement(attrNS + "RegimeEspecialTributacao", regimeEspTrib));


        /**
         * Inicia grupo SERVICO
         */

        var servicoXML = new XElement(attrNS + "Servico");

        // The Valores children are written in this fixed order whatever order the C record gives.
        // A blank value still yields an empty element.
        var valoresXML = new XElement(attrNS + "Valores");

        #region cria tags <Valores>
        valoresXML.Add(new XElement(attrNS + "ValorServicos", valorServico));

        valoresXML.Add(new XElement(attrNS + "ValorDeducoes", valorDeducoes));

        valoresXML.Add(new XElement(attrNS + "ValorPis", valorPis));

        valoresXML.Add(new XElement(attrNS + "ValorCofins", valorCofins));

        valoresXML.Add(new XElement(attrNS + "ValorInss", valorInss));

        valoresXML.Add(new XElement(attrNS + "ValorIr", valorIr));

        valoresXML.Add(new XElement(attrNS + "ValorCsll", valorCsll));

        valoresXML.Add(new XElement(attrNS + "IssRetido", issRetido));

        valoresXML.Add(new XElement(attrNS + "ValorIss", valorIss));

        valoresXML.Add(new XElement(attrNS + "OutrasRetencoes", outrasRetencoes));

        valoresXML.Add(new XElement(attrNS + "BaseCalculo", baseCalculo));

        valoresXML.Add(new XElement(attrNS + "Aliquota", aliquota));

        valoresXML.Add(new XElement(attrNS + "ValorLiquidoNfse", valorLiqNfse));

        valoresXML.Add(new XElement(attrNS + "ValorIssRetido", valorIssRetido));

        valoresXML.Add(new XElement(attrNS + "DescontoIncondicionado", descIncond));

        valoresXML.Add(new XElement(attrNS + "DescontoCondicionado", descCondic));
        #endregion

        servicoXML.Add(valoresXML);


        // incio das tags de itens de listaServico
        for (int i = 0; i < itensServico.Length; i++)
        {
          #region criando node itemListaServico
          // Requires a B1 record whenever there are C1 items, since Info_MunicipalDespesa starts
          // null and Trim would throw. A non-blank note is appended to each item's discriminacao
          // after six line breaks and "Obs: ".
          if (Info_MunicipalDespesa.Trim().Length > 0)
          {
            ItensServico its = itensServico[i];
            its.discriminacao = its.discriminacao + "\r\n\r\n\r\n\r\n\r\n\r\nObs: " + Info_MunicipalDespesa;
          }
          // Each item adds its five elements directly under Servico, one set after another, with
          // no wrapper element per item.
          servicoXML.Add(new XElement(attrNS + "ItemListaServico", itensServico[i].itemListaServico));
          #endregion

          #region criando node codigoCNAE
          servicoXML.Add(new XElement(attrNS + "CodigoCnae", itensServico[i].codigoCNAE));
          #endregion

          #region criando node CodigoTributacaoMunicipio
          servicoXML.Add(new XElement(attrNS + "CodigoTributacaoMunicipio", itensServico[i].codigoTributacaoMunicipio));
          #endregion

          #region criando node Discriminacao
          servicoXML.Add(new XElement(attrNS + "Discriminacao", itensServico[i].discriminacao));
          #endregion

          #region criando node MunicipioPrestacaoServico
          servicoXML.Add(new XElement(attrNS + "MunicipioPrestacaoServico", itensServico[i].municipioPrestacaoServico));
          #endregion
        }
        criaXmlInfRps.Add(servicoXML);
        /*
         * Termina grupo SERVICO
         */




        /**
        * Inicia grupo PRESTADOR
        */
        var PrestadorNode = new XElement(attrNS + "Prestador");
        var PrestadorIDT = new XElement(attrNS + "CpfCnpj");

        if (cpf == null)
          PrestadorIDT.Add(new XElement(attrNS + "Cnpj", cnpj));
        else
          PrestadorIDT.Add(new XElement(attrNS + "Cpf", cpf));
        PrestadorNode.Add(PrestadorIDT);

        PrestadorNode.Add(new XElement(attrNS + "InscricaoMunicipal", inscMunicipPrestad));

        criaXmlInfRps.Add(PrestadorNode);


        /**
        * Termina grupo PRESTADOR
        */


        /**
        * Inicia grupo TOMADOR
        */
        var tomadorXML = new XElement(attrNS + "Tomador");

        var tomadorIDTXML = new XElement(attrNS + "IdentificacaoTomador");

        var tomadornode2 = new XElement(attrNS + "CpfCnpj");
        // The tomador is identified by CNPJ when E2 was the later of E1 and E2, else by CPF.
        if (nCNPJ == null)
          tomadornode2.Add(new XElement(attrNS + "Cpf", nCPF));
        else
          tomadornode2.Add(new XElement(attrNS + "Cnpj", nCNPJ));

        tomadorIDTXML.Add(tomadornode2);

        var cEnderTomador = new XElement(attrNS + "Endereco");
        cEnderTomador.Add(new XElement(attrNS + "Endereco", enderTomador));
        cEnderTomador.Add(new XElement(attrNS + "Numero", enderNr));
        // Complemento is left out when blank. enderComp is null without an E4 record, and Trim
        // then throws.
        if (enderComp.Trim().Length > 0)
          cEnderTomador.Add(new XElement(attrNS + "Complemento", enderComp));
        cEnderTomador.Add(new XElement(attrNS + "Bairro", enderBairro));
        cEnderTomador.Add(new XElement(attrNS + "Cidade", enderCodMunicipio));
        cEnderTomador.Add(new XElement(attrNS + "Estado", enderEstado));
        cEnderTomador.Add(new XElement(attrNS + "Cep", enderCEP));

        tomadorXML.Add(tomadorIDTXML);
        tomadorXML.Add(new XElement(attrNS + "RazaoSocial", razaoSocialTomador));
        tomadorXML.Add(cEnderTomador);

        criaXmlInfRps.Add(tomadorXML);

        /**
        * Termina grupo TOMADOR
        */

        criaXmlRps.Add(criaXmlInfRps);

        criaXmlListaRps.Add(criaXmlRps);

        criaLoteRps.Add(criaXmlListaRps);
        criaXmlEnvioLote.Add(criaLoteRps);

        // GRAVA ARQUIVO XML

        nf = numeroLote + "-nfsAPG.xml";

        // The .tmp file is renamed to <numeroLote>-nfsAPG.xml, so an A record is needed for the
        // name to carry a number.
        criaXmlEnvioLote.Save(cfg.dirInput_ + @"\" + nf + ".tmp");

        if (Microsoft.VisualBasic.FileIO.FileSystem.FileExists(cfg.dirInput_ + @"\" + nf))
          Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(cfg.dirInput_ + @"\" + nf);

        Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(cfg.dirInput_ + @"\" + nf + ".tmp", nf);

        // Success returns "" rather than the file name, so callers can tell success from failure
        // only by null.
        return "";
      }
      catch (Exception eg)
      {
        Logs.addLog("ConvertLayoutTxtToXml", "convertTxtNfsToXml_APG()", eg.Message + "\n" + line, null, null, input);

        // The failure is reported under the RPS number from the B record, together with the last
        // line read.
        dbNfe.geraRetornoTxtNfs(numeroRP, "", "886", eg.Message + " " + line, "");


        return null;
      }
      finally
      {
        if (txtFile != null)
          txtFile.Close();
      }
    }

    /// <summary>
    /// Novo Layout NFStxt
    /// </summary>
    /// <param name="input">Arquivo de Origem</param>
    public string convertTxtNfsToXml_GYN(string input)
    {
      // Builds a single-service municipal request from the same record letters as the APG
      // converter, with three differences. C1 holds the code, description and municipality of one
      // service, and the last C1 wins. E3 is the tomador's municipal registration instead of an
      // e-mail. E4 has the state in field 5 and the city code in field 6, the reverse of the APG
      // order.
      StreamReader txtFile = null;
      string line = null;
      string nf = null;
      string cpf = null;
      string cnpj = null;
      string inscMunicipPrestad = null;
      string codMunicipio = null;
      string codigoRPS = null;
      string numeroLote = null;
      //
      string numeroRPS = null;
      string serieRPS = null;
      string tipoRPS = null;
      string data = null;
      string natOper = null;
      string optSimp = null;
      string incentCult = null;
      string status = null;
      string regimeEspTrib = null;
      string rpsSubstituido = null;
      // Starts as "" so the Obs append below needs no B1 record.
      string Info_MunicipalDespesa = "";
      //
      string valorServico = null;
      string valorDeducoes = null;
      string valorPis = null;
      string valorCofins = null;
      string valorInss = null;
      string valorIr = null;
      string valorCsll = null;
      string issRetido = null;
      string valorIss = null;
      string valorIssRetido = null;
      string outrasRetencoes = null;
      string baseCalculo = null;
      string aliquota = null;
      string valorLiqNfse = null;
      string descIncond = null;
      string descCondic = null;
      //
      string CodTrib = null;
      string discriminacao = null;
      //
      string razaoSocialTomador = null, IMTomador = null;
      string nCNPJ = null, nCPF = null, nIM = null;
      string enderTomador = null, enderNr = null, enderComp = null, enderBairro = null, enderCodMunicipio = null, enderEstado = null, enderCEP = null;
      string numeroNF = null, cpfIntermed = null, cnpjIntermed = null, inscMunIntermed = null, cno = null;

      ItensServico[] itensServico = new ItensServico[0];

      //
      XmlDocument xml = new XmlDocument();
      Configs cfg = Configs.getConfs();
      Certificado cert = null;



      try
      {
        // Abre o .txt a ser convertido
        txtFile = new StreamReader(input, Encoding.Default);
        while ((line = txtFile.ReadLine()) != null)
        {

          // Tira BarraR, Barra N, #
          line = line.Trim();
          line = RemoveCaracteresInvalidos(line);

          if (line.Trim().Length == 0) continue;
          String[] campos = line.Split('|');
          if (campos[0].ToUpper().Equals("A"))
          {
            codigoRPS = campos[1].Trim();
            numeroLote = campos[2].Trim();
          }
          else if (campos[0].ToUpper().Equals("B"))
          {
            numeroRPS = campos[1].Trim();
            serieRPS = campos[2].Trim();
            tipoRPS = campos[3].Trim();
          }
          else if (campos[0].ToUpper().Equals("B1"))
          {
            data = campos[1].Trim();
            natOper = campos[2].Trim();
            optSimp = campos[3].Trim();
            incentCult = campos[4].Trim();
            status = campos[5].Trim();
            regimeEspTrib = campos[6].Trim();
            rpsSubstituido = campos[7].Trim();
            Info_MunicipalDespesa = campos[8].Trim();
          }
          else if (campos[0].ToUpper().Equals("C"))
          {
            valorServico = campos[1].Trim();
            valorDeducoes = campos[2].Trim();
            valorPis = campos[3].Trim();
            valorCofins = campos[4].Trim();
            valorInss = campos[5].Trim();
            valorIr = campos[6].Trim();
            valorCsll = campos[7].Trim();
            issRetido = campos[8].Trim();
            valorIss = campos[9].Trim();
            valorIssRetido = campos[10].Trim();
            outrasRetencoes = campos[11].Trim();
            baseCalculo = campos[12].Trim();
            aliquota = campos[13].Trim();
            valorLiqNfse = campos[14].Trim();
            descIncond = campos[15].Trim();
            descCondic = campos[16].Trim();
          }
          else if (campos[0].ToUpper().Equals("C1"))
          {
            CodTrib = campos[1].Trim();
            discriminacao = campos[2].Trim();
            codMunicipio = campos[3].Trim();
          }
          else if (campos[0].ToUpper().Equals("D1"))
          {
            cpf = campos[1].Trim();
            cnpj = null;
          }
          else if (campos[0].ToUpper().Equals("D2"))
          {
            cpf = null;
            cnpj = campos[1].Trim();
          }
          else if (campos[0].ToUpper().Equals("D3"))
          {
            inscMunicipPrestad = campos[1].Trim();
          }
          else if (campos[0].ToUpper().Equals("E"))
          {
            razaoSocialTomador = campos[1].Trim();
            IMTomador = campos[2].Trim();
          }
          else if (campos[0].ToUpper().Equals("E1"))
          {
            nCPF = campos[1].Trim();
            nCNPJ = null;
          }
          else if (campos[0].ToUpper().Equals("E2"))
          {
            nCPF = null;
            nCNPJ = campos[1].Trim();
          }
          else if (campos[0].ToUpper().Equals("E3"))
          {
            nIM = campos[1].Trim();
          }
          else if (campos[0].ToUpper().Equals("E4"))
          {
            enderTomador = campos[1].Trim();
            enderNr = campos[2].Trim();
            enderComp = campos[3].Trim();
            enderBairro = campos[4].Trim();
            enderEstado = campos[5].Trim();
            enderCodMunicipio = campos[6].Trim();
            enderCEP = campos[7].Trim();
          }
          else if (campos[0].ToUpper().Equals("F"))
          {
            numeroNF = campos[1].Trim();
          }
          else if (campos[0].ToUpper().Equals("F1"))
          {
            cpfIntermed = campos[1].Trim();
            cnpjIntermed = null;
          }
          else if (campos[0].ToUpper().Equals("F2"))
          {
            cpfIntermed = null;
            cnpjIntermed = campos[1].Trim();
          }
          else if (campos[0].ToUpper().Equals("F3"))
          {
            inscMunIntermed = campos[1].Trim();
          }
          else if (campos[0].ToUpper().Equals("G"))
          {
            cno = campos[1].Trim();
          }
        }

        // A non-blank B1 note is appended to the description after six line breaks and "Obs: ". A
        // null discriminacao concatenates as empty text.
        if (Info_MunicipalDespesa.Trim().Length > 0)
          discriminacao = discriminacao + "\r\n\r\n\r\n\r\n\r\n\r\nObs: " + Info_MunicipalDespesa;


        if (cnpj != null)
        {
          cert = Configs.getConfigCNPJ(cnpj);
          if (cert == null)
            throw new Exception("Certificado Inexistente para o CNPJ " + cnpj);
        }
        else
        {
          cert = Configs.getConfigCNPJ(cpf);
          if (cert == null)
            throw new Exception("Certificado Inexistente para o CPF " + cpf);
        }

        // Only the root element takes this namespace. Every child below is created with a plain
        // name and so is in no namespace.
        XNamespace Gyn = "http://nfse.goiania.go.gov.br/xsd/nfse_gyn_v02.xsd";

        var Rps2 = new XElement(Gyn + "GerarNfseEnvio");
    
        // Two elements named Rps are built: this outer one wraps InfDeclaracaoPrestacaoServico,
        // and Rps3 sits inside it holding the identification, date and status.
        var Rps = new XElement("Rps");
        var InfDeclaracaoPrestacaoServico2 = new XElement("InfDeclaracaoPrestacaoServico");

        var Rps3 = new XElement("Rps");

        // Id. da RPS - Inicio
        var idRps2 = new XElement("IdentificacaoRps");

        idRps2.Add(new XElement("Numero", numeroRPS));
        idRps2.Add(new XElement("Serie", serieRPS));
        idRps2.Add(new XElement("Tipo", tipoRPS));
        Rps3.Add(idRps2);

        // The time part is fixed at midnight, while the APG converter uses the current clock time.
        Rps3.Add(new XElement("DataEmissao", data + "T" + "00:00:00"));

        Rps3.Add(new XElement("Status", status));
        // Id. da RPS - Termino

       
        // TAG SERVIÇOS - Inicio
       
        var servicoXML = new XElement("Servico");
        
        var valoresXML = new XElement("Valores");
        
        valoresXML.Add(new XElement("ValorServicos", valorServico));
       
        valoresXML.Add(new XElement("ValorPis", valorPis));
        
        valoresXML.Add(new XElement("ValorCofins", valorCofins));
        
        valoresXML.Add(new XElement("ValorInss", valorInss));
       
        valoresXML.Add(new XElement("ValorCsll", valorCsll));
        
        valoresXML.Add(new XElement("Aliquota", aliquota));
        
        valoresXML.Add(new XElement("DescontoIncondicionado", descIncond));

        servicoXML.Add(valoresXML);

        servicoXML.Add(new XElement("CodigoTributacaoMunicipio", CodTrib));
        servicoXML.Add(new XElement("Discriminacao", discriminacao));
        servicoXML.Add(new XElement("CodigoMunicipio", codMunicipio));
        // TAG SERVIÇOS - Termino

        
        // TAG PRESTADOR - Inicio
        var PrestadorXML = new XElement("Prestador");
    

        var PrestadorIDT = new XElement("CpfCnpj");

        if (cpf == null)
          PrestadorIDT.Add(new XElement("Cnpj", cnpj));
        else
          PrestadorIDT.Add(new XElement("Cpf", cpf));
        PrestadorXML.Add(PrestadorIDT);

        // InscricaoMunicipal is written only when a D3 record was read.
        if (inscMunicipPrestad != null)
          PrestadorXML.Add(new XElement("InscricaoMunicipal", inscMunicipPrestad));
        // TAG PRESTADOR - Termino

        
        // TAG TOMADOR - Inicio
        var tomadorXML = new XElement("Tomador");

        var tomadorIDTXML = new XElement("IdentificacaoTomador");
        var tomadornode2 = new XElement("CpfCnpj");
        if (nCNPJ == null)
          tomadornode2.Add(new XElement("Cpf", nCPF));
        else
          tomadornode2.Add(new XElement("Cnpj", nCNPJ));

        tomadorIDTXML.Add(tomadornode2);
        if (nIM != null && nIM.Trim().Length > 0)
          tomadorIDTXML.Add(new XElement("InscricaoMunicipal", nIM));
                
        var cEnderTomador = new XElement("Endereco");
        cEnderTomador.Add(new XElement("Endereco", enderTomador));
        // A blank number or complement is written as "." so both elements are always present.
        // Without an E4 record these Trim calls throw.
        if (enderNr.Trim().Length > 0)
          cEnderTomador.Add(new XElement("Numero", enderNr));
        else
          cEnderTomador.Add(new XElement("Numero", "."));

        if (enderComp.Trim().Length > 0)
          cEnderTomador.Add(new XElement("Complemento", enderComp));
        else
          cEnderTomador.Add(new XElement("Complemento", "."));

        cEnderTomador.Add(new XElement("Bairro", enderBairro));

        cEnderTomador.Add(new XElement("CodigoMunicipio", enderCodMunicipio));
        cEnderTomador.Add(new XElement("Uf", enderEstado));

        tomadorXML.Add(tomadorIDTXML);
        tomadorXML.Add(new XElement("RazaoSocial", razaoSocialTomador));
        tomadorXML.Add(cEnderTomador);
        // TAG TOMADOR - Termino


        InfDeclaracaoPrestacaoServico2.Add(Rps3);
        InfDeclaracaoPrestacaoServico2.Add(servicoXML);
        InfDeclaracaoPrestacaoServico2.Add(PrestadorXML);
        InfDeclaracaoPrestacaoServico2.Add(tomadorXML);
        Rps.Add(InfDeclaracaoPrestacaoServico2);
        Rps2.Add(Rps);
        // GRAVA ARQUIVO
        nf = numeroLote + "-nfsGYN.xml";

        // Unlike the other converters, this one writes straight to the final name
        // <numeroLote>-nfsGYN.xml, overwriting any existing file, with no .tmp step.
        Rps2.Save(cfg.dirInput_ + @"\" + nf);

        return "";
      }
      catch (Exception eg)
      {
        Logs.addLog("ConvertLayoutTxtToXml", "convertTxtNfsToXml_GYN()", eg.Message + "\n" + line, null, null, input);

        // Reported under the RPS number from B, as in the APG converter.
        dbNfe.geraRetornoTxtNfs(numeroRPS, "", "886", eg.Message + " " + line, "");


        return null;
      }
      finally
      {
        if (txtFile != null)
          txtFile.Close();
      }
    }

    /// <summary>
    /// Novo Layout NFStxt
    /// </summary>
    /// <param name="input">Arquivo de Origem</param>
    public string convertTxtCancelamentoToXml_NFS(string input)
    {
      // Builds a municipal cancellation request from a six-line text file read by position: id for
      // the file name, note number, CNPJ, municipal registration, municipality code and
      // cancellation code. Missing lines leave their values "", and lines past the sixth are
      // ignored. Nothing is checked before the XML is written.
      StreamReader txtFile = null;
      XmlDocument xml = new XmlDocument();
      Configs cfg = Configs.getConfs();
      string line = "";

      try
      {
        string IdNota = "";
        string chNFe = "";
        string cnpj = "";
        string IMunicipal = "";
        string cMunicipio = "";
        string codigoCancelamento = "";

        // Abre o .txt a ser convertido
        txtFile = new StreamReader(input, Encoding.Default);


        int c = 1;
        while ((line = txtFile.ReadLine()) != null)
        {

          line = line.Trim();
          line = RemoveCaracteresInvalidos(line);

          switch (c)
          {
            case 1:
              IdNota = line.Trim(); c++;
              break;
            case 2:
              chNFe = line.Trim(); c++;
              break;
            case 3:
              cnpj = line; c++;
              break;
            case 4:
              IMunicipal = line; c++;
              break;
            case 5:
              cMunicipio = line; c++;
              break;
            case 6:
              codigoCancelamento = line; c++;
              break;
          }
        }


        XNamespace nameSpaceAbrasf = "http://www.issnetonline.com.br/webserviceabrasf/vsd/servico_cancelar_nfse_envio.xsd";
        XNamespace tcAbrasf_xsd = "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd";
        XNamespace tsAbrasf_xsd = "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_simples.xsd";
        // The root is in the request namespace, also declared with the prefix p1. Pedido is
        // created without a namespace, while its contents use the complex-types namespace declared
        // as tc.
        var XML_NameSpace = new XElement(nameSpaceAbrasf + "CancelarNfseEnvio");

        XML_NameSpace.Add(new XAttribute(XNamespace.Xmlns + "p1", "http://www.issnetonline.com.br/webserviceabrasf/vsd/servico_cancelar_nfse_envio.xsd"));
        XML_NameSpace.Add(new XAttribute(XNamespace.Xmlns + "tc", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd"));
        XML_NameSpace.Add(new XAttribute(XNamespace.Xmlns + "ts", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_simples.xsd"));


        var PedidoXML = new XElement("Pedido");

        var PedidoInfPedidoCancelametoXML = new XElement(tcAbrasf_xsd + "InfPedidoCancelamento");


        var Id_NFSeXML = new XElement(tcAbrasf_xsd + "IdentificacaoNfse");

        Id_NFSeXML.Add(new XElement(tcAbrasf_xsd + "Numero", chNFe));
        Id_NFSeXML.Add(new XElement(tcAbrasf_xsd + "Cnpj", cnpj));
        Id_NFSeXML.Add(new XElement(tcAbrasf_xsd + "InscricaoMunicipal", IMunicipal));
        Id_NFSeXML.Add(new XElement(tcAbrasf_xsd + "CodigoMunicipio", cMunicipio));


        PedidoInfPedidoCancelametoXML.Add(Id_NFSeXML);
        PedidoInfPedidoCancelametoXML.Add(new XElement(tcAbrasf_xsd + "CodigoCancelamento", codigoCancelamento));


        PedidoXML.Add(PedidoInfPedidoCancelametoXML);



        XML_NameSpace.Add(PedidoXML);

        // Saved as <IdNota>-can-nfs.xml through a .tmp file. A blank first line yields the name
        // "-can-nfs.xml".
        string nfsFileInput = IdNota + "-can-nfs.xml";

        XML_NameSpace.Save(cfg.dirInput_ + @"\" + nfsFileInput + ".tmp");

        if (Microsoft.VisualBasic.FileIO.FileSystem.FileExists(cfg.dirInput_ + @"\" + nfsFileInput))
          Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(cfg.dirInput_ + @"\" + nfsFileInput);

        Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(cfg.dirInput_ + @"\" + nfsFileInput + ".tmp", nfsFileInput);

        return "";
      }
      catch (Exception eg)
      {
        Logs.addLog("ConvertLayoutTxtToXml", "convertTxtCancelamentoToXml_NFS()", eg.Message, null, null, input);


        // Failures are only logged; the method returns null and writes no status.
        return null;
      }
      finally
      {
        if (txtFile != null)
          txtFile.Close();
      }
    }

    // Manipulador de Erro para Validacão de Schema
    public void MyValidationEventHandler(object sender, ValidationEventArgs args)
    {
      // Every event marks the instance invalid, warnings included, because args.Severity is not
      // examined.
      isValid = false;
      // Messages accumulate with a newline after each, so the string ends with "\n" once anything
      // has been recorded.
      errosSchema += args.Message + "\n";
    }

    /// <summary>
    /// Converte o XML da NF-e para o layout txt
    /// </summary>
    public void convertNfeToTxt(string filename, string fileout)
    {
      // Rebuilds the text layout from an NF-e XML file. The main loop looks at each element start
      // and hands the reader to a Trata method, which reads forward to the group's end tag and
      // appends records to txtNota. The xd.Read() at the bottom then moves past that end tag.
      // Elements that no Trata method consumes, such as imposto and infAdProd inside det, are met
      // by this loop directly.
      string txtNota = "";
      string IdNota = "";
      try
      {
        // XmlReader.Create uses default settings. Name includes any prefix, so only unprefixed
        // element names match the lowercase comparisons below.
        XmlReader xd = XmlReader.Create(filename);

        while (!xd.EOF)
        {
          if (xd.NodeType == XmlNodeType.Element)
          {
            // An infAdProd element's text is spliced into the last H line. LastIndexOf("\r\nH|")
            // finds that line and IndexOf("|\r\n") finds its closing pipe, so "H|1||" becomes
            // "H|1|text|". Pipes and line feeds are removed from the text first. An empty
            // infAdProd is skipped, and one with no H line before it throws.
            string tag = xd.Name.ToLower();
            if (tag.Equals("infnfe"))
            {
              IdNota = xd.GetAttribute("Id");
              // Writes A with the Id attribute first and versao second.
              txtNota += "A|" + IdNota + "|" + xd.GetAttribute("versao") + "|\r\n";
            }
            else if (tag.Equals("ide"))
              TrataTagIDE(ref xd, ref txtNota);
            else if (tag.Equals("emit"))
              TrataTabEMIT(ref xd, ref txtNota);
            else if (tag.Equals("dest"))
              TrataTabDEST(ref xd, ref txtNota);
            else if (tag.Equals("det"))
              TrataTabDETPROD(ref xd, ref txtNota);
            else if (tag.Equals("imposto"))
              TrataTabIMPOSTO(ref xd, ref txtNota);
            else if (tag.Equals("total"))
              TrataTabTOTAIS(ref xd, ref txtNota);
            else if (tag.Equals("transp"))
              TrataTabTRANSP(ref xd, ref txtNota);
            else if (tag.Equals("cobr"))
              TrataTabCOBRANCA(ref xd, ref txtNota);
            else if (tag.Equals("infadic"))
              TrataTabINFADIC(ref xd, ref txtNota);
            else if (tag.Equals("exporta"))
              TrataTabEXPORTA(ref xd, ref txtNota);
            else if (tag.Equals("compra"))
              TrataTabCOMPRA(ref xd, ref txtNota);
            else if (tag.Equals("infadprod") && !xd.IsEmptyElement)
              txtNota = txtNota.Insert(txtNota.IndexOf("|\r\n", txtNota.LastIndexOf("\r\nH|")), lerValorTag(xd).Replace("\n", ""));
          }
          // Always advances one node. After a Trata method returns, the reader sits on the group's
          // end tag, and this moves past it.
          xd.Read();
        }
        xd.Close();

        // The name loses its extension, then every "-", "NFE" and "_", so "3519…-nfe.xml" becomes
        // "3519…".
        string nomeArquivo = filename.ToUpper();
        nomeArquivo = System.IO.Path.GetFileNameWithoutExtension(nomeArquivo);
        nomeArquivo = nomeArquivo.Replace("-", "");
        nomeArquivo = nomeArquivo.Replace("NFE", "");
        nomeArquivo = nomeArquivo.Replace("_", "");

        Configs cfg = Configs.getConfs();
        string arquivoSaida = "";
        // A null fileout writes to cfg.dirOutputNfeEntrada_ under that name plus .txt; otherwise
        // fileout is used as given.
        if (fileout == null)
          arquivoSaida = cfg.dirOutputNfeEntrada_ + @"\" + nomeArquivo + ".txt";
        else
          arquivoSaida = fileout;

        // StreamWriter(path) writes UTF-8 without a byte order mark and replaces any existing
        // file. WriteLine adds one more line break after the last record.
        using (StreamWriter w = new StreamWriter(arquivoSaida))
        {
          w.WriteLine(txtNota);
        }
      }
      catch (Exception ex)
      {
        Logs.addLog("ConvertLayoutTxtToXml", "convertNfeToTxt()", ex.Message + "\n");
        // IdNota is the Id attribute as read, NFe prefix included, or "" when the error came
        // before infNFe. The last argument is true here.
        dbNfe.geraNFE_RET(IdNota, "", "886", "Erro de Conversão - " + ex.Message, true);
      }
    }

    // Lê o texto do elemento atual, sem o separador "|"
    private static string lerValorTag(XmlReader xd)
    {
      // Moves from the start tag to its first child. For a simple element that is the text node,
      // so Value is the element's text. Callers skip empty elements first, because an empty
      // element has no child and Read would land on the next node instead.
      xd.Read();
      // Removing '|' keeps a value from adding fields to the record it is written into.
      return xd.Value.Replace("|", "");
    }

    /// <summary>
    /// Each Trata method follows one pattern: read node by node, capture the text of known child
    /// elements, and at the group's own end tag append its record and return. Values default to "",
    /// so missing elements give empty fields. ZB writes xNEmp, xPed and xCont in that order.
    /// </summary>
    private void TrataTabCOMPRA(ref XmlReader xd, ref string txtNota)
    {
      string xNEmp = "", xPed = "", xCont = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            // Empty elements are skipped before lerValorTag, which would otherwise read past them.
            if (xd.IsEmptyElement) break;
            if (tag.Equals("xnemp")) xNEmp = lerValorTag(xd);
            else if (tag.Equals("xped")) xPed = lerValorTag(xd);
            else if (tag.Equals("xcont")) xCont = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            // Only this group's end tag completes the record; end tags of its children just
            // continue the loop.
            if (tag.Equals("compra"))
            {
              txtNota += "ZB|" + xNEmp + "|" + xPed + "|" + xCont + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Writes ZA with the embarkation state and place, in that order.
    /// </summary>
    private void TrataTabEXPORTA(ref XmlReader xd, ref string txtNota)
    {
      string UFEmbarq = "", xLocEmbarq = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("ufembarq")) UFEmbarq = lerValorTag(xd);
            else if (tag.Equals("xlocembarq")) xLocEmbarq = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("exporta"))
            {
              txtNota += "ZA|" + UFEmbarq + "|" + xLocEmbarq + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Writes Z with the fiscal and complementary texts, then Z04 and Z10 only when their first
    /// field is non-blank.
    /// </summary>
    private void TrataTabINFADIC(ref XmlReader xd, ref string txtNota)
    {
      string infAdFisco = "", infCpl = "";
      string xCampoCont = "", xTextoCont = "";
      string xCampoFisco = "", xTextoFisco = "";
      string nProc = "", indProc = "";
      bool obsContribuinte = false;
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("infadfisco")) infAdFisco = lerValorTag(xd);
            else if (tag.Equals("infcpl")) infCpl = lerValorTag(xd);
            else if (tag.Equals("xcampo"))
            {
              if (obsContribuinte) xCampoCont = lerValorTag(xd);
              else xCampoFisco = lerValorTag(xd);
            }
            else if (tag.Equals("xtexto"))
            {
              if (obsContribuinte) xTextoCont = lerValorTag(xd);
              else xTextoFisco = lerValorTag(xd);
            }
            else if (tag.Equals("nproc")) nProc = lerValorTag(xd);
            else if (tag.Equals("indproc")) indProc = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("infadic"))
            {
              txtNota += "Z|" + infAdFisco + "|" + infCpl + "|\r\n";
              if (xCampoCont.Trim().Length > 0)
                txtNota += "Z04|" + xCampoCont + "|" + xTextoCont + "|\r\n";
              // Z10 is written when nProc is non-blank. A later process reference overwrites an
              // earlier one, so only the last appears.
              if (nProc.Trim().Length > 0)
                txtNota += "Z10|" + nProc + "|" + indProc + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Writes "Y||" before reading, then Y02 at the end of fat and Y07 at the end of each dup.
    /// Values are not reset between duplicates, so a dup with no dVenc repeats the previous one's
    /// date.
    /// </summary>
    private void TrataTabCOBRANCA(ref XmlReader xd, ref string txtNota)
    {
      string nFat = "", vOrig = "", vDesc = "", vLiq = "";
      string nDup = "", dVenc = "", vDup = "";
      string tag = "";
      txtNota += "Y||\r\n";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("nfat")) nFat = lerValorTag(xd);
            else if (tag.Equals("vorig")) vOrig = lerValorTag(xd);
            else if (tag.Equals("vdesc")) vDesc = lerValorTag(xd);
            else if (tag.Equals("vliq")) vLiq = lerValorTag(xd);
            else if (tag.Equals("ndup")) nDup = lerValorTag(xd);
            else if (tag.Equals("dvenc")) dVenc = lerValorTag(xd);
            else if (tag.Equals("vdup")) vDup = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("fat"))
              txtNota += "Y02|" + nFat + "|" + vOrig + "|" + vDesc + "|" + vLiq + "|\r\n";
            else if (tag.Equals("dup"))
              txtNota += "Y07|" + nDup + "|" + dVenc + "|" + vDup + "|\r\n";
            else if (tag.Equals("cobr"))
              return;
            break;
        }
      }
    }

    /// <summary>
    /// Collects the whole transp group and writes its records at the end in a fixed order: X, X03
    /// if there is a carrier name, X04 or X05, X11 if vServ is set, X18, X22, X26 if any volume
    /// field is set, and X33. Repeated elements keep only the last value, so several vol or lacres
    /// groups collapse into one record each.
    /// </summary>
    private void TrataTabTRANSP(ref XmlReader xd, ref string txtNota)
    {
      string modFrete = "", CNPJ = "", CPF = "", xNome = "", IE = "", xEnder = "", xMun = "", UF = "";
      string vServ = "", vBCRet = "", pICMSRet = "", vICMSRet = "", CFOP = "", cMunFG = "";
      string placaVeiculo = "", ufVeiculo = "", rntcVeiculo = "";
      string placaReboque = "", ufReboque = "", rntcReboque = "";
      string qVol = "", esp = "", marca = "", nVol = "", pesoL = "", pesoB = "", nLacre = "";
      // veiculo and reboque track the last of veicTransp and reboque opened, so a uf inside either
      // group goes to that vehicle rather than to the carrier.
      bool veiculo = false;
      bool reboque = false;
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("modfrete")) modFrete = lerValorTag(xd);
            else if (tag.Equals("cnpj")) CNPJ = lerValorTag(xd);
            else if (tag.Equals("cpf")) CPF = lerValorTag(xd);
            else if (tag.Equals("xnome")) xNome = lerValorTag(xd);
            else if (tag.Equals("ie")) IE = lerValorTag(xd);
            else if (tag.Equals("xender")) xEnder = lerValorTag(xd);
            else if (tag.Equals("xmun")) xMun = lerValorTag(xd);
            else if (tag.Equals("uf") && !veiculo && !reboque) UF = lerValorTag(xd);
            else if (tag.Equals("vserv")) vServ = lerValorTag(xd);
            else if (tag.Equals("vbcret")) vBCRet = lerValorTag(xd);
            else if (tag.Equals("picmsret")) pICMSRet = lerValorTag(xd);
            else if (tag.Equals("vicmsret")) vICMSRet = lerValorTag(xd);
            else if (tag.Equals("cfop")) CFOP = lerValorTag(xd);
            else if (tag.Equals("cmunfg")) cMunFG = lerValorTag(xd);
            else if (tag.Equals("placa"))
            {
              // A placa met before any reboque element counts as the vehicle's plate.
              if (!reboque) placaVeiculo = lerValorTag(xd);
              else placaReboque = lerValorTag(xd);
            }
            else if (tag.Equals("uf") && (veiculo | reboque))
            {
              if (!reboque) ufVeiculo = lerValorTag(xd);
              else ufReboque = lerValorTag(xd);
            }
            else if (tag.Equals("rntc"))
            {
              if (!reboque) rntcVeiculo = lerValorTag(xd);
              else rntcReboque = lerValorTag(xd);
            }
            else if (tag.Equals("qvol")) qVol = lerValorTag(xd);
            else if (tag.Equals("esp")) esp = lerValorTag(xd);
            else if (tag.Equals("marca")) marca = lerValorTag(xd);
            else if (tag.Equals("nvol")) nVol = lerValorTag(xd);
            else if (tag.Equals("pesol")) pesoL = lerValorTag(xd);
            else if (tag.Equals("pesob")) pesoB = lerValorTag(xd);
            else if (tag.Equals("nlacre")) nLacre = lerValorTag(xd);
            else if (tag.Equals("veictransp"))
            {
              veiculo = true;
              reboque = false;
            }
            else if (tag.Equals("reboque"))
            {
              veiculo = false;
              reboque = true;
            }
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("transp"))
            {
              txtNota += "X|" + modFrete + "|\r\n";
              if (xNome.Trim().Length > 0)
                txtNota += "X03|" + xNome + "|" + IE + "|" + xEnder + "|" + UF + "|" + xMun + "|\r\n";
              // With no CNPJ an X05 line is written, even when CPF is also empty.
              if (CNPJ.Trim().Length > 0)
                txtNota += "X04|" + CNPJ + "|\r\n";
              else
                txtNota += "X05|" + CPF + "|\r\n";
              if (vServ.Trim().Length > 0)
                txtNota += "X11|" + vServ + "|" + vBCRet + "|" + pICMSRet + "|" + vICMSRet + "|" + CFOP + "|" + cMunFG + "|\r\n";
              if (placaVeiculo.Trim().Length > 0)
                txtNota += "X18|" + placaVeiculo + "|" + ufVeiculo + "|" + rntcVeiculo + "|\r\n";
              if (placaReboque.Trim().Length > 0)
                txtNota += "X22|" + placaReboque + "|" + ufReboque + "|" + rntcReboque + "|\r\n";
              if (qVol.Trim().Length > 0 || esp.Trim().Length > 0 || marca.Trim().Length > 0 ||
                  nVol.Trim().Length > 0 || pesoL.Trim().Length > 0 || pesoB.Trim().Length > 0)
                txtNota += "X26|" + qVol + "|" + esp + "|" + marca + "|" + nVol + "|" + pesoL + "|" + pesoB + "|\r\n";
              if (nLacre.Trim().Length > 0)
                txtNota += "X33|" + nLacre + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Writes "W||" and hands ICMSTot, ISSQNtot and retTrib to their own methods. The loop ends at
    /// the end tag of total.
    /// </summary>
    private void TrataTabTOTAIS(ref XmlReader xd, ref string txtNota)
    {
      string tag = "";
      txtNota += "W||\r\n";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (tag.Equals("icmstot")) TrataICMSTot(ref xd, ref txtNota);
            else if (tag.Equals("issqntot")) TrataISSQNtot(ref xd, ref txtNota);
            else if (tag.Equals("rettrib")) TrataretTrib(ref xd, ref txtNota);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("total")) return;
            break;
        }
      }
    }

    /// <summary>
    /// W02 fields are written in this fixed order whatever order the XML uses, and elements not
    /// listed are ignored.
    /// </summary>
    private void TrataICMSTot(ref XmlReader xd, ref string txtNota)
    {
      string vBC = "", vICMS = "", vBCST = "", vST = "", vProd = "", vFrete = "", vSeg = "";
      string vDesc = "", vII = "", vIPI = "", vPIS = "", vCOFINS = "", vOutro = "", vNF = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("vicms")) vICMS = lerValorTag(xd);
            else if (tag.Equals("vbcst")) vBCST = lerValorTag(xd);
            else if (tag.Equals("vst")) vST = lerValorTag(xd);
            else if (tag.Equals("vprod")) vProd = lerValorTag(xd);
            else if (tag.Equals("vfrete")) vFrete = lerValorTag(xd);
            else if (tag.Equals("vseg")) vSeg = lerValorTag(xd);
            else if (tag.Equals("vdesc")) vDesc = lerValorTag(xd);
            else if (tag.Equals("vii")) vII = lerValorTag(xd);
            else if (tag.Equals("vipi")) vIPI = lerValorTag(xd);
            else if (tag.Equals("vpis")) vPIS = lerValorTag(xd);
            else if (tag.Equals("vcofins")) vCOFINS = lerValorTag(xd);
            else if (tag.Equals("voutro")) vOutro = lerValorTag(xd);
            else if (tag.Equals("vnf")) vNF = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("icmstot"))
            {
              txtNota += "W02|" + vBC + "|" + vICMS + "|" + vBCST + "|" + vST + "|" + vProd + "|" + vFrete + "|" + vSeg + "|" +
                vDesc + "|" + vII + "|" + vIPI + "|" + vPIS + "|" + vCOFINS + "|" + vOutro + "|" + vNF + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// W17 carries service value, base, ISS, PIS and COFINS, in that order.
    /// </summary>
    private void TrataISSQNtot(ref XmlReader xd, ref string txtNota)
    {
      string vServ = "", vBC = "", vISS = "", vPIS = "", vCOFINS = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("vserv")) vServ = lerValorTag(xd);
            else if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("viss")) vISS = lerValorTag(xd);
            else if (tag.Equals("vpis")) vPIS = lerValorTag(xd);
            else if (tag.Equals("vcofins")) vCOFINS = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("issqntot"))
            {
              txtNota += "W17|" + vServ + "|" + vBC + "|" + vISS + "|" + vPIS + "|" + vCOFINS + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// W23 carries the seven retention values in the order they are declared here.
    /// </summary>
    private void TrataretTrib(ref XmlReader xd, ref string txtNota)
    {
      string vRetPIS = "", vRetCOFINS = "", vRetCSLL = "", vBCIRRF = "", vIRRF = "", vBCRetPrev = "", vRetPrev = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("vretpis")) vRetPIS = lerValorTag(xd);
            else if (tag.Equals("vretcofins")) vRetCOFINS = lerValorTag(xd);
            else if (tag.Equals("vretcsll")) vRetCSLL = lerValorTag(xd);
            else if (tag.Equals("vbcirrf")) vBCIRRF = lerValorTag(xd);
            else if (tag.Equals("virrf")) vIRRF = lerValorTag(xd);
            else if (tag.Equals("vbcretprev")) vBCRetPrev = lerValorTag(xd);
            else if (tag.Equals("vretprev")) vRetPrev = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("rettrib"))
            {
              txtNota += "W23|" + vRetPIS + "|" + vRetCOFINS + "|" + vRetCSLL + "|" + vBCIRRF + "|" + vIRRF + "|" + vBCRetPrev + "|" + vRetPrev + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Dispatches each tax group of one item. An item with no ICMS group gets no M line, because
    /// TrataICMS is what writes "M||".
    /// </summary>
    private void TrataTabIMPOSTO(ref XmlReader xd, ref string txtNota)
    {
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (tag.Equals("icms")) TrataICMS(ref xd, ref txtNota);
            else if (tag.Equals("ipi")) TrataIPI(ref xd, ref txtNota);
            else if (tag.Equals("ii")) TrataII(ref xd, ref txtNota);
            else if (tag.Equals("pis")) TrataPIS(ref xd, ref txtNota);
            else if (tag.Equals("pisst")) TrataPISST(ref xd, ref txtNota);
            else if (tag.Equals("cofins")) TrataCOFINS(ref xd, ref txtNota);
            else if (tag.Equals("cofinsst")) TrataCOFINSST(ref xd, ref txtNota);
            else if (tag.Equals("issqn")) TrataISSQN(ref xd, ref txtNota);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("imposto")) return;
            break;
        }
      }
    }

    /// <summary>
    /// U record: base, rate, ISSQN, municipality and service list code.
    /// </summary>
    private void TrataISSQN(ref XmlReader xd, ref string txtNota)
    {
      string vBC = "", vAliq = "", vISSQN = "", cMunFG = "", cListServ = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("valiq")) vAliq = lerValorTag(xd);
            else if (tag.Equals("vissqn")) vISSQN = lerValorTag(xd);
            else if (tag.Equals("cmunfg")) cMunFG = lerValorTag(xd);
            else if (tag.Equals("clistserv")) cListServ = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("issqn"))
            {
              txtNota += "U|" + vBC + "|" + vAliq + "|" + vISSQN + "|" + cMunFG + "|" + cListServ + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// COFINSST always yields three lines, T, T02 and T04, even when one pair of fields is empty.
    /// </summary>
    private void TrataCOFINSST(ref XmlReader xd, ref string txtNota)
    {
      string vBC = "", pCOFINS = "", qBCProd = "", vAliqProd = "", vCOFINS = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("pcofins")) pCOFINS = lerValorTag(xd);
            else if (tag.Equals("qbcprod")) qBCProd = lerValorTag(xd);
            else if (tag.Equals("valiqprod")) vAliqProd = lerValorTag(xd);
            else if (tag.Equals("vcofins")) vCOFINS = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("cofinsst"))
            {
              txtNota += "T|" + vCOFINS + "|\r\n";
              txtNota += "T02|" + vBC + "|" + pCOFINS + "|\r\n";
              txtNota += "T04|" + qBCProd + "|" + vAliqProd + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Writes "S||" and passes whichever COFINS subgroup is present to its method.
    /// </summary>
    private void TrataCOFINS(ref XmlReader xd, ref string txtNota)
    {
      string tag = "";
      txtNota += "S||\r\n";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (tag.Equals("cofinsaliq")) TrataCOFINSAliq(ref xd, ref txtNota);
            else if (tag.Equals("cofinsqtde")) TrataCOFINSQtde(ref xd, ref txtNota);
            else if (tag.Equals("cofinsnt")) TrataCOFINSNT(ref xd, ref txtNota);
            else if (tag.Equals("cofinsoutr")) TrataCOFINSOutr(ref xd, ref txtNota);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("cofins")) return;
            break;
        }
      }
    }

    /// <summary>
    /// S02: CST, base, rate and value.
    /// </summary>
    private void TrataCOFINSAliq(ref XmlReader xd, ref string txtNota)
    {
      string CST = "", vBC = "", pCOFINS = "", vCOFINS = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("cst")) CST = lerValorTag(xd);
            else if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("pcofins")) pCOFINS = lerValorTag(xd);
            else if (tag.Equals("vcofins")) vCOFINS = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("cofinsaliq"))
            {
              txtNota += "S02|" + CST + "|" + vBC + "|" + pCOFINS + "|" + vCOFINS + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// S03: CST, quantity base, unit rate and value.
    /// </summary>
    private void TrataCOFINSQtde(ref XmlReader xd, ref string txtNota)
    {
      string CST = "", qBCProd = "", vAliqProd = "", vCOFINS = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("cst")) CST = lerValorTag(xd);
            else if (tag.Equals("qbcprod")) qBCProd = lerValorTag(xd);
            else if (tag.Equals("valiqprod")) vAliqProd = lerValorTag(xd);
            else if (tag.Equals("vcofins")) vCOFINS = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("cofinsqtde"))
            {
              txtNota += "S03|" + CST + "|" + qBCProd + "|" + vAliqProd + "|" + vCOFINS + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// S04 carries only the CST.
    /// </summary>
    private void TrataCOFINSNT(ref XmlReader xd, ref string txtNota)
    {
      string CST = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("cst")) CST = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("cofinsnt"))
            {
              txtNota += "S04|" + CST + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// S05 puts the value right after the CST, before base and rate: CST, vCOFINS, vBC, pCOFINS,
    /// qBCProd, vAliqProd, whatever the XML order.
    /// </summary>
    private void TrataCOFINSOutr(ref XmlReader xd, ref string txtNota)
    {
      string CST = "", vBC = "", pCOFINS = "", qBCProd = "", vAliqProd = "", vCOFINS = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("cst")) CST = lerValorTag(xd);
            else if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("pcofins")) pCOFINS = lerValorTag(xd);
            else if (tag.Equals("qbcprod")) qBCProd = lerValorTag(xd);
            else if (tag.Equals("valiqprod")) vAliqProd = lerValorTag(xd);
            else if (tag.Equals("vcofins")) vCOFINS = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("cofinsoutr"))
            {
              txtNota += "S05|" + CST + "|" + vCOFINS + "|" + vBC + "|" + pCOFINS + "|" + qBCProd + "|" + vAliqProd + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Like COFINSST, PISST always writes three lines: R, R02 and R04.
    /// </summary>
    private void TrataPISST(ref XmlReader xd, ref string txtNota)
    {
      string vBC = "", pPIS = "", qBCProd = "", vAliqProd = "", vPIS = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("ppis")) pPIS = lerValorTag(xd);
            else if (tag.Equals("qbcprod")) qBCProd = lerValorTag(xd);
            else if (tag.Equals("valiqprod")) vAliqProd = lerValorTag(xd);
            else if (tag.Equals("vpis")) vPIS = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("pisst"))
            {
              txtNota += "R|" + vPIS + "|\r\n";
              txtNota += "R02|" + vBC + "|" + pPIS + "|\r\n";
              txtNota += "R04|" + qBCProd + "|" + vAliqProd + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Writes "Q||" and passes whichever PIS subgroup is present to its method.
    /// </summary>
    private void TrataPIS(ref XmlReader xd, ref string txtNota)
    {
      string tag = "";
      txtNota += "Q||\r\n";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (tag.Equals("pisaliq")) TrataPISAliq(ref xd, ref txtNota);
            else if (tag.Equals("pisqtde")) TrataPISQtde(ref xd, ref txtNota);
            else if (tag.Equals("pisnt")) TrataPISNT(ref xd, ref txtNota);
            else if (tag.Equals("pisoutr")) TrataPISOutr(ref xd, ref txtNota);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("pis")) return;
            break;
        }
      }
    }

    /// <summary>
    /// Q02: CST, base, rate and value.
    /// </summary>
    private void TrataPISAliq(ref XmlReader xd, ref string txtNota)
    {
      string CST = "", vBC = "", pPIS = "", vPIS = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("cst")) CST = lerValorTag(xd);
            else if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("ppis")) pPIS = lerValorTag(xd);
            else if (tag.Equals("vpis")) vPIS = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("pisaliq"))
            {
              txtNota += "Q02|" + CST + "|" + vBC + "|" + pPIS + "|" + vPIS + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Q03: CST, quantity base, unit rate and value.
    /// </summary>
    private void TrataPISQtde(ref XmlReader xd, ref string txtNota)
    {
      string CST = "", qBCProd = "", vAliqProd = "", vPIS = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("cst")) CST = lerValorTag(xd);
            else if (tag.Equals("qbcprod")) qBCProd = lerValorTag(xd);
            else if (tag.Equals("valiqprod")) vAliqProd = lerValorTag(xd);
            else if (tag.Equals("vpis")) vPIS = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("pisqtde"))
            {
              txtNota += "Q03|" + CST + "|" + qBCProd + "|" + vAliqProd + "|" + vPIS + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Q04 carries only the CST.
    /// </summary>
    private void TrataPISNT(ref XmlReader xd, ref string txtNota)
    {
      string CST = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("cst")) CST = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("pisnt"))
            {
              txtNota += "Q04|" + CST + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Q05 puts vPIS right after the CST, as S05 does for COFINS.
    /// </summary>
    private void TrataPISOutr(ref XmlReader xd, ref string txtNota)
    {
      string CST = "", vBC = "", pPIS = "", qBCProd = "", vAliqProd = "", vPIS = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("cst")) CST = lerValorTag(xd);
            else if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("ppis")) pPIS = lerValorTag(xd);
            else if (tag.Equals("qbcprod")) qBCProd = lerValorTag(xd);
            else if (tag.Equals("valiqprod")) vAliqProd = lerValorTag(xd);
            else if (tag.Equals("vpis")) vPIS = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("pisoutr"))
            {
              txtNota += "Q05|" + CST + "|" + vPIS + "|" + vBC + "|" + pPIS + "|" + qBCProd + "|" + vAliqProd + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// P record: base, customs expenses, II and IOF.
    /// </summary>
    private void TrataII(ref XmlReader xd, ref string txtNota)
    {
      string vBC = "", vDespAdu = "", vII = "", vIOF = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("vdespadu")) vDespAdu = lerValorTag(xd);
            else if (tag.Equals("vii")) vII = lerValorTag(xd);
            else if (tag.Equals("viof")) vIOF = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("ii"))
            {
              txtNota += "P|" + vBC + "|" + vDespAdu + "|" + vII + "|" + vIOF + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Writes O with the five header fields. Then, if an IPITrib element was seen, it writes O07
    /// and either O10 or O11; otherwise it writes O08 with the CST. A non-empty vBC picks O10 with
    /// base and rate; otherwise O11 gets unit value then quantity, so vUnid 1.50 and qUnid 10 give
    /// "O11|1.50|10|".
    /// </summary>
    private void TrataIPI(ref XmlReader xd, ref string txtNota)
    {
      string clEnq = "", CNPJProd = "", cSelo = "", qSelo = "", cEnq = "";
      string CST = "", vBC = "", qUnid = "", vUnid = "", pIPI = "", vIPI = "";
      bool ipiTributado = false;
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("clenq")) clEnq = lerValorTag(xd);
            else if (tag.Equals("cnpjprod")) CNPJProd = lerValorTag(xd);
            else if (tag.Equals("cselo")) cSelo = lerValorTag(xd);
            else if (tag.Equals("qselo")) qSelo = lerValorTag(xd);
            else if (tag.Equals("cenq")) cEnq = lerValorTag(xd);
            else if (tag.Equals("cst")) CST = lerValorTag(xd);
            else if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("qunid")) qUnid = lerValorTag(xd);
            else if (tag.Equals("vunid")) vUnid = lerValorTag(xd);
            else if (tag.Equals("pipi")) pIPI = lerValorTag(xd);
            else if (tag.Equals("vipi")) vIPI = lerValorTag(xd);
            else if (tag.Equals("ipitrib"))
            {
              ipiTributado = true;
            }
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("ipi"))
            {
              txtNota += "O|" + clEnq + "|" + CNPJProd + "|" + cSelo + "|" + qSelo + "|" + cEnq + "|\r\n";
              if (ipiTributado)
              {
                txtNota += "O07|" + CST + "|" + vIPI + "|\r\n";
                if (vBC.Length > 0)
                  txtNota += "O10|" + vBC + "|" + pIPI + "|\r\n";
                else
                  txtNota += "O11|" + vUnid + "|" + qUnid + "|\r\n";
              }
              else
              {
                txtNota += "O08|" + CST + "|\r\n";
              }
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// N02: origin, CST, base mode, base, rate and value.
    /// </summary>
    private void TrataICMS00(ref XmlReader xd, ref string txtNota)
    {
      string orig = "", CST = "", modBC = "", vBC = "", pICMS = "", vICMS = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("orig")) orig = lerValorTag(xd);
            else if (tag.Equals("cst")) CST = lerValorTag(xd);
            else if (tag.Equals("modbc")) modBC = lerValorTag(xd);
            else if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("picms")) pICMS = lerValorTag(xd);
            else if (tag.Equals("vicms")) vICMS = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("icms00"))
            {
              txtNota += "N02|" + orig + "|" + CST + "|" + modBC + "|" + vBC + "|" + pICMS + "|" + vICMS + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// N03 writes the six own-ICMS fields followed by the six ST fields.
    /// </summary>
    private void TrataICMS10(ref XmlReader xd, ref string txtNota)
    {
      string orig = "", CST = "", modBC = "", vBC = "", pICMS = "", vICMS = "";
      string modBCST = "", pMVAST = "", pRedBCST = "", vBCST = "", pICMSST = "", vICMSST = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("orig")) orig = lerValorTag(xd);
            else if (tag.Equals("cst")) CST = lerValorTag(xd);
            else if (tag.Equals("modbc")) modBC = lerValorTag(xd);
            else if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("picms")) pICMS = lerValorTag(xd);
            else if (tag.Equals("vicms")) vICMS = lerValorTag(xd);
            else if (tag.Equals("modbcst")) modBCST = lerValorTag(xd);
            else if (tag.Equals("pmvast")) pMVAST = lerValorTag(xd);
            else if (tag.Equals("predbcst")) pRedBCST = lerValorTag(xd);
            else if (tag.Equals("vbcst")) vBCST = lerValorTag(xd);
            else if (tag.Equals("picmsst")) pICMSST = lerValorTag(xd);
            else if (tag.Equals("vicmsst")) vICMSST = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("icms10"))
            {
              txtNota += "N03|" + orig + "|" + CST + "|" + modBC + "|" + vBC + "|" + pICMS + "|" + vICMS + "|" +
                modBCST + "|" + pMVAST + "|" + pRedBCST + "|" + vBCST + "|" + pICMSST + "|" + vICMSST + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// N04 places pRedBC between modBC and vBC.
    /// </summary>
    private void TrataICMS20(ref XmlReader xd, ref string txtNota)
    {
      string orig = "", CST = "", modBC = "", pRedBC = "", vBC = "", pICMS = "", vICMS = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("orig")) orig = lerValorTag(xd);
            else if (tag.Equals("cst")) CST = lerValorTag(xd);
            else if (tag.Equals("modbc")) modBC = lerValorTag(xd);
            else if (tag.Equals("predbc")) pRedBC = lerValorTag(xd);
            else if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("picms")) pICMS = lerValorTag(xd);
            else if (tag.Equals("vicms")) vICMS = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("icms20"))
            {
              txtNota += "N04|" + orig + "|" + CST + "|" + modBC + "|" + pRedBC + "|" + vBC + "|" + pICMS + "|" + vICMS + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// N05 has no own-ICMS values, only origin, CST and the six ST fields.
    /// </summary>
    private void TrataICMS30(ref XmlReader xd, ref string txtNota)
    {
      string orig = "", CST = "", modBCST = "", pMVAST = "", pRedBCST = "", vBCST = "", pICMSST = "", vICMSST = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("orig")) orig = lerValorTag(xd);
            else if (tag.Equals("cst")) CST = lerValorTag(xd);
            else if (tag.Equals("modbcst")) modBCST = lerValorTag(xd);
            else if (tag.Equals("pmvast")) pMVAST = lerValorTag(xd);
            else if (tag.Equals("predbcst")) pRedBCST = lerValorTag(xd);
            else if (tag.Equals("vbcst")) vBCST = lerValorTag(xd);
            else if (tag.Equals("picmsst")) pICMSST = lerValorTag(xd);
            else if (tag.Equals("vicmsst")) vICMSST = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("icms30"))
            {
              txtNota += "N05|" + orig + "|" + CST + "|" + modBCST + "|" + pMVAST + "|" + pRedBCST + "|" + vBCST + "|" + pICMSST + "|" + vICMSST + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// N06 carries origin and CST only.
    /// </summary>
    private void TrataICMS40(ref XmlReader xd, ref string txtNota)
    {
      string orig = "", CST = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("orig")) orig = lerValorTag(xd);
            else if (tag.Equals("cst")) CST = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("icms40"))
            {
              txtNota += "N06|" + orig + "|" + CST + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// N07 uses the same field order as N04.
    /// </summary>
    private void TrataICMS51(ref XmlReader xd, ref string txtNota)
    {
      string orig = "", CST = "", modBC = "", pRedBC = "", vBC = "", pICMS = "", vICMS = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("orig")) orig = lerValorTag(xd);
            else if (tag.Equals("cst")) CST = lerValorTag(xd);
            else if (tag.Equals("modbc")) modBC = lerValorTag(xd);
            else if (tag.Equals("predbc")) pRedBC = lerValorTag(xd);
            else if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("picms")) pICMS = lerValorTag(xd);
            else if (tag.Equals("vicms")) vICMS = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("icms51"))
            {
              txtNota += "N07|" + orig + "|" + CST + "|" + modBC + "|" + pRedBC + "|" + vBC + "|" + pICMS + "|" + vICMS + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// N08: origin, CST, ST base and ST value.
    /// </summary>
    private void TrataICMS60(ref XmlReader xd, ref string txtNota)
    {
      string orig = "", CST = "", vBCST = "", vICMSST = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("orig")) orig = lerValorTag(xd);
            else if (tag.Equals("cst")) CST = lerValorTag(xd);
            else if (tag.Equals("vbcst")) vBCST = lerValorTag(xd);
            else if (tag.Equals("vicmsst")) vICMSST = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("icms60"))
            {
              txtNota += "N08|" + orig + "|" + CST + "|" + vBCST + "|" + vICMSST + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// N09 repeats the N04 order and then adds the six ST fields.
    /// </summary>
    private void TrataICMS70(ref XmlReader xd, ref string txtNota)
    {
      string orig = "", CST = "", modBC = "", pRedBC = "", vBC = "", pICMS = "", vICMS = "";
      string modBCST = "", pMVAST = "", pRedBCST = "", vBCST = "", pICMSST = "", vICMSST = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("orig")) orig = lerValorTag(xd);
            else if (tag.Equals("cst")) CST = lerValorTag(xd);
            else if (tag.Equals("modbc")) modBC = lerValorTag(xd);
            else if (tag.Equals("predbc")) pRedBC = lerValorTag(xd);
            else if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("picms")) pICMS = lerValorTag(xd);
            else if (tag.Equals("vicms")) vICMS = lerValorTag(xd);
            else if (tag.Equals("modbcst")) modBCST = lerValorTag(xd);
            else if (tag.Equals("pmvast")) pMVAST = lerValorTag(xd);
            else if (tag.Equals("predbcst")) pRedBCST = lerValorTag(xd);
            else if (tag.Equals("vbcst")) vBCST = lerValorTag(xd);
            else if (tag.Equals("picmsst")) pICMSST = lerValorTag(xd);
            else if (tag.Equals("vicmsst")) vICMSST = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("icms70"))
            {
              txtNota += "N09|" + orig + "|" + CST + "|" + modBC + "|" + pRedBC + "|" + vBC + "|" + pICMS + "|" + vICMS + "|" +
                modBCST + "|" + pMVAST + "|" + pRedBCST + "|" + vBCST + "|" + pICMSST + "|" + vICMSST + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// The XML lists vBC before pRedBC, but N10 is written with pRedBC first, in the same order as
    /// N04 and N09.
    /// </summary>
    private void TrataICMS90(ref XmlReader xd, ref string txtNota)
    {
      string orig = "", CST = "", modBC = "", vBC = "", pRedBC = "", pICMS = "", vICMS = "";
      string modBCST = "", pMVAST = "", pRedBCST = "", vBCST = "", pICMSST = "", vICMSST = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("orig")) orig = lerValorTag(xd);
            else if (tag.Equals("cst")) CST = lerValorTag(xd);
            else if (tag.Equals("modbc")) modBC = lerValorTag(xd);
            else if (tag.Equals("vbc")) vBC = lerValorTag(xd);
            else if (tag.Equals("predbc")) pRedBC = lerValorTag(xd);
            else if (tag.Equals("picms")) pICMS = lerValorTag(xd);
            else if (tag.Equals("vicms")) vICMS = lerValorTag(xd);
            else if (tag.Equals("modbcst")) modBCST = lerValorTag(xd);
            else if (tag.Equals("pmvast")) pMVAST = lerValorTag(xd);
            else if (tag.Equals("predbcst")) pRedBCST = lerValorTag(xd);
            else if (tag.Equals("vbcst")) vBCST = lerValorTag(xd);
            else if (tag.Equals("picmsst")) pICMSST = lerValorTag(xd);
            else if (tag.Equals("vicmsst")) vICMSST = lerValorTag(xd);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("icms90"))
            {
              txtNota += "N10|" + orig + "|" + CST + "|" + modBC + "|" + pRedBC + "|" + vBC + "|" + pICMS + "|" + vICMS + "|" +
                modBCST + "|" + pMVAST + "|" + pRedBCST + "|" + vBCST + "|" + pICMSST + "|" + vICMSST + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Writes "M||" and "N||", then the record of the ICMS subgroup found. Only the groups 00 to 90
    /// named below are recognized; any other leaves just those two lines.
    /// </summary>
    private void TrataICMS(ref XmlReader xd, ref string txtNota)
    {
      string tag = "";
      txtNota += "M||\r\nN||\r\n";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (tag.Equals("icms00")) TrataICMS00(ref xd, ref txtNota);
            else if (tag.Equals("icms10")) TrataICMS10(ref xd, ref txtNota);
            else if (tag.Equals("icms20")) TrataICMS20(ref xd, ref txtNota);
            else if (tag.Equals("icms30")) TrataICMS30(ref xd, ref txtNota);
            else if (tag.Equals("icms40")) TrataICMS40(ref xd, ref txtNota);
            else if (tag.Equals("icms51")) TrataICMS51(ref xd, ref txtNota);
            else if (tag.Equals("icms60")) TrataICMS60(ref xd, ref txtNota);
            else if (tag.Equals("icms70")) TrataICMS70(ref xd, ref txtNota);
            else if (tag.Equals("icms90")) TrataICMS90(ref xd, ref txtNota);
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("icms")) return;
            break;
        }
      }
    }

    private void TrataTabDETPROD(ref XmlReader xd, ref string txtNota)
    {
      string cProd = "", cEAN = "", xProd = "", NCM = "", EXTIPI = "", genero = "", CFOP = "";
      string uCom = "", qCom = "", vUnCom = "", vProd = "", cEANTrib = "", uTrib = "", qTrib = "";
      string vUnTrib = "", vFrete = "", vSeg = "", vDesc = "";
      string tag = "";

      // The H line uses attributes of det. infAdProd is an element after imposto, so the main loop
      // fills it into this line when it comes; the attribute read here falls back to "".
      string nItem = xd.GetAttribute("nItem");
      string infAdProd = xd.GetAttribute("infAdProd");
      if (infAdProd == null)
        infAdProd = "";
      txtNota += "H|" + nItem + "|" + infAdProd + "|\r\n";

      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            // Line feeds are stripped from item values, on top of the pipes that lerValorTag
            // removes.
            if (tag.Equals("cprod")) cProd = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("cean")) cEAN = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("xprod")) xProd = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("ncm")) NCM = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("extipi")) EXTIPI = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("genero")) genero = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("cfop")) CFOP = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("ucom")) uCom = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("qcom")) qCom = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("vuncom")) vUnCom = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("vprod")) vProd = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("ceantrib")) cEANTrib = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("utrib")) uTrib = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("qtrib")) qTrib = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("vuntrib")) vUnTrib = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("vfrete")) vFrete = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("vseg")) vSeg = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("vdesc")) vDesc = lerValorTag(xd).Replace("\n", "");
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("prod"))
            {
              txtNota += "I|" + cProd + "|" + cEAN + "|" + xProd + "|" + NCM + "|" + EXTIPI + "|" + genero + "|" + CFOP + "|" +
                uCom + "|" + qCom + "|" + vUnCom + "|" + vProd + "|" + cEANTrib + "|" + uTrib + "|" + qTrib + "|" +
                vUnTrib + "|" + vFrete + "|" + vSeg + "|" + vDesc + "|\r\n";
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Writes E with name, IE and ISUF, then E02 or E03, then E05 with the address in a fixed
    /// order.
    /// </summary>
    private void TrataTabDEST(ref XmlReader xd, ref string txtNota)
    {
      string CNPJ = "", CPF = "", xNome = "", xLgr = "", nro = "", xCpl = "", xBairro = "", cMun = "";
      string xMun = "", UF = "", CEP = "", cPais = "", xPais = "", fone = "", IE = "", ISUF = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("cnpj")) CNPJ = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("cpf")) CPF = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("xnome")) xNome = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("xlgr")) xLgr = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("nro")) nro = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("xcpl")) xCpl = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("xbairro")) xBairro = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("cmun")) cMun = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("xmun")) xMun = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("uf")) UF = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("cep")) CEP = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("cpais")) cPais = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("xpais")) xPais = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("fone")) fone = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("ie")) IE = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("isuf")) ISUF = lerValorTag(xd).Replace("\n", "");
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("dest"))
            {
              string registro = "E|" + xNome + "|" + IE + "|" + ISUF + "|\r\n";
              // With no CNPJ an E03 line is written, even when CPF is empty too.
              if (CNPJ.Trim().Length > 0)
                registro += "E02|" + CNPJ + "|\r\n";
              else
                registro += "E03|" + CPF + "|\r\n";
              registro += "E05|" + xLgr + "|" + nro + "|" + xCpl + "|" + xBairro + "|" + cMun + "|" + xMun + "|" + UF + "|" +
                CEP + "|" + cPais + "|" + xPais + "|" + fone + "|\r\n";
              txtNota += registro;
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Writes C, then C02 or C02a, then C05. The lowercase "C02a" still matches when read back,
    /// since the text reader compares record ids in upper case.
    /// </summary>
    private void TrataTabEMIT(ref XmlReader xd, ref string txtNota)
    {
      string CNPJ = "", CPF = "", xNome = "", xFant = "", xLgr = "", nro = "", xCpl = "", xBairro = "";
      string cMun = "", xMun = "", UF = "", CEP = "", cPais = "", xPais = "", fone = "";
      string IE = "", IEST = "", IM = "", CNAE = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("cnpj")) CNPJ = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("cpf")) CPF = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("xnome")) xNome = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("xfant")) xFant = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("xlgr")) xLgr = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("nro")) nro = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("xcpl")) xCpl = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("xbairro")) xBairro = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("cmun")) cMun = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("xmun")) xMun = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("uf")) UF = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("cep")) CEP = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("cpais")) cPais = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("xpais")) xPais = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("fone")) fone = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("ie")) IE = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("iest")) IEST = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("im")) IM = lerValorTag(xd).Replace("\n", "");
            else if (tag.Equals("cnae")) CNAE = lerValorTag(xd).Replace("\n", "");
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("emit"))
            {
              string registro = "C|" + xNome + "|" + xFant + "|" + IE + "|" + IEST + "|" + IM + "|" + CNAE + "|\r\n";
              if (CNPJ.Trim().Length > 0)
                registro += "C02|" + CNPJ + "|\r\n";
              else
                registro += "C02a|" + CPF + "|\r\n";
              registro += "C05|" + xLgr + "|" + nro + "|" + xCpl + "|" + xBairro + "|" + cMun + "|" + xMun + "|" + UF + "|" +
                CEP + "|" + cPais + "|" + xPais + "|" + fone + "|\r\n";
              txtNota += registro;
              return;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Writes B with eighteen ide values, then B13 for the last refNFe and B14 for the last refNF,
    /// each only when present. Only dEmi and dSaiEnt are read, so an ide that carries dhEmi and
    /// dhSaiEnt instead leaves those fields empty.
    /// </summary>
    private void TrataTagIDE(ref XmlReader xd, ref string txtNota)
    {
      string cUF = "", cNF = "", natOp = "", indPag = "", mod = "", serie = "", nNF = "", dEmi = "", dSaiEnt = "";
      string tpNF = "", cMunFG = "", tpImp = "", tpEmis = "", cDV = "", tpAmb = "", finNFe = "", procEmi = "", verProc = "";
      string refNFe = "";
      string refCUF = "", refAAMM = "", refCNPJ = "", refMod = "", refSerie = "", refNNF = "";
      string registroRefNF = "";
      string tag = "";
      while (!xd.EOF)
      {
        xd.Read();
        switch (xd.NodeType)
        {
          case XmlNodeType.Element:
            tag = xd.Name.ToLower();
            if (xd.IsEmptyElement) break;
            if (tag.Equals("cuf")) cUF = lerValorTag(xd);
            else if (tag.Equals("cnf")) cNF = lerValorTag(xd);
            else if (tag.Equals("natop")) natOp = lerValorTag(xd);
            else if (tag.Equals("indpag")) indPag = lerValorTag(xd);
            else if (tag.Equals("mod")) mod = lerValorTag(xd);
            else if (tag.Equals("serie")) serie = lerValorTag(xd);
            else if (tag.Equals("nnf")) nNF = lerValorTag(xd);
            else if (tag.Equals("demi")) dEmi = lerValorTag(xd);
            else if (tag.Equals("dsaient")) dSaiEnt = lerValorTag(xd);
            else if (tag.Equals("tpnf")) tpNF = lerValorTag(xd);
            else if (tag.Equals("cmunfg")) cMunFG = lerValorTag(xd);
            else if (tag.Equals("tpimp")) tpImp = lerValorTag(xd);
            else if (tag.Equals("tpemis")) tpEmis = lerValorTag(xd);
            else if (tag.Equals("cdv")) cDV = lerValorTag(xd);
            else if (tag.Equals("tpamb")) tpAmb = lerValorTag(xd);
            else if (tag.Equals("finnfe")) finNFe = lerValorTag(xd);
            else if (tag.Equals("procemi")) procEmi = lerValorTag(xd);
            else if (tag.Equals("verproc")) verProc = lerValorTag(xd);
            else if (tag.Equals("refnfe")) refNFe = lerValorTag(xd);
            else if (tag.Equals("refnf"))
            {
              // The nested loop consumes refNF's children itself, so its cUF, mod, serie and nNF
              // never overwrite the ide values of the same names. It ends on refNF's end tag,
              // where the outer loop resumes.
              while (!(xd.NodeType == XmlNodeType.EndElement && xd.Name.ToLower().Equals("refnf")))
              {
                if (xd.NodeType == XmlNodeType.Element && !xd.IsEmptyElement)
                {
                  string refTag = xd.Name.ToLower();
                  if (refTag.Equals("cuf")) refCUF = lerValorTag(xd);
                  else if (refTag.Equals("aamm")) refAAMM = lerValorTag(xd);
                  else if (refTag.Equals("cnpj")) refCNPJ = lerValorTag(xd);
                  else if (refTag.Equals("mod")) refMod = lerValorTag(xd);
                  else if (refTag.Equals("serie")) refSerie = lerValorTag(xd);
                  else if (refTag.Equals("nnf")) refNNF = lerValorTag(xd);
                }
                xd.Read();
              }
              // The closing '|' is not part of registroRefNF; it is added when the line is
              // written, and a later refNF replaces this one.
              registroRefNF = "B14|" + refCUF + "|" + refAAMM + "|" + refCNPJ + "|" + refMod + "|" + refSerie + "|" + refNNF;
            }
            break;
          case XmlNodeType.EndElement:
            tag = xd.Name.ToLower();
            if (tag.Equals("ide"))
            {
              txtNota += "B|" + cUF + "|" + cNF + "|" + natOp + "|" + indPag + "|" + mod + "|" + serie + "|" + nNF + "|" +
                dEmi + "|" + dSaiEnt + "|" + tpNF + "|" + cMunFG + "|" + tpImp + "|" + tpEmis + "|" + cDV + "|" +
                tpAmb + "|" + finNFe + "|" + procEmi + "|" + verProc + "|\r\n";
              if (refNFe.Length > 0)
                txtNota += "B13|" + refNFe + "|\r\n";
              if (registroRefNF.Length > 0)
                txtNota += registroRefNF + "|\r\n";
              return;
            }
            break;
        }
      }
    }

  }
}
