/*
 * Gathers every lookup a domain object reaches through its Repositorio property, one property per
 * kind of record.
 */
namespace Domain.Common {
    public interface IRepositorio {
        IAnosAgricolas AnosAgricolas { get; }
        IGruposDeEstoque GruposDeEstoque { get; }
        IItensDeEstoque ItensDeEstoque { get; }
        ILocaisDeArmazenagem LocaisDeArmazenagem { get; }
        ISaldosDeEstoque SaldosDeEstoque { get; }
        IUnidadesDeMedida UnidadesDeMedida { get; }
        IUsuarios Usuarios { get; }
    }
}
