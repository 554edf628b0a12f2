/*
 * Carries only the Id of an item de estoque between layers.
 */
namespace DataTransfer.DTO {
    public class ItemDeEstoqueDTO {
        public int Id { get; set; }
    }
}
