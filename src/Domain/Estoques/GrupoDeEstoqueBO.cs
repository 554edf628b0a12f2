/*
 * A stock group with the ledger account its items are posted to.
 */
namespace Domain.Estoques {
    public class GrupoDeEstoqueBO : BasicBO {
        public int IdContaContabil { get; set; }
    }
}
