/*
 * Data holder linking a post to a category through post_id and category_id, using snake_case names
 * where GetLatestPostModel uses camelCase.
 */
namespace PelroTra
{
    public class PostsByCategoryModel
    {
        public int id { get; set; }
        public int post_id { get; set; }
        public int category_id { get; set; }
        public string title { get; set; }
        public string excerpt { get; set; }
        public string featured_image { get; set; }
        public int views_count { get; set; }
        public string isBookmark { get; set; }

    }
}
