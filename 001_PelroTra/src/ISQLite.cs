/*
 * Declares the local SQLite storage the app resolves through DependencyService. It has a
 * connection getter, then method groups for categories, posts by category, single posts, latest
 * posts and bookmarks. It also has three tables read through single-record getters: version info,
 * app likes and app update state. Each of these three has its own Create...Table method, and their
 * inserts and updates return int rather than the bool used elsewhere.
 */
using PelroTra.PelrotraApi;
using SQLite;
using System.Collections.Generic;

namespace PelroTra
{
    public interface ISQLite
    {
        SQLiteConnection GetConnectionWithCreateDatabase();
        #region GetCategoryModel
        List<GetCategoryModel> GetCategory();
        bool InsertCategory(GetCategoryModelApi getCategoryModelApi);
        #endregion


        #region PostsByCategoryModel        
        List<PostsByCategoryModel> GetPostByCategoryList(int category_id);
        List<PostsByCategoryModel> GetPostByCategoryList();
        /// <summary>
        /// The one-argument overload looks a post up by id; the next takes the post_id and
        /// category_id pair.
        /// </summary>
        PostsByCategoryModel GetPostByCategory(int id);
        PostsByCategoryModel GetPostByCategory(int post_id, int category_id);

        bool InsertPostByCategory(PostsByCategoryModel postsByCategoryModel);
        bool UpdatePostByCategory(PostsByCategoryModel postsByCategoryModel);
        /// <summary>
        /// Takes a row id and a path; latest posts have the matching UpdateLatestBookmark.
        /// </summary>
        bool UpdatePostbyBookmark(int id, string path);
        #endregion PostsByCategoryModel


        #region GetPostModel
        /// <summary>
        /// The table name is a parameter, so one method serves more than one post table.
        /// </summary>
        GetPostModel GetPost(string tableName, int postId);
        bool InsertPost(GetPostModel getPostModel);
        /// <summary>
        /// isBookmark is passed as a string, not a bool.
        /// </summary>
        bool UpdatePost(int postId, string isBookmark, string tableName);
        #endregion


        #region GetLatestPostModel
        List<GetLatestPostModel> GetLatestPost();
        bool InsertLatestPost(GetLatestPostModel getLatestPostModel);
        bool UpdateLatestBookmark(int id, string path);
        #endregion


        #region BookmarkModel
        List<BookmarkModel> GetBookmark();
        bool InsertBookmark(BookmarkModel bookmarkModel);
        bool DeleteBookmark(BookmarkModel bookmarkModel);
        #endregion BookmarkModel



        #region VersionInfo
        void CreateVersionTable();
        VersionInfo GetVersionInfo();
        int InsertVersionInfo(VersionInfo versionInfo);
        #endregion


        #region Applike        
        void CreateAppLikeTable();
        int InsertAppLike(Applike applike);
        int UpdateAppLike(Applike applike);
        Applike GetAppLike();
        #endregion


        #region AppUpdate        
        void CreateAppUpdateTable();
        int InsertAppUpdate(AppUpdate appUpdate);
        int UpdateAppUpdate(AppUpdate appUpdate);
        AppUpdate GetAppUpdate();
        #endregion
    }
}
