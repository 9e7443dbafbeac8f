using System;

namespace JalsaTo.cls
{
    /// <summary>
    /// One UF of a combo box: cUF is the value, xUF the text shown.
    /// </summary>
    public class UF
    {
        public String cUF { get; }
        public String xUF { get; }

        public UF(String cUF, String xUF)
        {
            this.cUF = cUF;
            this.xUF = xUF;
        }
    }
}
