/*
 * Signs an XML file in place with an enveloped XML digital signature, using the private key of a
 * certificate taken from the current user's personal store. Assinar reads the whole file, looks up
 * store entries whose subject distinguished name equals that of the certificate passed in, and
 * checks that exactly one element named pUri exists. It then signs with a reference to pUri plus
 * enveloped and C14N transforms, appends the Signature to the root element and overwrites the
 * file. Outcomes after the file is read are reported through vResultado and vResultadoString, not
 * exceptions, and the signed text is also kept in vXMLStringAssinado.
 */
using System;
using System.Xml;
using System.IO;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Security.Cryptography.Pkcs;
using System.Windows.Forms;

namespace BraroLio
{
public class novaAssinatura
{
    /// <summary>
    /// Outcome code set by Assinar: 0 success, 1 certificate store failure, 2 no matching
    /// certificate, 3 XML not loadable, 4 pUri element absent, 5 pUri element repeated, 6 signing
    /// or writing failed.
    /// </summary>
    public int vResultado;
    public string vResultadoString;
    /// <summary>
    /// Set only on success and not cleared at the start of Assinar, so after a failed run it can
    /// still hold an earlier result.
    /// </summary>
    public String vXMLStringAssinado;
    private XmlDocument XMLDoc;



    public void Assinar(String pArqXMLAssinar, String pUri, X509Certificate2 pCertificado)
    {

        // The file is read before the try block, so a missing or locked file throws to the caller
        // and leaves vResultado as it was.
        StreamReader SR = System.IO.File.OpenText(pArqXMLAssinar);
        string oXml = SR.ReadToEnd();
        SR.Close();

        // Reset first so a reused instance doesn't report the previous run; each failure branch
        // below overwrites both fields.
        vResultado = 0;
        vResultadoString = "Assinatura realizada com sucesso";


        try
        {
            //pega o certificado
            string CNPJCertificado = "";

            if (pCertificado != null)
            {
                CNPJCertificado = pCertificado.Subject.ToString();
            }

            X509Certificate2 certificado = new X509Certificate2();
            X509Store Store = new X509Store("MY", StoreLocation.CurrentUser);
            Store.Open(OpenFlags.OpenExistingOnly);
            X509Certificate2Collection cers = Store.Certificates;
            // Matches the exact subject distinguished name of pCertificado; with validOnly false,
            // expired or untrusted entries match too. A null pCertificado leaves the search text
            // empty.
            X509Certificate2Collection cersFiltrado = cers.Find(X509FindType.FindBySubjectDistinguishedName, CNPJCertificado, false);



            if (cersFiltrado.Count == 0)
            {
                vResultado = 2;
                vResultadoString = "Problemas no certificado digital";
            }
            else
            {
                // When several store entries share the subject, the first one found is used.
                certificado = cersFiltrado[0];

                string chavePublica = certificado.GetKeyAlgorithm().ToString();

                //cria o objeto XML
                XmlDocument doc = new XmlDocument();
                // Whitespace is dropped on load, so both the signed content and the file written
                // later carry no formatting whitespace.
                doc.PreserveWhitespace = false;


                try
                {
                    //Carrega o XML
                    doc.LoadXml(oXml);

                    // pUri is matched here as an element tag name and then used unchanged as the
                    // Reference URI below.
                    int qtdeRef = doc.GetElementsByTagName(pUri).Count;


                    if (qtdeRef == 0)
                    {
                        vResultado = 4;
                        vResultadoString = "A tag de assinatura " + pUri.Trim() + " não existe";
                    }
                    else
                    {
                        if (qtdeRef > 1)
                        {
                            vResultado = 5;
                            vResultadoString = "A tag de assinatura " + pUri.Trim() + " não é unica";
                        }
                        else
                        {
                            //SIGNATURE

                            try
                            {
                                //cria o objeto que irá fazer a assinatura do XML
                                SignedXml signedXml = new SignedXml(doc);



                                //adiciona a chave privada ao processo de assinatura
                                signedXml.SigningKey = certificado.PrivateKey;

                                //cria a referencia
                                Reference reference = new Reference();

                                //adiciona a uri de referencia
                                reference.Uri = pUri;


                                //adiciona a lista de transforms a serem executados, neste caso somente o EnvelopedSignatureTransform, que envelopa a assinatura
                                XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
                                reference.AddTransform(env);

                                // Canonicalization is added after the enveloped transform, so the
                                // digest covers the canonical form of the content with the
                                // Signature element left out.
                                XmlDsigC14NTransform c14 = new XmlDsigC14NTransform();
                                reference.AddTransform(c14);

                                // adicionar uma referência
                                signedXml.AddReference(reference);




                                //carrega informações do certificado no objeto de assinatura
                                KeyInfo keyInfo = new KeyInfo();
                                // The certificate itself goes into KeyInfo, so the signed document
                                // carries the public key needed to check it.
                                keyInfo.AddClause(new KeyInfoX509Data(certificado));
                                signedXml.KeyInfo = keyInfo;






                                //computa a assinatura 
                                signedXml.ComputeSignature();

                                //recupera a representação XML da assinatura e armazena no objeto XmlElement
                                XmlElement xmlDigitalSignature = signedXml.GetXml();

                                //adiciona a assinatura ao elemento raiz
                                doc.DocumentElement.AppendChild(doc.ImportNode(xmlDigitalSignature, true));

                                //salva o xml assinado
                                this.XMLDoc = new XmlDocument();
                                this.XMLDoc.PreserveWhitespace = false;
                                this.XMLDoc = doc;



                                this.vXMLStringAssinado = this.XMLDoc.OuterXml;
                                // The source file is overwritten with the signed text;
                                // File.CreateText writes UTF-8 without a byte order mark.
                                StreamWriter SW2 = System.IO.File.CreateText(pArqXMLAssinar);
                                SW2.Write(this.vXMLStringAssinado);
                                SW2.Close();
                            }

                            catch (Exception caughtError)
                            {
                                // Code 6 also covers failures while writing the file, since that
                                // happens inside this try.
                                vResultado = 6;
                                vResultadoString = "Erro ao assinar o documento - " + caughtError.Message;
                            }
                        }
                    }
                }
                catch (Exception caughtError)
                {
                    vResultado = 3;
                    vResultadoString = "XML mal formado - " + caughtError.Message;
                }
            }
        }
        catch (Exception caughtError)
        {
            vResultado = 1;
            vResultadoString = "Problema ao acessar o certificado digital" + caughtError.Message;
        }
    }
}
}
