/*
 * A unit of measure with its Abreviatura, such as KG or L.
 */
namespace Domain.Estoques {
    public class UnidadeDeMedidaBO : BasicBO {
        public string Abreviatura { get; set; }
    }
}
