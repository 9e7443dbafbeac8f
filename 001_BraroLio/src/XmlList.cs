/*
 * Collects XML strings together with a success flag and an error message, so one object can return
 * several documents or report one failure.
 */
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Collections;

namespace BraroLio
{
    public class XmlList
    {
        private bool ok_ = true;
        private string erro_ = "";
        private ArrayList xml_ = new ArrayList();

        public XmlList()
        {
        }
        public void addXML(string xml)
        {
            // Adding a document sets the flag back to true, so an error set earlier stops showing
            // in isOK, though getErro still returns its text.
            ok_ = true;
            xml_.Add(xml);
        }

        public void setErro(string erro)
        {
            ok_ = false;
            erro_ = erro;
        }

        public bool isOK()
        {
            return ok_;
        }
        public string getErro()
        {
            return erro_;
        }

        public string[] getXML()
        {
            string[] retorno = new string[xml_.Count];
            for (int i = 0; i < xml_.Count; i++)
                retorno[i] = xml_[i].ToString();

            return retorno;
        }
    }
}
