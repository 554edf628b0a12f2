/*
 * Runs one beneficiamento end to end. It fills an in-memory repository with units, stock groups,
 * items, storage places, an ano agrícola and one balance. It then builds a BeneficiamentoDTO that
 * takes soja from SILO 1 and yields two products in ARMAZEM 2, and loads it into a
 * BeneficiamentoBO. Last, it prints the stock movements and the accounting entry made from them.
 * The calls must run in this order, because Contabiliza takes the list that
 * CriaMovimentosDeEstoque returned.
 */
using DataTransfer.DTO;
using Domain.Common;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Stubs;
using System;

// The caller's part: the application hands the BO its Repositorio (here the in-memory stand-in from stubs/).
RepositorioEmMemoria repositorio = new() { UsuarioDaSessao = new BasicBO { Id = 7 } };
repositorio.Unidades.AddRange(new[] { new UnidadeDeMedidaBO { Id = 1, Abreviatura = "KG" }, new UnidadeDeMedidaBO { Id = 2, Abreviatura = "L" } });
// Each group carries the ledger account used for its items in the accounting entry: soja goes to
// 1101, and both products go to 1102.
repositorio.Grupos.AddRange(new[] { new GrupoDeEstoqueBO { Id = 1, IdContaContabil = 1101 }, new GrupoDeEstoqueBO { Id = 2, IdContaContabil = 1102 } });
repositorio.Itens.AddRange(new[] {
    new ItemDeEstoqueBO { Id = 1, Nome = "SOJA EM GRAOS", IdUnidade = 1, IdGrupoDeEstoque = 1 },
    new ItemDeEstoqueBO { Id = 2, Nome = "FARELO DE SOJA", IdUnidade = 1, IdGrupoDeEstoque = 2 },
    new ItemDeEstoqueBO { Id = 3, Nome = "OLEO DE SOJA", IdUnidade = 2, IdGrupoDeEstoque = 2 },
});
repositorio.Locais.AddRange(new[] { new LocalDeArmazenagemBO { Id = 1, Nome = "SILO 1", IdEmpresa = 1 }, new LocalDeArmazenagemBO { Id = 2, Nome = "ARMAZEM 2", IdEmpresa = 1 } });
repositorio.Anos.Add(new AnoAgricolaBO { Id = 2026, DataInicial = new DateTime(2026, 7, 1), DataFinal = new DateTime(2027, 6, 30) });
// The key (local 1, item 1, lote "L1") matches the matéria-prima in the DTO below; a key with no
// entry yields null, which the tests expect to give a zero cost.
repositorio.Saldos[(1, 1, "L1")] = new SaldoDeEstoqueBO { Quantidade = 10000M, CustoMedio = 1.2345M, Valor = 12345M };

BeneficiamentoDTO dto = new() {
    Data = new DateTime(2026, 12, 10),
    MateriaPrima = new() { ItemDeEstoque = new() { Id = 1 }, LocalDeArmazenagem = new() { Id = 1 }, NumeroDoLote = "L1", Quantidade = 1000M },
    Produtos = new() {
        new() { ItemDeEstoque = new() { Id = 2 }, LocalDeArmazenagem = new() { Id = 2 }, NumeroDoLote = "F1", Quantidade = 780M, QuantidadeEmUnidadesBasicas = 780M, Rendimento = 78M },
        new() { ItemDeEstoque = new() { Id = 3 }, LocalDeArmazenagem = new() { Id = 2 }, NumeroDoLote = "O1", Quantidade = 200M, QuantidadeEmUnidadesBasicas = 190M, Rendimento = 19M },
    },
};

BeneficiamentoBO beneficiamento = new() { Id = 1, Repositorio = repositorio };
beneficiamento.Atualiza(dto);

var movimentos = beneficiamento.CriaMovimentosDeEstoque();
foreach (MovimentoDeEstoqueBO m in movimentos)
    Console.WriteLine($"{m.Natureza,-8} item {m.IdItem} ({m.ItemDeEstoque.Nome}) local {m.IdLocal} lote {m.NumeroDoLote}: quantidade {m.Quantidade}, valor {m.Valor}, custo médio {m.CustoMedio}");

LancamentoContabilBO lancamento = beneficiamento.Contabiliza(movimentos);
Console.WriteLine($"{lancamento.NumeroDocumento}: {lancamento.Historico}");
foreach (LancamentoContabilBO.Partida p in lancamento.Partidas)
    Console.WriteLine($"  conta {p.IdContaContabil}: débito {p.ValorDebito}, crédito {p.ValorCredito}");
