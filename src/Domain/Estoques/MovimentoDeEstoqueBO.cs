/*
 * One stock movement, a SAIDA or ENTRADA in the tests, with quantity, value and average cost;
 * there CustoMedio equals Valor / Quantidade, as 3.33 / 2 = 1.665. Only IdItem raises
 * PropertyChanged; its ItemDeEstoque is fetched from Repositorio on first read, cached, and
 * cleared whenever IdItem changes.
 */
using System;

namespace Domain.Estoques {
    public class MovimentoDeEstoqueBO : BasicBO {
        public decimal CustoMedio { get; set; }
        public DateTime DataEHora { get; set; }
        public DateTime DataReferencia { get; set; }
        public string Historico { get; set; }

        public int IdItem {
            get { return idItem; }
            set {
                if (idItem == value)
                    return;

                idItem = value;

                OnPropertyChanged(nameof(ItemDeEstoque));
                OnPropertyChanged(nameof(IdItem));

                itemDeEstoque = null;
            }
        }

        public int IdLocal { get; set; }
        public int IdOrigem { get; set; }
        public int IdUnidadeDeMedida { get; set; }
        public int IdUnidadeDeVolume { get; set; }
        public int IdUsuario { get; set; }
        public decimal Multiplo { get; set; }
        public string Natureza { get; set; }
        public decimal NumeroDeVolumes { get; set; }
        public string NumeroDoLote { get; set; }
        public string Origem { get; set; }
        public decimal Quantidade { get; set; }
        public decimal Valor { get; set; }

        public ItemDeEstoqueBO ItemDeEstoque {
            get {
                if (itemDeEstoque != null)
                    return itemDeEstoque;

                itemDeEstoque = Repositorio.ItensDeEstoque.Consulta(idItem) ?? throw new Exception("Item de estoque não cadastrado!");
                // The item takes this movement's Repositorio only if it has none, so reading its
                // Unidade or GrupoDeEstoque later can reach the data.
                itemDeEstoque.Repositorio = itemDeEstoque.Repositorio ?? Repositorio;

                return itemDeEstoque;
            }
        }

        private int idItem;
        private ItemDeEstoqueBO itemDeEstoque;
    }
}
