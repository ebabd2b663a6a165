/*
 * Data holder for a latest-post entry, with separate id and latestPostId integers, a view count,
 * and a string-typed isBookmark field.
 */
namespace PelroTra
{
    public class GetLatestPostModel
    {
        public int id { get; set; }
        public int latestPostId { get; set; }
        public string title { get; set; }
        public string excerpt { get; set; }
        public string featuredImage { get; set; }
        public int viewsCount { get; set; }
        public string isBookmark { get; set; }
    }
}
