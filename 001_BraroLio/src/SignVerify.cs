using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace BraroLio
{
    public class SignVerify
    {
        /// <summary>
        /// Lists CurrentUser certificates as "&lt;first subject value&gt; | &lt;serial&gt;".
        /// Example: subject "CN=NOME:123, OU=X" gives "NOME:123 | &lt;serial&gt;". A subject
        /// without '=' makes m1[1] throw.
        /// </summary>
        public static string[] getCertificados()
        {
            String[] vRet = null;
            X509Store store = new X509Store(StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);

            vRet = new string[store.Certificates.Count];
            for (int i = 0; i < store.Certificates.Count; i++)
            {
                X509Certificate2 cert = store.Certificates[i];
                String[] m1 = cert.Subject.Split('=');
                String[] m2 = m1[1].Split(',');
                if (m2.Length > 0)
                    vRet[i] = m2[0] + " | " + cert.SerialNumber;
                else
                    vRet[i] = m1[1] + " | " + cert.SerialNumber;
            }

            store.Close();

            return vRet;
        }
        /// <summary>
        /// Returns the first certificate in the personal store whose serial equals certName,
        /// ignoring surrounding spaces. Returns null when none matches or on error. The comparison
        /// is case-sensitive, and SerialNumber is upper-case hex.
        /// </summary>
        public static X509Certificate2 GetSelectedCertificate(String certName, BraroLio.Certificado cert)
        {
            try
            {
                X509Certificate2 cert2 = null;
                // Abrimos o repositório de certificados
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadWrite | OpenFlags.MaxAllowed | OpenFlags.IncludeArchived);

                X509Certificate2Collection certCollection = store.Certificates;
                for (int i = 0; i < certCollection.Count; i++)
                {
                    cert2 = certCollection[i];
                    string serialNumberCertificado = cert2.SerialNumber;
                    if (serialNumberCertificado.Trim().Equals(certName.Trim()))
                    {
                        break;
                    }
                    // Reset so that a loop ending without a match returns null, not the last
                    // certificate checked.
                    cert2 = null;
                }
                
                store.Close();
                return cert2;
            }
            catch (Exception e)
            {
                BraroLio.Logs.addLog("SignVerify", "GetSelectedCertificate()", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Adds an enveloped XML-DSig signature over the element referenced by uri and appends it
        /// as the last child of the root. Every failure, including a missing certificate, is only
        /// logged with the step reached. The caller is not told, and the document gets no
        /// signature.
        /// </summary>
        public static void SignXML(XmlDocument doc, String serialNumberCert, String uri, String senhaCertificado, BraroLio.Certificado cert)
        {
            // Counts completed stages so the log shows where signing stopped. A logged 0 means the
            // certificate lookup failed.
            Int32 step = 0;
            try
            {
                SignedXml signedXml = new SignedXml(doc);
                // The tax services take RSA-SHA1 only; SHA-256 is the framework's default since 4.7.1.
                signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;

                X509Certificate2 selectedCert = null;

                selectedCert = GetSelectedCertificate(serialNumberCert, cert);

                if (selectedCert == null)
                    throw new Exception("Certificado Inexistente");


                step++;
                signedXml.SigningKey = selectedCert.PrivateKey;
                step++;
                step++;
                /* Create a reference to be signed. NOTE: pega o Id da tag assinada para ser mapeada do 
                  * XML 
                  */
                Reference reference = new Reference(uri);
                reference.DigestMethod = SignedXml.XmlDsigSHA1Url;
                step++;
                /* Add an enveloped transformation to the reference. */ 
                XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
                step++;
                reference.AddTransform(env);
                step++;
                // Transforms run in the order they are added: env first, then this one.
                XmlDsigEnvelopedSignatureTransform sig = new XmlDsigEnvelopedSignatureTransform();
                step++;
                sig.Algorithm = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                step++;
                reference.AddTransform(sig);
                step++;

                /* Add the reference to the SignedXml object. */ 

                signedXml.AddReference(reference);
                step++;
                /* Add an X509Data KeyInfo (helps recipient find key to validate). */
                KeyInfoX509Data info = new KeyInfoX509Data(selectedCert, X509IncludeOption.EndCertOnly);
                step++;
                signedXml.KeyInfo.AddClause(info);
                step++;
                signedXml.ComputeSignature();
                step++;
                // Get the XML representation of the signature and save it to an XmlElement object.
                XmlElement xmlDigitalSignature = signedXml.GetXml();
                step++;
                // Append the element to the XML document.
                doc.PreserveWhitespace = true;
                step++;
                // The enveloped transform leaves the Signature element out of the digest, so
                // adding it after ComputeSignature does not change what was signed.
                doc.DocumentElement.AppendChild(doc.ImportNode(xmlDigitalSignature, true));
                step++;
            }
            catch (Exception e)
            {
                BraroLio.Logs.addLog("SignVerify", "SignXML() 1 " + step, e.Message);
            }
        }
        /// <summary>
        /// Same as SignXML, but the signature goes under the first element named nodeName. If none
        /// exists, the indexer returns null and the failure is only logged.
        /// </summary>
        public static void SignXMLNfs(XmlDocument doc, String serialNumberCert, String uri, String senhaCertificado, BraroLio.Certificado cert, String nodeName)
        {
            Int32 step = 0;
            try
            {
                SignedXml signedXml = new SignedXml(doc);
                // The tax services take RSA-SHA1 only; SHA-256 is the framework's default since 4.7.1.
                signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;

                X509Certificate2 selectedCert = null;

                selectedCert = GetSelectedCertificate(serialNumberCert, cert);
                if (selectedCert == null)
                    throw new Exception("Certificado Inexistente");
                step++;
                if (selectedCert == null)
                    throw new Exception("Inexistent Certificate");
                step++;
                signedXml.SigningKey = selectedCert.PrivateKey;
                step++;
                step++;
                /* Create a reference to be signed. NOTE: pega o Id da tag assinada para ser mapeada do 
                  * XML 
                  */ 
                Reference reference = new Reference(uri);
                reference.DigestMethod = SignedXml.XmlDsigSHA1Url;
                step++;
                /* Add an enveloped transformation to the reference. */ 
                XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
                step++;
                reference.AddTransform(env);
                step++;
                XmlDsigEnvelopedSignatureTransform sig = new XmlDsigEnvelopedSignatureTransform();
                step++;
                sig.Algorithm = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                step++;
                reference.AddTransform(sig);
                step++;

                /* Add the reference to the SignedXml object. */ 

                signedXml.AddReference(reference);
                step++;
                /* Add an X509Data KeyInfo (helps recipient find key to validate). */
                KeyInfoX509Data info = new KeyInfoX509Data(selectedCert, X509IncludeOption.EndCertOnly);
                step++;
                signedXml.KeyInfo.AddClause(info);
                step++;
                signedXml.ComputeSignature();
                step++;
                // Get the XML representation of the signature and save it to an XmlElement object.
                XmlElement xmlDigitalSignature = signedXml.GetXml();
                step++;
                // Append the element to the XML document.
                doc.PreserveWhitespace = true;
                step++;
                doc.GetElementsByTagName(nodeName)[0].AppendChild(doc.ImportNode(xmlDigitalSignature, true));
                step++;
            }
            catch (Exception e)
            {
                BraroLio.Logs.addLog("SignVerify", "SignXML() 1 " + step, e.Message);
            }
        }

        /// <summary>
        /// Like the first overload, but the signature goes under the first element named node. This
        /// method counts fewer stages, so its step numbers do not line up with the other
        /// overloads'.
        /// </summary>
        public static void SignXML(XmlDocument doc, String serialNumberCert, String uri, String senhaCertificado, String node, BraroLio.Certificado cert)
        {
            Int32 step = 0;
            try
            {
                SignedXml signedXml = new SignedXml(doc);
                // The tax services take RSA-SHA1 only; SHA-256 is the framework's default since 4.7.1.
                signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;

                X509Certificate2 selectedCert = null;

                selectedCert = GetSelectedCertificate(serialNumberCert, cert);
                if (selectedCert == null)
                    throw new Exception("Certificado Inexistente");
                step++;
                signedXml.SigningKey = selectedCert.PrivateKey;
                /* Create a reference to be signed. NOTE: pega o Id da tag assinada para ser mapeada do 
                  * XML 
                  */
                Reference reference = new Reference(uri);
                reference.DigestMethod = SignedXml.XmlDsigSHA1Url;
                step++;
                /* Add an enveloped transformation to the reference. */ 
                XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
                reference.AddTransform(env);
                step++;
                XmlDsigEnvelopedSignatureTransform sig = new XmlDsigEnvelopedSignatureTransform();
                sig.Algorithm = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                step++;
                reference.AddTransform(sig);
                step++;
                /* Add the reference to the SignedXml object. */ 

                signedXml.AddReference(reference);
                step++;
                /* Add an X509Data KeyInfo (helps recipient find key to validate). */
                KeyInfoX509Data info = new KeyInfoX509Data(selectedCert, X509IncludeOption.EndCertOnly);
                signedXml.KeyInfo.AddClause(info);
                step++;
                signedXml.ComputeSignature();
                step++;
                // Get the XML representation of the signature and save it to an XmlElement object.
                XmlElement xmlDigitalSignature = signedXml.GetXml();
                step++;
                // Append the element to the XML document.
                doc.PreserveWhitespace = true;
                XmlNode root = doc.GetElementsByTagName(node)[0];
                root.AppendChild(doc.ImportNode(xmlDigitalSignature, true));
                step++;
            }
            catch (Exception e)
            {
                BraroLio.Logs.addLog("SignVerify", "SignXML() 2 " + step, e.Message);
            }
        }
    }
}
