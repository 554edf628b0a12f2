/*
 * Checks BeneficiamentoBO against a fresh in-memory repository built for each test and a DTO built
 * from a matéria-prima quantity and a list of product item ids. Each test runs Atualiza before
 * CriaMovimentosDeEstoque and Contabiliza. The expected numbers follow from the one balance: 100
 * units of item 1, lote L1, at cost 1 with value 100.07.
 */
using DataTransfer.DTO;
using Domain.Common;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Stubs;
using System;
using System.Linq;
using Xunit;

namespace Domain.Tests {
    public class BeneficiamentoBOTests {
        /// <summary>
        /// Item i sits in group i, whose account is 1100 + i, so each product posts to its own
        /// account; both places have IdEmpresa 5.
        /// </summary>
        static RepositorioEmMemoria NovoRepositorio() {
            RepositorioEmMemoria r = new() { UsuarioDaSessao = new BasicBO { Id = 7 } };
            r.Unidades.Add(new UnidadeDeMedidaBO { Id = 1, Abreviatura = "KG" });
            r.Grupos.AddRange(new[] { new GrupoDeEstoqueBO { Id = 1, IdContaContabil = 1101 }, new GrupoDeEstoqueBO { Id = 2, IdContaContabil = 1102 }, new GrupoDeEstoqueBO { Id = 3, IdContaContabil = 1103 } });
            for (int i = 1; i <= 3; i++)
                r.Itens.Add(new ItemDeEstoqueBO { Id = i, Nome = $"ITEM {i}", IdUnidade = 1, IdGrupoDeEstoque = i });
            r.Locais.AddRange(new[] { new LocalDeArmazenagemBO { Id = 1, Nome = "SILO", IdEmpresa = 5 }, new LocalDeArmazenagemBO { Id = 2, Nome = "ARMAZEM", IdEmpresa = 5 } });
            r.Anos.Add(new AnoAgricolaBO { Id = 2026, DataInicial = new DateTime(2026, 7, 1), DataFinal = new DateTime(2027, 6, 30) });
            // Valor 100.07 is not 100 × 1, which lets a test tell whether a whole balance is
            // valued at its stored value or at quantity times cost.
            r.Saldos[(1, 1, "L1")] = new SaldoDeEstoqueBO { Quantidade = 100M, CustoMedio = 1M, Valor = 100.07M };
            return r;
        }

        /// <summary>
        /// Every product goes to place 2 with Quantidade 2 and 1 basic unit, and Rendimento stays
        /// 0, so products differ only in item and lote.
        /// </summary>
        static BeneficiamentoDTO Dto(decimal quantidade, params int[] itensDosProdutos) => new() {
            Data = new DateTime(2026, 12, 10),
            MateriaPrima = new() { ItemDeEstoque = new() { Id = 1 }, LocalDeArmazenagem = new() { Id = 1 }, NumeroDoLote = "L1", Quantidade = quantidade },
            Produtos = itensDosProdutos.Select(i => new BeneficiamentoDTO.ProdutoDTO {
                ItemDeEstoque = new() { Id = i }, LocalDeArmazenagem = new() { Id = 2 }, NumeroDoLote = $"P{i}", Quantidade = 2M, QuantidadeEmUnidadesBasicas = 1M
            }).ToList(),
        };

        static BeneficiamentoBO Beneficiamento(BeneficiamentoDTO dto) {
            BeneficiamentoBO b = new() { Id = 4, Repositorio = NovoRepositorio() };
            b.Atualiza(dto);
            return b;
        }

        [Fact]
        public void Atualiza_SubstituiProdutosQueSeguemIdERepositorio() {
            BeneficiamentoBO b = Beneficiamento(Dto(10M, 2, 3));
            Assert.Equal(new[] { 2, 3 }, b.Produtos.Select(p => p.IdItemDeEstoque));
            Assert.Equal(1, b.IdMateriaPrima);
            Assert.Equal(10M, b.QuantidadeDeMateriaPrima);
            BeneficiamentoBO.ProdutoBO removido = b.Produtos[0];
            IRepositorio repositorioAntigo = b.Repositorio;

            // Replacing the products and then changing Id and Repositorio shows that kept products
            // follow both, while the removed one keeps Id 4 and the old repository.
            b.Atualiza(Dto(10M, 3));
            b.Id = 9;
            b.Repositorio = NovoRepositorio();

            BeneficiamentoBO.ProdutoBO produto = Assert.Single(b.Produtos);
            Assert.Equal(3, produto.IdItemDeEstoque);
            Assert.Equal(9, produto.IdBeneficiamento);
            Assert.Same(b.Repositorio, produto.Repositorio);
            Assert.Equal(4, removido.IdBeneficiamento);
            Assert.Same(repositorioAntigo, removido.Repositorio);
        }

        [Fact]
        public void CriaMovimentos_SaidaAoCustoMedioEEntradasRateadas() {
            // The saída is 10 × 1 = 10.00, split over three alike products as 3.33, 3.33 and the
            // remainder 10.00 − 6.66 = 3.34; with no products only the saída is made.
            var movimentos = Beneficiamento(Dto(10M, 2, 3, 2)).CriaMovimentosDeEstoque();

            MovimentoDeEstoqueBO saida = movimentos[0];
            Assert.Equal(("SAIDA", 1, 1, "L1", 10M, 1M, 10.00M, 7), (saida.Natureza, saida.IdItem, saida.IdLocal, saida.NumeroDoLote, saida.Quantidade, saida.CustoMedio, saida.Valor, saida.IdUsuario));
            Assert.All(movimentos.Skip(1), m => Assert.Equal(("ENTRADA", 2, 2M), (m.Natureza, m.IdLocal, m.Quantidade)));
            Assert.Equal(new[] { 2, 3, 2 }, movimentos.Skip(1).Select(m => m.IdItem));
            Assert.Equal(new[] { 3.33M, 3.33M, 3.34M }, movimentos.Skip(1).Select(m => m.Valor));
            Assert.Equal(1.665M, movimentos[1].CustoMedio);
            Assert.Equal(10.00M, Assert.Single(Beneficiamento(Dto(10M)).CriaMovimentosDeEstoque()).Valor);
        }

        [Fact]
        public void CriaMovimentos_TodoOSaldoTomaSeuValorESemSaldoOCustoEZero() {
            // Taking all 100 units uses the stored 100.07, not 100 × 1.
            Assert.Equal(100.07M, Beneficiamento(Dto(100M, 2)).CriaMovimentosDeEstoque()[0].Valor);

            BeneficiamentoDTO semSaldo = Dto(10M, 2);
            // Lote L2 has no balance, so the lookup gives null and the test expects zero cost,
            // zero value and a zero-valued product entry.
            semSaldo.MateriaPrima.NumeroDoLote = "L2";
            var movimentos = Beneficiamento(semSaldo).CriaMovimentosDeEstoque();
            Assert.Equal((0M, 0M), (movimentos[0].CustoMedio, movimentos[0].Valor));
            Assert.Equal(0M, movimentos[1].Valor);
        }

        [Fact]
        public void Contabiliza_CreditaMateriaPrimaEDebitaProdutos() {
            BeneficiamentoBO b = Beneficiamento(Dto(10M, 2, 3));
            var movimentos = b.CriaMovimentosDeEstoque();

            LancamentoContabilBO lancamento = b.Contabiliza(movimentos);

            // 10 December 2026 falls in the 2026 range, IdEmpresa matches the places, and the
            // document number joins "Beneficiamento" with Id 4.
            Assert.Equal((2026, 5, 10.00M, "Beneficiamento 4"), (lancamento.IdAnoAgricola, lancamento.IdEmpresa, lancamento.Valor, lancamento.NumeroDocumento));
            Assert.Equal(new[] { (1101, 0M, 10.00M), (1102, 5.00M, 0M), (1103, 5.00M, 0M) },
                lancamento.Partidas.Select(p => (p.IdContaContabil, p.ValorDebito, p.ValorCredito)));

            // Adding 0.01 to one product makes debits 10.01 against the 10.00 credit, so Valida's
            // exception surfaces.
            movimentos[1].Valor += 0.01M;
            Assert.Equal("Débitos e créditos do lançamento não conferem!", Assert.Throws<Exception>(() => b.Contabiliza(movimentos)).Message);
        }

        [Fact]
        public void CriaMovimentos_MateriaPrimaNaoCadastrada() {
            BeneficiamentoDTO dto = Dto(10M, 2);
            // Item 99 has no record; the lambda also runs Atualiza, and it expects the
            // matéria-prima message.
            dto.MateriaPrima.ItemDeEstoque.Id = 99;

            Assert.Equal("Matéria prima não cadastrada!", Assert.Throws<Exception>(() => Beneficiamento(dto).CriaMovimentosDeEstoque()).Message);
        }
    }
}
