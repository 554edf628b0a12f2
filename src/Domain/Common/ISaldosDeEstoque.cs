/*
 * Gives the current balance of one item in one place and lote.
 */
using Domain.Estoques;

namespace Domain.Common {
    public interface ISaldosDeEstoque {
        SaldoDeEstoqueBO ConsultaSaldoAtual(int idLocal, int idItem, string numeroDoLote);
    }
}
