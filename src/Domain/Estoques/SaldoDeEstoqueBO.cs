/*
 * A stock balance: quantity, average cost and total value held.
 */
namespace Domain.Estoques {
    public class SaldoDeEstoqueBO : BasicBO {
        public decimal CustoMedio { get; set; }
        public decimal Quantidade { get; set; }
        public decimal Valor { get; set; }
    }
}
