// Stand-in: an in-memory replacement for the application's data layer, which hands each BO its Repositorio.
// The caller fills its records; each query answers from them, and null for what is not there.
using Domain.Common;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using System;
using System.Collections.Generic;

namespace Stubs {
    public class RepositorioEmMemoria : IRepositorio, IAnosAgricolas, IGruposDeEstoque, IItensDeEstoque, ILocaisDeArmazenagem, ISaldosDeEstoque, IUnidadesDeMedida, IUsuarios {
        public List<AnoAgricolaBO> Anos { get; } = new();
        public List<GrupoDeEstoqueBO> Grupos { get; } = new();
        public List<ItemDeEstoqueBO> Itens { get; } = new();
        public List<LocalDeArmazenagemBO> Locais { get; } = new();
        public Dictionary<(int IdLocal, int IdItem, string NumeroDoLote), SaldoDeEstoqueBO> Saldos { get; } = new();
        public List<UnidadeDeMedidaBO> Unidades { get; } = new();
        public BasicBO UsuarioDaSessao { get; set; }

        public IAnosAgricolas AnosAgricolas => this;
        public IGruposDeEstoque GruposDeEstoque => this;
        public IItensDeEstoque ItensDeEstoque => this;
        public ILocaisDeArmazenagem LocaisDeArmazenagem => this;
        public ISaldosDeEstoque SaldosDeEstoque => this;
        public IUnidadesDeMedida UnidadesDeMedida => this;
        public IUsuarios Usuarios => this;

        public AnoAgricolaBO ConsultaAno(DateTime data) => Anos.Find(a => a.DataInicial <= data && data <= a.DataFinal);
        GrupoDeEstoqueBO IGruposDeEstoque.Consulta(int id) => Grupos.Find(g => g.Id == id);
        ItemDeEstoqueBO IItensDeEstoque.Consulta(int id) => Itens.Find(i => i.Id == id);
        public LocalDeArmazenagemBO ConsultaLocal(int id) => Locais.Find(l => l.Id == id);
        public SaldoDeEstoqueBO ConsultaSaldoAtual(int idLocal, int idItem, string numeroDoLote) => Saldos.GetValueOrDefault((idLocal, idItem, numeroDoLote));
        UnidadeDeMedidaBO IUnidadesDeMedida.Consulta(int id) => Unidades.Find(u => u.Id == id);
        public BasicBO ConsultaUsuarioDaSessao() => UsuarioDaSessao;
    }
}
