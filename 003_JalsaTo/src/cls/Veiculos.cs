using System.Collections.Generic;
using System.Data;

namespace JalsaTo.cls
{
    /// <summary>
    /// A vehicle of table veiculos (or a trailer of reboques); the manifest's vehicle is one too.
    /// </summary>
    public class Veiculos
    {
        public string nome { get; set; } = "";
        public string placa { get; set; } = "";
        public string tara { get; set; } = "";
        public string capKG { get; set; } = "";
        public string tpRod { get; set; } = "";
        public string tpCar { get; set; } = "";
        public string UF { get; set; } = "";

        /// <summary>
        /// All vehicles, each nome showing "name - plate" for the lists.
        /// </summary>
        public static List<Veiculos> obterTodosVeiculosConcatNomePlaca()
        {
            List<Veiculos> lista = new List<Veiculos>();
            foreach (DataRow r in Banco.consulta("SELECT nome, placa, tara, tprod, tpcar, uf FROM veiculos ORDER BY nome").Rows)
            {
                Veiculos v = new Veiculos();
                v.nome = r["nome"] + " - " + r["placa"];
                v.placa = r["placa"].ToString();
                v.tara = r["tara"].ToString();
                v.tpRod = r["tprod"].ToString();
                v.tpCar = r["tpcar"].ToString();
                v.UF = r["uf"].ToString();
                lista.Add(v);
            }
            return lista;
        }
    }
}
