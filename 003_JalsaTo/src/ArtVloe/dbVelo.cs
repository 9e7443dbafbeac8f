using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using JalsaTo.cls;

namespace ArtVloe
{
    /// <summary>
    /// Toll-voucher purchases (table vale_pedagio).
    /// </summary>
    public class dbVelo
    {
        /// <summary>
        /// Purchases between two days ('yyyy-MM-dd', both included) whose id, plate, towns, status or
        /// company contain filtro; a null argument leaves its criterion out.
        /// </summary>
        public static DataTable listaVales(string dataIni, string dataFim, string filtro)
        {
            string sql = "SELECT datacompra AS dataCompra, idcompra, uforigem AS ufOrigem, municipioorigem, ufdestino, municipiodestino, placa, " +
                "valorcompra, status FROM vale_pedagio WHERE 1 = 1";
            List<object> valores = new List<object>();
            if (dataIni != null)
            {
                sql += " AND datacompra >= ?";
                valores.Add(DateTime.ParseExact(dataIni, "yyyy-MM-dd", CultureInfo.InvariantCulture));
            }
            if (dataFim != null)
            {
                sql += " AND datacompra < ?";
                valores.Add(DateTime.ParseExact(dataFim, "yyyy-MM-dd", CultureInfo.InvariantCulture).AddDays(1));
            }
            if (filtro != null)
            {
                sql += " AND (idcompra LIKE ? OR placa LIKE ? OR municipioorigem LIKE ? OR municipiodestino LIKE ? OR status LIKE ? OR cnpj LIKE ?)";
                for (int i = 0; i < 6; i++) valores.Add("%" + filtro + "%");
            }
            return Banco.consulta(sql + " ORDER BY datacompra", valores.ToArray());
        }

        public static void gravaCompra(string cnpj, string idCompra, string ufOrigem, string municipioOrigem, string ufDestino,
            string municipioDestino, string placa, decimal valor, string status)
        {
            Banco.executa("INSERT INTO vale_pedagio (cnpj, datacompra, idcompra, uforigem, municipioorigem, ufdestino, municipiodestino, placa, " +
                "valorcompra, status) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", cnpj, DateTime.Now, idCompra, ufOrigem, municipioOrigem, ufDestino,
                municipioDestino, placa, (double)valor, status);
        }

        /// <summary>
        /// New status of a purchase, and its new plate unless placa is null.
        /// </summary>
        public static void atualizaCompra(string idCompra, string status, string placa)
        {
            Banco.executa("UPDATE vale_pedagio SET status = ?, placa = COALESCE(?, placa) WHERE idcompra = ?", status, placa, idCompra);
        }
    }
}
