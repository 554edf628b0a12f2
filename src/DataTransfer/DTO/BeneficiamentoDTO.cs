/*
 * Carries one beneficiamento between layers: a date, the matéria-prima and the list of produtos,
 * both in the same ProdutoDTO shape, with item and place given only as nested DTOs holding an Id.
 * Quantidade and QuantidadeEmUnidadesBasicas are separate fields and may differ, as 200 against
 * 190 in the example.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO {
    public class BeneficiamentoDTO {
        public class ProdutoDTO {
            public int Id { get; set; }
            public int IdBeneficiamento { get; set; }
            public ItemDeEstoqueDTO ItemDeEstoque { get; set; }
            public LocalDeArmazenagemDTO LocalDeArmazenagem { get; set; }
            public string NumeroDoLote { get; set; }
            public decimal Quantidade { get; set; }
            public decimal QuantidadeEmUnidadesBasicas { get; set; }
            public decimal Rendimento { get; set; }
        }

        public DateTime Data { get; set; }
        public ProdutoDTO MateriaPrima { get; set; }
        public List<ProdutoDTO> Produtos { get; set; }
        public byte[] TimeStamp { get; set; }
    }
}
