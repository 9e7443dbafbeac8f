/*
 * Holds reply documents, each paired with an id and a CNPJ, plus a success flag and error message;
 * addXML wraps each entry in an xmlAndId and getXML copies them into a typed array.
 */
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Collections;

namespace BraroLio
{
    public class xmlAndId
    {
        public string Id_ = "";
        public string Xml_ = "";
        public string Cnpj_ = "";
        /// <summary>
        /// Arguments come in the order cnpj, id, xml, while XMLRetRecepcao.addXML takes id, cnpj,
        /// xml and reorders them when it calls here.
        /// </summary>
        public xmlAndId(string cnpj, string id, string xml)
        {
            Id_ = id;
            Xml_ = xml;
            Cnpj_ = cnpj;
        }
    }

    public class XMLRetRecepcao
    {
        private bool ok_ = true;
        private string erro_ = "";
        private ArrayList xml_ = new ArrayList();

        public void addXML(string id, string cnpj, string xml)
        {
            ok_ = true;
            xml_.Add(new xmlAndId(cnpj, id, xml));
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

        public xmlAndId[] getXML()
        {
            xmlAndId[] retorno = new xmlAndId[xml_.Count];
            int i = 0;
            // Entries stay in insertion order, and the array holds the same xmlAndId objects that
            // the list holds.
            foreach (xmlAndId item in xml_)
            {
                retorno[i] = item;
                i++;
            }
            return retorno;
        }
    }
}
