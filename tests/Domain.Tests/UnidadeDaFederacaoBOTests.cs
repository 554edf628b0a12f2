/*
 * Checks that setting Sigla and Nome raises PropertyChanged once per real change: repeating the
 * same value adds no notice, so only "Sigla" and "Nome" are recorded.
 */
using Domain.Financeiro;
using System.Collections.Generic;
using Xunit;

namespace Domain.Tests {
    public class UnidadeDaFederacaoBOTests {
        [Fact]
        public void MudancaDeSiglaENomeEAvisadaUmaVez() {
            UnidadeDaFederacaoBO uf = new();
            List<string> avisos = new();
            uf.PropertyChanged += (_, e) => avisos.Add(e.PropertyName);

            uf.Sigla = "MT";
            uf.Sigla = "MT";
            uf.Nome = "Mato Grosso";
            uf.Nome = "Mato Grosso";

            Assert.Equal(new[] { "Sigla", "Nome" }, avisos);
        }
    }
}
