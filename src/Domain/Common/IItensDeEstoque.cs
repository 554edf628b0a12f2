/*
 * Looks up an ItemDeEstoqueBO by its Id.
 */
using Domain.Estoques;

namespace Domain.Common {
    public interface IItensDeEstoque {
        ItemDeEstoqueBO Consulta(int id);
    }
}
