/*
 * Looks up a LocalDeArmazenagemBO by its Id.
 */
using Domain.Estoques;

namespace Domain.Common {
    public interface ILocaisDeArmazenagem {
        LocalDeArmazenagemBO ConsultaLocal(int id);
    }
}
