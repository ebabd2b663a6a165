/*
 * Data holder for a full post. Unlike the bookmark, latest-post and by-category models, it also
 * carries content, and it names its image property featured_Image with an underscore.
 */
namespace PelroTra
{
    public class GetPostModel
    {
        public int id { get; set; }
        public string tableName { get; set; }
        public int postId { get; set; }
        public string title { get; set; }
        public string excerpt { get; set; }
        public string content { get; set; }
        public string featured_Image { get; set; }
        public int viewsCount { get; set; }
        public string isBookmark { get; set; }
    }
}
