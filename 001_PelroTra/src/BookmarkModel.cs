/*
 * Plain data holder for a bookmarked recipe entry; its isBookmark flag is typed as a string rather
 * than a bool.
 */
namespace PelroTra
{
    public class BookmarkModel
    {
        public int id { get; set; }
        public string tableName { get; set; }
        public int recipeId { get; set; }
        public string title { get; set; }
        public string excerpt { get; set; }
        public string featuredImage { get; set; }
        public string isBookmark { get; set; }
    }
}
