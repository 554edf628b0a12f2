/*
 * Looks up a GrupoDeEstoqueBO by its Id.
 */
using Domain.Estoques;

namespace Domain.Common {
    public interface IGruposDeEstoque {
        GrupoDeEstoqueBO Consulta(int id);
    }
}
