/*
 * A storage place and the IdEmpresa the tests expect an accounting entry to copy.
 */
namespace Domain.Estoques {
    public class LocalDeArmazenagemBO : BasicBO {
        public int IdEmpresa { get; set; }
        public string Nome { get; set; }
    }
}
