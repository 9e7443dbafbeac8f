// Stand-in for the outside toll-voucher provider (a payment service that can't be had here): the
// voucher dialogs buy, cancel and change the vehicle of a route's voucher through it. It keeps no
// state and answers each request from what it was sent.
using System;
using System.Threading;

namespace ValePedagioFornecedor
{
    public class Resposta
    {
        public string idCompra = "", status = "";
        public decimal valor;
    }

    public class ValePedagioProvider
    {
        /// <summary>The provider's CNPJ, which the manifest names as the voucher's supplier.</summary>
        public const string cnpj = "11222333000181";
        private static long ultimo_ = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

        /// <summary>A purchase: a purchase id of its own (digits, increasing) and the value sent.</summary>
        public static Resposta comprar(string cnpjEmitente, string ufOrigem, string municipioOrigem, string ufDestino,
            string municipioDestino, string placa, decimal valor)
        {
            foreach (string s in new[] { cnpjEmitente, ufOrigem, municipioOrigem, ufDestino, municipioDestino, placa })
                if (string.IsNullOrWhiteSpace(s)) throw new ArgumentException("Compra recusada: rota, veículo ou emitente não informado.");
            if (valor <= 0) throw new ArgumentException("Compra recusada: valor inválido.");
            return new Resposta { idCompra = Interlocked.Increment(ref ultimo_).ToString(), valor = valor, status = "COMPRADA" };
        }

        public static Resposta cancelar(string idCompra)
        {
            return new Resposta { idCompra = idCompra, status = "CANCELADA" };
        }

        public static Resposta alterarVeiculo(string idCompra, string placa)
        {
            if (string.IsNullOrWhiteSpace(placa)) throw new ArgumentException("Alteração recusada: placa não informada.");
            return new Resposta { idCompra = idCompra, status = "VEICULO ALTERADO" };
        }
    }
}
