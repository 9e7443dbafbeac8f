/*
 * Defines a fixed set of internal MDF document statuses, each pairing a three-digit code with a
 * display text. The private constructor limits the instances to the six static fields declared
 * here.
 */
using System;

namespace BraroLio
{
    public class StatusInternosMDF
    {
        private String cStat_ = "";
        private String xMotivo_ = "";

        /// <summary>
        /// Codes run from "001" to "006" in declaration order. getcStat returns the code and
        /// getxMotivo the text.
        /// </summary>
        public static StatusInternosMDF STATUS_EM_DIGITACAO = new StatusInternosMDF("001", "EM DIGITAÇÃO");
        public static StatusInternosMDF STATUS_AGUARDANDO_ENVIO = new StatusInternosMDF("002", "AGUARDANDO ENVIO");
        public static StatusInternosMDF STATUS_AGUARDANDO_CANCELAMENTO = new StatusInternosMDF("003", "AGUARDANDO CANCELAMENTO");
        public static StatusInternosMDF STATUS_AGUARDANDO_CONSULTA = new StatusInternosMDF("004", "AGUARDANDO CONSULTA NO SEFAZ");
        public static StatusInternosMDF STATUS_AGUARDANDO_ENCERRAMENTO = new StatusInternosMDF("005", "AGUARDANDO ENCERRAMENTO");
        public static StatusInternosMDF STATUS_EM_CONTIGENCIA = new StatusInternosMDF("006", "EM CONTIGÊNCIA");

        private StatusInternosMDF(String cs, String xm)
        {
            cStat_ = cs;
            xMotivo_ = xm;
        }
        public String getcStat()
        {
            return cStat_;
        }
        public String getxMotivo()
        {
            return xMotivo_;
        }
    }
}
