// Stand-in for the outside toll-voucher provider (a payment service that can't be had here): the
// voucher dialogs buy, cancel and change the vehicle of a route's voucher through it. It answers each
// request from what it was sent and keeps the purchases it made in run/vale-pedagio.txt (one line a
// purchase: id|status), so that it refuses to cancel or move one it never sold or already cancelled.
using System;
using System.Collections.Generic;
using System.IO;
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
        public const string cnpj = "45876132000110";
        private static long ultimo_ = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        private static readonly string arquivo_ = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "run", "vale-pedagio.txt");

        /// <summary>A purchase: a purchase id of its own (digits, increasing) and the value sent.</summary>
        public static Resposta comprar(string cnpjEmitente, string ufOrigem, string municipioOrigem, string ufDestino,
            string municipioDestino, string placa, decimal valor)
        {
            foreach (string s in new[] { cnpjEmitente, ufOrigem, municipioOrigem, ufDestino, municipioDestino, placa })
                if (string.IsNullOrWhiteSpace(s)) throw new ArgumentException("Compra recusada: rota, veículo ou emitente não informado.");
            if (valor <= 0) throw new ArgumentException("Compra recusada: valor inválido.");
            var r = new Resposta { idCompra = Interlocked.Increment(ref ultimo_).ToString(), valor = valor, status = "COMPRADA" };
            lock (arquivo_) File.AppendAllText(arquivo_, r.idCompra + "|" + r.status + "\n");
            return r;
        }

        public static Resposta cancelar(string idCompra)
        {
            return muda(idCompra, "CANCELADA", "Cancelamento recusado");
        }

        public static Resposta alterarVeiculo(string idCompra, string placa)
        {
            if (string.IsNullOrWhiteSpace(placa)) throw new ArgumentException("Alteração recusada: placa não informada.");
            return muda(idCompra, "VEICULO ALTERADO", "Alteração recusada");
        }

        // A sold purchase that is not cancelled takes its new status; any other id is refused.
        private static Resposta muda(string idCompra, string status, string recusa)
        {
            lock (arquivo_)
            {
                var linhas = new List<string>(File.Exists(arquivo_) ? File.ReadAllLines(arquivo_) : new string[0]);
                int i = linhas.FindIndex(l => l.Split('|')[0] == idCompra);
                if (i < 0) throw new ArgumentException(recusa + ": compra " + idCompra + " não vendida por este fornecedor.");
                if (linhas[i].Split('|')[1] == "CANCELADA") throw new ArgumentException(recusa + ": compra " + idCompra + " já cancelada.");
                linhas[i] = idCompra + "|" + status;
                File.WriteAllLines(arquivo_, linhas);
            }
            return new Resposta { idCompra = idCompra, status = status };
        }
    }
}
