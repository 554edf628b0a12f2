/*
 * Looks up a UnidadeDeMedidaBO by its Id.
 */
using Domain.Estoques;

namespace Domain.Common {
    public interface IUnidadesDeMedida {
        UnidadeDeMedidaBO Consulta(int id);
    }
}
