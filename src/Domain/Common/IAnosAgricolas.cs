/*
 * Finds the AnoAgricolaBO that a given date falls in.
 */
using Domain.ContabilidadeGerencial;
using System;

namespace Domain.Common {
    public interface IAnosAgricolas {
        AnoAgricolaBO ConsultaAno(DateTime data);
    }
}
