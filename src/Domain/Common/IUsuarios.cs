/*
 * Gives the user of the current session as a BasicBO.
 */
namespace Domain.Common {
    public interface IUsuarios {
        BasicBO ConsultaUsuarioDaSessao();
    }
}
