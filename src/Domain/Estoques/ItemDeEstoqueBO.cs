/*
 * A stock item whose unit and group are loaded lazily from its Repositorio by IdUnidade and
 * IdGrupoDeEstoque. Each result is cached in a private field until the matching Id changes, which
 * clears the cache and raises PropertyChanged for both the Id and the loaded property. A missing
 * record throws a message naming the item's Nome, and with no Repositorio set the read fails on a
 * null reference.
 */
using System;

namespace Domain.Estoques {
    public class ItemDeEstoqueBO : BasicBO {
        public string Nome { get; set; }

        public int IdUnidade {
            get { return idUnidade; }
            set {
                if (idUnidade == value)
                    return;

                idUnidade = value;

                OnPropertyChanged(nameof(Unidade));
                OnPropertyChanged(nameof(IdUnidade));

                unidade = null;
            }
        }

        public int IdGrupoDeEstoque {
            get { return idGrupoDeEstoque; }
            set {
                if (idGrupoDeEstoque == value)
                    return;

                idGrupoDeEstoque = value;

                OnPropertyChanged(nameof(GrupoDeEstoque));
                OnPropertyChanged(nameof(IdGrupoDeEstoque));

                grupoDeEstoque = null;
            }
        }

        public UnidadeDeMedidaBO Unidade {
            get {
                if (unidade != null)
                    return unidade;

                unidade = Repositorio.UnidadesDeMedida.Consulta(idUnidade) ?? throw new Exception($"Unidade de {Nome} não cadastrada!");
                // The loaded unit keeps any Repositorio it already has and only otherwise takes
                // this item's, so its own lookups can reach the data.
                unidade.Repositorio = unidade.Repositorio ?? Repositorio;

                return unidade;
            }
        }

        public GrupoDeEstoqueBO GrupoDeEstoque {
            get {
                if (grupoDeEstoque != null)
                    return grupoDeEstoque;

                grupoDeEstoque = Repositorio.GruposDeEstoque.Consulta(idGrupoDeEstoque) ?? throw new Exception($"Grupo de estoque de {Nome} não cadastrado!");
                grupoDeEstoque.Repositorio = grupoDeEstoque.Repositorio ?? Repositorio;

                return grupoDeEstoque;
            }
        }

        private GrupoDeEstoqueBO grupoDeEstoque;
        private int idGrupoDeEstoque;
        private int idUnidade;
        private UnidadeDeMedidaBO unidade;
    }
}
