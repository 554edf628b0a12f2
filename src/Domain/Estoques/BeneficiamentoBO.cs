/*
 * Models a processing run that consumes a quantity of one raw-material stock item, taken from a
 * storage location and lot, and yields a list of product lines. Id setters raise change
 * notifications and clear cached objects, which the getters then reload lazily from Repositorio,
 * throwing when a lookup finds nothing. Atualiza rebuilds the whole state from a DTO and replaces
 * every product. CriaMovimentosDeEstoque turns the run into one exit stock movement plus one entry
 * per product, splitting the exit value by base-unit quantity. Contabiliza takes those movements
 * and builds an accounting entry that credits the raw material's group account and debits each
 * product's.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static System.DateTime;
using static System.Decimal;
using static System.StringComparison;

namespace Domain.Estoques {
    public class BeneficiamentoBO : BasicBO {
        /// <summary>
        /// One output line of the run: which item went to which location and lot, in what quantity
        /// and yield, with the item and location loaded lazily and cached until their ids change.
        /// </summary>
        public class ProdutoBO : BasicBO {
            public int IdBeneficiamento {
                get { return idBeneficiamento; }
                set {
                    if (idBeneficiamento == value)
                        return;

                    idBeneficiamento = value;

                    OnPropertyChanged(nameof(IdBeneficiamento));
                }
            }

            /// <summary>
            /// After a change, the cached location is cleared so the next read of
            /// LocalDeArmazenagem queries the repository with the new id.
            /// </summary>
            public int IdLocalDeArmazenagem {
                get { return idLocalDeArmazenagem; }
                set {
                    if (idLocalDeArmazenagem == value)
                        return;

                    idLocalDeArmazenagem = value;

                    OnPropertyChanged(nameof(LocalDeArmazenagem));
                    OnPropertyChanged(nameof(IdLocalDeArmazenagem));

                    localDeArmazenagem = null;
                }
            }

            /// <summary>
            /// Changing the item raises notifications for both ItemDeEstoque and
            /// LocalDeArmazenagem, but only the item cache is cleared; the cached location object
            /// is kept.
            /// </summary>
            public int IdItemDeEstoque {
                get { return idItemDeEstoque; }
                set {
                    if (idItemDeEstoque == value)
                        return;

                    idItemDeEstoque = value;

                    OnPropertyChanged(nameof(ItemDeEstoque));
                    OnPropertyChanged(nameof(LocalDeArmazenagem));
                    OnPropertyChanged(nameof(IdItemDeEstoque));

                    itemDeEstoque = null;
                }
            }

            public string NumeroDoLote {
                get { return numeroDoLote; }
                set {
                    // Ordinal comparison, so a change of letter case counts as a new value and
                    // raises a notification; two nulls count as equal.
                    if (string.Equals(numeroDoLote, value, Ordinal))
                        return;

                    numeroDoLote = value;

                    OnPropertyChanged(nameof(NumeroDoLote));
                }
            }

            public decimal Quantidade {
                get { return quantidade; }
                set {
                    // Decimal Equals compares numeric value, so setting 1.00 over 1.0 is treated
                    // as no change and raises nothing.
                    if (Equals(quantidade, value))
                        return;

                    quantidade = value;

                    OnPropertyChanged(nameof(Quantidade));
                }
            }

            public decimal QuantidadeEmUnidadesBasicas {
                get { return quantidadeEmUnidadesBasicas; }
                set {
                    if (Equals(quantidadeEmUnidadesBasicas, value))
                        return;

                    quantidadeEmUnidadesBasicas = value;

                    OnPropertyChanged(nameof(QuantidadeEmUnidadesBasicas));
                }
            }

            public decimal Rendimento {
                get { return rendimento; }
                set {
                    if (Equals(rendimento, value))
                        return;

                    rendimento = value;

                    OnPropertyChanged(nameof(Rendimento));
                }
            }

            public ItemDeEstoqueBO ItemDeEstoque {
                get {
                    if (itemDeEstoque != null)
                        return itemDeEstoque;

                    // Loaded on first read and cached; a missing item throws, and the cache stays
                    // null, so the next read queries again.
                    itemDeEstoque = Repositorio.ItensDeEstoque.Consulta(idItemDeEstoque) ?? throw new Exception("Item de estoque não cadastrado!");
                    // The loaded item gets this line's repository only when it has none of its
                    // own, which keeps its own lazy lookups working.
                    itemDeEstoque.Repositorio = itemDeEstoque.Repositorio ?? Repositorio;

                    return itemDeEstoque;
                }
            }

            public LocalDeArmazenagemBO LocalDeArmazenagem {
                get {
                    if (localDeArmazenagem != null)
                        return localDeArmazenagem;

                    // The message reads ItemDeEstoque.Nome, so when the item is missing as well,
                    // the item's "não cadastrado" exception is thrown instead of this one.
                    localDeArmazenagem = Repositorio.LocaisDeArmazenagem.ConsultaLocal(idLocalDeArmazenagem) ?? throw new Exception($"Local de armazenagem de {ItemDeEstoque.Nome} não cadastrado!");
                    localDeArmazenagem.Repositorio = localDeArmazenagem.Repositorio ?? Repositorio;

                    return localDeArmazenagem;
                }
            }

            /// <summary>
            /// Attached to the parent's PropertyChanged by AdicionaProduto. A new parent Id is
            /// copied through the notifying setter. A new parent repository is written straight to
            /// the field, so no notification is raised for it.
            /// </summary>
            public void BeneficiamentoChanged(object sender, PropertyChangedEventArgs e) {
                switch (e.PropertyName) {
                    case nameof(BasicBO.Id):
                        IdBeneficiamento = (sender as BeneficiamentoBO).Id;
                        return;

                    case nameof(Repositorio):
                        repositorio = (sender as BeneficiamentoBO).Repositorio;
                        return;
                }
            }

            private int idBeneficiamento;
            private int idItemDeEstoque;
            private int idLocalDeArmazenagem;
            private ItemDeEstoqueBO itemDeEstoque;
            private LocalDeArmazenagemBO localDeArmazenagem;
            private string numeroDoLote;
            private decimal quantidade;
            private decimal quantidadeEmUnidadesBasicas;
            private decimal rendimento;
        }

        /// <summary>
        /// The agricultural year is looked up by this date, so its cache is cleared here to force a
        /// new lookup on the next read.
        /// </summary>
        public DateTime Data {
            get { return data; }
            set {
                if (Equals(data, value))
                    return;

                data = value;

                OnPropertyChanged(nameof(AnoAgricola));
                OnPropertyChanged(nameof(Data));

                anoAgricola = null;
            }
        }

        /// <summary>
        /// Clears the cached raw-material item so MateriaPrima reloads with the new id.
        /// </summary>
        public int IdMateriaPrima {
            get { return idMateriaPrima; }
            set {
                if (idMateriaPrima == value)
                    return;

                idMateriaPrima = value;

                OnPropertyChanged(nameof(MateriaPrima));
                OnPropertyChanged(nameof(IdMateriaPrima));

                materiaPrima = null;
            }
        }

        public int IdLocalDeArmazenagemDaMateriaPrima {
            get { return idLocalDeArmazenagemDaMateriaPrima; }
            set {
                if (idLocalDeArmazenagemDaMateriaPrima == value)
                    return;

                idLocalDeArmazenagemDaMateriaPrima = value;

                OnPropertyChanged(nameof(LocalDeArmazenagemDaMateriaPrima));
                OnPropertyChanged(nameof(IdLocalDeArmazenagemDaMateriaPrima));

                localDeArmazenagemDaMateriaPrima = null;
            }
        }

        public string NumeroDoLoteDeMateriaPrima {
            get { return numeroDoLoteDeMateriaPrima; }
            set {
                if (string.Equals(numeroDoLoteDeMateriaPrima, value, Ordinal))
                    return;

                numeroDoLoteDeMateriaPrima = value;

                OnPropertyChanged(nameof(NumeroDoLoteDeMateriaPrima));
            }
        }

        public decimal QuantidadeDeMateriaPrima {
            get { return quantidadeDeMateriaPrima; }
            set {
                if (Equals(quantidadeDeMateriaPrima, value))
                    return;

                quantidadeDeMateriaPrima = value;

                OnPropertyChanged(nameof(QuantidadeDeMateriaPrima));
            }
        }

        public ItemDeEstoqueBO MateriaPrima {
            get {
                if (materiaPrima != null)
                    return materiaPrima;

                materiaPrima = Repositorio.ItensDeEstoque.Consulta(IdMateriaPrima) ?? throw new Exception("Matéria prima não cadastrada!");
                materiaPrima.Repositorio = materiaPrima.Repositorio ?? Repositorio;

                return materiaPrima;
            }
        }

        /// <summary>
        /// Same lazy pattern as MateriaPrima: one repository query on first read, cached until
        /// IdLocalDeArmazenagemDaMateriaPrima changes, and an exception when nothing is found.
        /// </summary>
        public LocalDeArmazenagemBO LocalDeArmazenagemDaMateriaPrima {
            get {
                if (localDeArmazenagemDaMateriaPrima != null)
                    return localDeArmazenagemDaMateriaPrima;

                localDeArmazenagemDaMateriaPrima = Repositorio
                    .LocaisDeArmazenagem
                    .ConsultaLocal(IdLocalDeArmazenagemDaMateriaPrima)
                        ?? throw new Exception("Local de armazenagem da matéria prima não cadastrado!");
                localDeArmazenagemDaMateriaPrima.Repositorio = localDeArmazenagemDaMateriaPrima.Repositorio ?? Repositorio;

                return localDeArmazenagemDaMateriaPrima;
            }
        }

        /// <summary>
        /// Queried by the current Data; Contabiliza needs it for IdAnoAgricola, so a date with no
        /// registered year makes accounting throw.
        /// </summary>
        public AnoAgricolaBO AnoAgricola {
            get {
                if (anoAgricola != null)
                    return anoAgricola;

                anoAgricola = Repositorio
                    .AnosAgricolas
                    .ConsultaAno(data)
                        ?? throw new Exception("Ano não cadastrado!");
                anoAgricola.Repositorio = anoAgricola.Repositorio ?? Repositorio;

                return anoAgricola;
            }
        }

        /// <summary>
        /// Stamps the product with this run's Id and repository, then subscribes it so later
        /// changes to Id or Repositorio reach it. Adding the same instance twice lists it twice and
        /// subscribes its handler twice.
        /// </summary>
        public void AdicionaProduto(ProdutoBO produto) {
            Produtos.Add(produto);
            produto.IdBeneficiamento = Id;
            produto.Repositorio = Repositorio;
            PropertyChanged += produto.BeneficiamentoChanged;
        }

        public void AdicionaProdutos(IEnumerable<ProdutoBO> produtosaAdicionar) {
            foreach (ProdutoBO produto in produtosaAdicionar) {
                AdicionaProduto(produto);
            }
        }

        /// <summary>
        /// Unsubscribes before removing so a detached product stops following this run; List.Remove
        /// drops only the first occurrence.
        /// </summary>
        public void RemoveProduto(ProdutoBO produto) {
            PropertyChanged -= produto.BeneficiamentoChanged;
            Produtos.Remove(produto);
        }

        public void RemoveProdutos() {
            // Iterates over a copy because RemoveProduto modifies Produtos, and changing a List
            // while enumerating it throws.
            foreach (ProdutoBO p in Produtos.ToList()) {
                RemoveProduto(p);
            }
        }

        /// <summary>
        /// Requires the DTO's MateriaPrima and its nested objects, and each product's ItemDeEstoque
        /// and LocalDeArmazenagem, to be non-null. Existing products are discarded and unsubscribed
        /// before the DTO's products are rebuilt.
        /// </summary>
        public void Atualiza(BeneficiamentoDTO beneficiamentoDTO) {
            Data = beneficiamentoDTO.Data;
            IdLocalDeArmazenagemDaMateriaPrima = beneficiamentoDTO.MateriaPrima.LocalDeArmazenagem.Id;
            IdMateriaPrima = beneficiamentoDTO.MateriaPrima.ItemDeEstoque.Id;
            NumeroDoLoteDeMateriaPrima = beneficiamentoDTO.MateriaPrima.NumeroDoLote;
            QuantidadeDeMateriaPrima = beneficiamentoDTO.MateriaPrima.Quantidade;
            TimeStamp = beneficiamentoDTO.TimeStamp;
            RemoveProdutos();

            foreach (BeneficiamentoDTO.ProdutoDTO p in beneficiamentoDTO.Produtos) {
                ProdutoBO produto = new() {
                    Id = p.Id,
                    IdBeneficiamento = p.IdBeneficiamento,
                    IdItemDeEstoque = p.ItemDeEstoque.Id,
                    IdLocalDeArmazenagem = p.LocalDeArmazenagem.Id,
                    NumeroDoLote = p.NumeroDoLote,
                    Quantidade = p.Quantidade,
                    QuantidadeEmUnidadesBasicas = p.QuantidadeEmUnidadesBasicas,
                    Rendimento = p.Rendimento
                };
                // AdicionaProduto overwrites the IdBeneficiamento just copied from the DTO with
                // this run's Id.
                AdicionaProduto(produto);
            }
        }

        /// <summary>
        /// Reads the current balance for the raw material's location, item and lot. When no balance
        /// exists, the exit is costed at zero.
        /// </summary>
        public List<MovimentoDeEstoqueBO> CriaMovimentosDeEstoque() {
            SaldoDeEstoqueBO saldoAtualDeMateriaPrima = Repositorio.SaldosDeEstoque.ConsultaSaldoAtual(IdLocalDeArmazenagemDaMateriaPrima, IdMateriaPrima, NumeroDoLoteDeMateriaPrima);
            List<MovimentoDeEstoqueBO> movimentos = new();

            MovimentoDeEstoqueBO saida = new() {
                CustoMedio = saldoAtualDeMateriaPrima == null ? Zero : saldoAtualDeMateriaPrima.CustoMedio,
                DataEHora = Now,
                DataReferencia = Data,
                Historico = $"BENEFICIAMENTO DE {QuantidadeDeMateriaPrima:#,##0.00} {MateriaPrima.Unidade.Abreviatura} DE {MateriaPrima.Nome}, ORIGEM {LocalDeArmazenagemDaMateriaPrima.Nome}",
                IdItem = IdMateriaPrima,
                IdLocal = IdLocalDeArmazenagemDaMateriaPrima,
                IdOrigem = Id,
                IdUnidadeDeMedida = MateriaPrima.IdUnidade,
                IdUnidadeDeVolume = MateriaPrima.IdUnidade,
                IdUsuario = Repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                Multiplo = 1M,
                Natureza = "SAIDA",
                NumeroDeVolumes = QuantidadeDeMateriaPrima,
                NumeroDoLote = NumeroDoLoteDeMateriaPrima,
                Origem = "Beneficiamento",
                Quantidade = QuantidadeDeMateriaPrima,
                Repositorio = Repositorio,
            };
            // Consuming exactly the whole balance takes the balance's stored value, so no rounding
            // residue is left in stock. Otherwise the value is quantity times average cost rounded
            // to cents, e.g. 10 × 3.3333 = 33.333, giving 33.33.
            saida.Valor = saldoAtualDeMateriaPrima != null && saida.Quantidade == saldoAtualDeMateriaPrima.Quantidade ? saldoAtualDeMateriaPrima.Valor : Round(QuantidadeDeMateriaPrima * saida.CustoMedio, 2);
            movimentos.Add(saida);

            // Shares are weighted by base-unit quantity, which puts products measured in different
            // units on one scale.
            decimal totalDeProdutosBeneficiados = Produtos.Sum(p => p.QuantidadeEmUnidadesBasicas);

            foreach (ProdutoBO produto in Produtos) {
                // Each entry receives its share of the exit value, e.g. base units 60 and 40 over
                // an exit of 100.00 give 60.00 and 40.00. When the total is zero, every entry is
                // valued at 0.
                MovimentoDeEstoqueBO entrada = new() {
                    DataEHora = saida.DataEHora,
                    DataReferencia = Data,
                    Historico = saida.Historico,
                    IdItem = produto.IdItemDeEstoque,
                    IdLocal = produto.IdLocalDeArmazenagem,
                    IdOrigem = Id,
                    IdUnidadeDeMedida = produto.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeVolume = produto.ItemDeEstoque.IdUnidade,
                    IdUsuario = Repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                    Multiplo = 1M,
                    Natureza = "ENTRADA",
                    NumeroDeVolumes = produto.Quantidade,
                    NumeroDoLote = produto.NumeroDoLote,
                    Origem = "Beneficiamento",
                    Quantidade = produto.Quantidade,
                    Repositorio = Repositorio,
                    Valor = totalDeProdutosBeneficiados == 0
                        ? 0
                        : Round(produto.QuantidadeEmUnidadesBasicas / totalDeProdutosBeneficiados * saida.Valor, 2),
                };
                // Unit cost is recomputed from the rounded value at four decimals, with 0 for a
                // zero quantity to avoid dividing by zero.
                entrada.CustoMedio = entrada.Quantidade == 0
                    ? 0
                    : Round(entrada.Valor / entrada.Quantidade, 4);
                movimentos.Add(entrada);
            }

            // Per-product rounding can miss the exit value, e.g. three equal products sharing
            // 100.00 get 33.33 each, totaling 99.99.
            decimal valorTotalDeEntradas = movimentos.Where(m => m.Natureza == "ENTRADA").Select(m => m.Valor).Sum();
            decimal valorDiferenca = saida.Valor - valorTotalDeEntradas;
            // The remainder, here 0.01, is added to the last entry, making it 33.34, so the
            // entries sum exactly to the exit value. The check skips the adjustment when there are
            // no products and the exit itself is last. The last entry's CustoMedio is not
            // recomputed after this.
            if (valorDiferenca != 0 && movimentos.Last() != saida) {
                movimentos.Last().Valor += valorDiferenca;
            }

            return movimentos;
        }

        /// <summary>
        /// Expects the list returned by CriaMovimentosDeEstoque. It must contain a SAIDA movement,
        /// because its Historico and Valor are read without a null check. With at least one
        /// product, debits add up to the credit, because the entries were adjusted to sum to the
        /// exit value; Valida is then called on the finished entry.
        /// </summary>
        public LancamentoContabilBO Contabiliza(IEnumerable<MovimentoDeEstoqueBO> movimentosDeEstoque) {
            MovimentoDeEstoqueBO saida = movimentosDeEstoque.FirstOrDefault(m => m.Natureza == "SAIDA");
            List<MovimentoDeEstoqueBO> entradas = movimentosDeEstoque.Where(m => m.Natureza == "ENTRADA").ToList();

            LancamentoContabilBO lancamento = new() {
                IdOrigem = Id,
                Origem = "Beneficiamento",
                DataReferencia = Data,
                Historico = saida.Historico,
                IdAnoAgricola = AnoAgricola.Id,
                IdEmpresa = LocalDeArmazenagemDaMateriaPrima.IdEmpresa,
                NumeroDocumento = $"Beneficiamento {Id}",
                Repositorio = Repositorio,
                Valor = saida.Valor,
            };

            // The raw material leaves stock, so its group account is credited with the full exit
            // value.
            LancamentoContabilBO.Partida partidaMateriaPrima = new() {
                IdContaContabil = MateriaPrima.GrupoDeEstoque.IdContaContabil,
                ValorCredito = saida.Valor
            };
            lancamento.AdicionaPartida(partidaMateriaPrima);

            // Each product entering stock debits its own item's group account, so several products
            // in one group produce several partidas on the same account.
            foreach (MovimentoDeEstoqueBO entrada in entradas) {
                LancamentoContabilBO.Partida partidaProduto = new() {
                    IdContaContabil = entrada.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                    ValorDebito = entrada.Valor
                };
                lancamento.AdicionaPartida(partidaProduto);
            }

            lancamento.Valida();

            return lancamento;
        }

        /// <summary>
        /// Get-only but mutable; calling Add on it directly skips the Id stamping and event
        /// subscription done by AdicionaProduto.
        /// </summary>
        public List<ProdutoBO> Produtos { get; } = new List<ProdutoBO>();

        private int idMateriaPrima;
        private int idLocalDeArmazenagemDaMateriaPrima;
        private DateTime data;
        /// <summary>
        /// Lookup caches: null means not loaded yet or invalidated by an id or date setter.
        /// </summary>
        private ItemDeEstoqueBO materiaPrima;
        private LocalDeArmazenagemBO localDeArmazenagemDaMateriaPrima;
        private AnoAgricolaBO anoAgricola;
        private string numeroDoLoteDeMateriaPrima;
        private decimal quantidadeDeMateriaPrima;
    }
}
