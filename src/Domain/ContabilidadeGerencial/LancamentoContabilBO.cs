/*
 * An accounting entry: header fields plus a list of Partidas, each a debit and a credit on one
 * account. The list exists from construction and cannot be replaced. Valida throws unless the
 * debit total equals the credit total, which an empty list passes as 0 = 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.ContabilidadeGerencial {
    public class LancamentoContabilBO : BasicBO {
        public class Partida {
            public int IdContaContabil { get; set; }
            public decimal ValorCredito { get; set; }
            public decimal ValorDebito { get; set; }
        }

        public DateTime DataReferencia { get; set; }
        public string Historico { get; set; }
        public int IdAnoAgricola { get; set; }
        public int IdEmpresa { get; set; }
        public int IdOrigem { get; set; }
        public string NumeroDocumento { get; set; }
        public string Origem { get; set; }
        /// <summary>
        /// Valor is a plain field; nothing here ties it to the Partidas.
        /// </summary>
        public decimal Valor { get; set; }

        public void AdicionaPartida(Partida partida) {
            Partidas.Add(partida);
        }

        public void Valida() {
            if (Partidas.Sum(p => p.ValorDebito) != Partidas.Sum(p => p.ValorCredito))
                throw new Exception("Débitos e créditos do lançamento não conferem!");
        }

        public List<Partida> Partidas { get; } = new List<Partida>();
    }
}
