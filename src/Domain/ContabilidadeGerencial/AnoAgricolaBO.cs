/*
 * An ano agrícola as a date range from DataInicial to DataFinal.
 */
using System;

namespace Domain.ContabilidadeGerencial {
    public class AnoAgricolaBO : BasicBO {
        public DateTime DataFinal { get; set; }
        public DateTime DataInicial { get; set; }
    }
}
