/*
 * Data holder for one category: an integer Id plus name, description and image strings.
 */
namespace PelroTra
{
    public class GetCategoryModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string FeaturedImage { get; set; }
    }
}
