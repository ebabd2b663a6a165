/*
 * Android implementation of the ISQLite data layer, registered with DependencyService and built on
 * sqlite-net. GetConnectionWithCreateDatabase has to run first: it removes three older database
 * files, copies the bundled database asset to Global.DbAndroidPath when no copy exists yet, and
 * opens the connection kept in con. Every other method then uses that connection. Most tables are
 * written through an upsert pattern, where an Is...Exist(s) query decides between INSERT and
 * UPDATE. The version, applike and appUpdate tables are created on demand and handled as
 * single-row stores, read with FindWithQuery and updated without a WHERE clause.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PelroTra.Droid;
using Xamarin.Forms;
using SQLite;
using PelroTra.Models;
using PelroTra.PelrotraApi;
using System.Linq;

[assembly: Dependency(typeof(ISQLite_Android))]
namespace PelroTra.Droid
{
    public class ISQLite_Android : ISQLite
    {
        /// <summary>
        /// Shared by all queries; it is null until GetConnectionWithCreateDatabase runs, and each
        /// call to that method replaces it with a new connection.
        /// </summary>
        private SQLiteConnection con;
        /// <summary>
        /// To Create Database
        /// </summary>
        /// <returns></returns>
        public SQLiteConnection GetConnectionWithCreateDatabase()
        {
            // to delete old database
            try
            {
                // All three old files sit in the Personal folder. Any exception while deleting
                // them is ignored by the empty catch, so setup still reaches the copy and connect
                // steps.
                var path1 = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PelroTra.sqlite");
                var path2 = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PelroTra1.sqlite");
                var path3 = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PelroTra2.sqlite");
                // To Check If File Exist or not
                if (File.Exists(path1))
                {
                    // To Delete Data base
                    File.Delete(path1);
                }
                if (File.Exists(path2))
                {
                    // To Delete Data base
                    File.Delete(path2);
                }
                if (File.Exists(path3))
                {
                    // To Delete Data base
                    File.Delete(path3);
                }
            }
            catch
            {

            }
            // To Check If File Exist or not
            if (!File.Exists(Global.DbAndroidPath))
            {
                // To Create Database
                using (var dbFile = new FileStream(Global.DbAndroidPath, FileMode.Create, FileAccess.Write))
                {
                    // To Read all the data from Asset Folder and Copy to Created Database file 
                    using (var asset = Forms.Context.Assets.Open(Global.DbName))
                        asset.CopyTo(dbFile);
                }
            }
            // To Make connection
            con = new SQLiteConnection(Global.DbAndroidPath, true);
            // The database is copied from the asset only when the file is missing, so a database
            // already on the device keeps its rows and is not replaced by the asset on later
            // launches.
            return con;

        }

        #region Category
        /// <summary>
        /// Returns true when at least one Category row has this Id; the rows are loaded only to be
        /// counted.
        /// </summary>
        public bool IsCategoryExisting(int Id)
        {

            // The int is appended as text, e.g. Id 7 gives "SELECT * FROM Category WHERE Id =7".
            var Query = " SELECT * FROM Category WHERE Id =" + Id.ToString();

            // To Execute Query
            List<GetCategoryModel> datas = con.Query<GetCategoryModel>(Query);

            // To Check the result count
            if (datas.Count > 0)
            {
                // Already exists
                return true;
            }
            else
            {
                // doesn't exists
                return false;
            }

        }

        /// <summary>
        /// Upserts a category keyed on Id and returns true on success. Any exception is rethrown
        /// with its stack trace, so false is never returned.
        /// </summary>
        public bool InsertCategory(GetCategoryModelApi getCategoryModelApi)
        {
            try
            {
                // To Check the Id 
                // If exists update else insert 
                var Querysave = "";
                if (!IsCategoryExisting(getCategoryModelApi.Id))
                {
                    Querysave = "INSERT INTO Category (Id,Name,Description,FeaturedImage) VALUES(@Id, @Name, @Description,@FeaturedImage);";
                    // sqlite-net binds these arguments by position, so their order must follow the
                    // @ parameters in the statement: Id, Name, Description, FeaturedImage.
                    con.Execute(Querysave, getCategoryModelApi.Id, getCategoryModelApi.Name, getCategoryModelApi.Description, getCategoryModelApi.FeaturedImage);
                }
                else
                {
                    // The row is chosen by the Id written into the WHERE text, and the SET writes
                    // the same Id back.
                    Querysave = "UPDATE Category SET  Id=@Id, Name=@Name, Description=@Description,FeaturedImage=@FeaturedImage WHERE Id='" + getCategoryModelApi.Id.ToString() + "'";
                    con.Execute(Querysave, getCategoryModelApi.Id, getCategoryModelApi.Name, getCategoryModelApi.Description, getCategoryModelApi.FeaturedImage);
                }

                return true;
            }
            catch (Exception)
            {

                throw;
            }
        }


        /// <summary>
        /// Returns every category; an empty table gives an empty list.
        /// </summary>
        public List<GetCategoryModel> GetCategory()
        {
            var Query = "SELECT * FROM Category;";
            return con.Query<GetCategoryModel>(Query);
        }

        #endregion

        #region PostByCategory
        /// <summary>
        /// Rows for one category, with the id appended as text in the same way as in the Category
        /// queries.
        /// </summary>
        public List<PostsByCategoryModel> GetPostByCategoryList(int category_id)
        {
            var Query = " SELECT * FROM PostsByCategory WHERE category_id =" + category_id.ToString() + ";";
            return con.Query<PostsByCategoryModel>(Query);
        }

        /// <summary>
        /// Overload with no filter: returns all rows of PostsByCategory.
        /// </summary>
        public List<PostsByCategoryModel> GetPostByCategoryList()
        {
            var Query = " SELECT * FROM PostsByCategory;";
            return con.Query<PostsByCategoryModel>(Query);
        }


        /// <summary>
        /// The whole row, or null when none matches.
        /// </summary>
        public PostsByCategoryModel GetPostByCategory(int id)
        {
            var Query = "SELECT * FROM PostsByCategory WHERE id =" + id.ToString();
            return con.FindWithQuery<PostsByCategoryModel>(Query);
        }

        /// <summary>
        /// Looks up by the post_id and category_id pair rather than the row id, returning the first
        /// match or null.
        /// </summary>
        public PostsByCategoryModel GetPostByCategory(int post_id, int category_id)
        {
            var Query = "SELECT * FROM PostsByCategory WHERE post_id =" + post_id.ToString() + " AND category_id =" + category_id.ToString();
            return con.FindWithQuery<PostsByCategoryModel>(Query);
        }

        /// <summary>
        /// Checks by the row's own id column, not by post_id.
        /// </summary>
        public bool IsPostByCategoryExist(int id)
        {
            var Query = " SELECT * FROM PostsByCategory WHERE id =" + id.ToString();

            // To Execute Query
            List<PostsByCategoryModel> datas = con.Query<PostsByCategoryModel>(Query);

            // To Check the result count
            if (datas.Count > 0)
            {
                // Exists
                return true;
            }
            else
            {
                // doesn't exists
                return false;
            }
        }

        /// <summary>
        /// Always inserts, with no existence check, and leaves id out of the column list. Title,
        /// excerpt, featured_image and isBookmark are trimmed, so a null in any of them throws
        /// before the statement runs.
        /// </summary>
        public bool InsertPostByCategory(PostsByCategoryModel postsByCategoryModel)
        {
            try
            {
                var Querysave = "INSERT INTO PostsByCategory (post_id,category_id,title,excerpt,featured_image,views_count,isBookmark)VALUES(@post_id, @category_id, @title,@excerpt,@featured_image,@views_count,@isBookmark);";
                con.Execute(Querysave, postsByCategoryModel.post_id, postsByCategoryModel.category_id, postsByCategoryModel.title.Trim(), postsByCategoryModel.excerpt.Trim(), postsByCategoryModel.featured_image.Trim(), postsByCategoryModel.views_count, postsByCategoryModel.isBookmark.Trim());
                return true;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Rewrites every column of the row whose id is taken from the model, trimming the same
        /// four strings as the insert.
        /// </summary>
        public bool UpdatePostByCategory(PostsByCategoryModel postsByCategoryModel)
        {
            try
            {
                var Querysave = "UPDATE PostsByCategory SET post_id=@post_id, category_id=@category_id, title=@title,excerpt=@excerpt,featured_image=@featured_image,views_count=@views_count,isBookmark=@isBookmark WHERE id='" + postsByCategoryModel.id.ToString() + "'";
                con.Execute(Querysave, postsByCategoryModel.post_id, postsByCategoryModel.category_id, postsByCategoryModel.title.Trim(), postsByCategoryModel.excerpt.Trim(), postsByCategoryModel.featured_image.Trim(), postsByCategoryModel.views_count, postsByCategoryModel.isBookmark.Trim(), postsByCategoryModel.id);
                return true;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Sets only isBookmark, to the value passed as path, on the row with this id.
        /// </summary>
        public bool UpdatePostbyBookmark(int id, string path)
        {
            try
            {
                var Querysave = "UPDATE PostsByCategory SET isBookmark=@isBookmark WHERE id='" + id.ToString() + "'";
                con.Execute(Querysave, path);
                return true;
            }
            catch (Exception)
            {

                throw;
            }
        }

        #endregion

        #region GetPost
        /// <summary>
        /// tableName is bound as a parameter and postId is appended as text; the result is the
        /// first matching Post row or null.
        /// </summary>
        public GetPostModel GetPost(string tableName, int postId)
        {
            var Query = "SELECT * FROM Post WHERE tableName =@tableName AND postId =" + postId.ToString();
            return con.FindWithQuery<GetPostModel>(Query, tableName);
        }

        /// <summary>
        /// Uses the same filter as GetPost; InsertPost calls it to choose between insert and
        /// update.
        /// </summary>
        public bool IsPostExist(string tableName, int postId)
        {
            var Query = " SELECT * FROM Post WHERE tableName =@tableName AND postId =" + postId.ToString();

            // To Execute Query
            List<GetPostModel> datas = con.Query<GetPostModel>(Query, tableName);

            // To Check the result count
            if (datas.Count > 0)
            {
                // Exists
                return true;
            }
            else
            {
                // doesn't exists
                return false;
            }
        }

        /// <summary>
        /// Upsert keyed on the tableName and postId pair; unlike the PostsByCategory writes, no
        /// strings are trimmed here.
        /// </summary>
        public bool InsertPost(GetPostModel getPostModel)
        {
            try
            {
                // To Check the Id 
                // If exists update else insert 
                var Querysave = "";
                // The existence check and the update both match tableName plus postId; the update
                // reuses the @tableName value bound first.
                if (!IsPostExist(getPostModel.tableName, getPostModel.postId))
                {
                    // doesn't exists so insert
                    Querysave = "INSERT INTO Post (tableName,postId,title,excerpt,content,featured_Image,viewsCount,isBookmark)VALUES(@tableName,@postId,@title,@excerpt,@content,@featured_Image,@viewsCount,@isBookmark);";
                }
                else
                {
                    // does exist update
                    Querysave = "UPDATE Post SET tableName=@tableName,postId=@postId,title=@title,excerpt=@excerpt,content=@content,featured_Image=@featured_Image,viewsCount=@viewsCount,isBookmark=@isBookmark WHERE tableName=@tableName AND postId='" + getPostModel.postId.ToString() + "'";
                }
                // One Execute serves both statements because they list the same eight parameters
                // in the same order.
                con.Execute(Querysave, getPostModel.tableName, getPostModel.postId, getPostModel.title, getPostModel.excerpt, getPostModel.content, getPostModel.featured_Image, getPostModel.viewsCount, getPostModel.isBookmark);
                return true;
            }
            catch (Exception)
            {

                throw;
            }
        }

        // To update Bookmark
        public bool UpdatePost(int postId, string isBookmark, string tableName) // for bookmark
        {
            try
            {
                // Arguments go in SQL order, isBookmark before tableName, even though the method
                // takes tableName last.
                var Querysave = "UPDATE Post SET isBookmark=@isBookmark WHERE tableName =@tableName AND  postId='" + postId.ToString() + "'";
                con.Execute(Querysave, isBookmark, tableName);
                return true;
            }
            catch (Exception)
            {

                throw;
            }
        }
        #endregion

        #region LatestPost

        /// <summary>
        /// Existence is keyed on latestPostId, not on the row's id column.
        /// </summary>
        public bool IsLatestPostExists(int latestPostId)
        {

            var Query = "SELECT * FROM LatestPost WHERE latestPostId =" + latestPostId.ToString();

            // To Execute Query
            List<GetLatestPostModel> datas = con.Query<GetLatestPostModel>(Query);

            // To Check the result count
            if (datas.Count > 0)
            {
                // Already exists
                return true;
            }
            else
            {
                // doesn't exists
                return false;
            }

        }

        /// <summary>
        /// Upsert keyed on latestPostId that returns true or rethrows.
        /// </summary>
        public bool InsertLatestPost(GetLatestPostModel getLatestPostModel)
        {
            try
            {
                // To Check the Id 
                // If exists update else insert 
                var Querysave = "";
                if (!IsLatestPostExists(getLatestPostModel.latestPostId))
                {
                    Querysave = "INSERT INTO LatestPost (latestPostId,title,excerpt,featuredImage,viewsCount,isBookmark)VALUES(@latestPostId,@title,@excerpt,@featuredImage,@viewsCount,@isBookmark);";
                    con.Execute(Querysave, getLatestPostModel.latestPostId, getLatestPostModel.title, getLatestPostModel.excerpt, getLatestPostModel.featuredImage, getLatestPostModel.viewsCount, getLatestPostModel.isBookmark);
                }
                else
                {
                    // isBookmark is left out of this SET, so updating an existing row keeps the
                    // bookmark value already stored in it.
                    Querysave = "UPDATE LatestPost SET latestPostId=@latestPostId,title=@title,excerpt=@excerpt,featuredImage=@featuredImage,viewsCount=@viewsCount WHERE latestPostId='" + getLatestPostModel.latestPostId.ToString() + "'";
                    con.Execute(Querysave, getLatestPostModel.latestPostId, getLatestPostModel.title, getLatestPostModel.excerpt, getLatestPostModel.featuredImage, getLatestPostModel.viewsCount, getLatestPostModel.isBookmark);
                }

                return true;
            }
            catch (Exception)
            {

                throw;
            }
        }

        //To update Bookmark
        public bool UpdateLatestBookmark(int id, string isBookmark) // for book mark
        {
            try
            {
                // This picks the row by its id column, while the upsert above matches
                // latestPostId.
                var Querysave = "UPDATE LatestPost SET isBookmark=@isBookmark WHERE id='" + id.ToString() + "'";
                con.Execute(Querysave, isBookmark);
                return true;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Returns every LatestPost row, in whatever order SQLite yields them without ORDER BY.
        /// </summary>
        public List<GetLatestPostModel> GetLatestPost()
        {
            var Query = "SELECT * FROM LatestPost;";
            return con.Query<GetLatestPostModel>(Query);
        }
        #endregion

        #region BookMarkTable
        /// <summary>
        /// A bookmark is identified by the tableName and recipeId pair, both bound as parameters.
        /// </summary>
        public bool IsBookmarkExists(BookmarkModel bookmarkModel) // for bookmark
        {

            var Query = "SELECT * FROM Bookmark WHERE tableName =@tableName AND recipeId=@recipeId";

            // To Execute Query
            List<BookmarkModel> datas = con.Query<BookmarkModel>(Query, bookmarkModel.tableName, bookmarkModel.recipeId);

            // To Check the result count
            if (datas.Count > 0)
            {
                // Already exists
                return true;
            }
            else
            {
                // doesn't exists
                return false;
            }

        }

        /// <summary>
        /// Upsert on the same pair; the update also rewrites the key columns with their current
        /// values.
        /// </summary>
        public bool InsertBookmark(BookmarkModel bookmarkModel) // for bookmark
        {
            try
            {
                // To Check the Id 
                // If exists update else insert 
                var Querysave = "";
                if (!IsBookmarkExists(bookmarkModel))
                {
                    Querysave = "INSERT INTO Bookmark (tableName,recipeId,title,excerpt,featuredImage,isBookmark)VALUES(@tableName,@recipeId,@title,@excerpt,@featuredImage,@isBookmark);";
                }
                else
                {
                    Querysave = "UPDATE Bookmark SET tableName=@tableName,recipeId=@recipeId,title=@title,excerpt=@excerpt,featuredImage=@featuredImage,isBookmark=@isBookmark WHERE tableName=@tableName AND recipeId=@recipeId";
                }
                // A single argument list fits either statement, since both take the same six
                // parameters in the same order.
                con.Execute(Querysave, bookmarkModel.tableName, bookmarkModel.recipeId, bookmarkModel.title, bookmarkModel.excerpt, bookmarkModel.featuredImage, bookmarkModel.isBookmark);
                return true;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Removes every row with this pair. When none matches, nothing is deleted and true is
        /// still returned.
        /// </summary>
        public bool DeleteBookmark(BookmarkModel bookmarkModel) // for bookmark
        {
            try
            {
                var Querysave = "DELETE FROM Bookmark WHERE tableName=@tableName AND recipeId=@recipeId";
                con.Execute(Querysave, bookmarkModel.tableName, bookmarkModel.recipeId);
                return true;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Returns all bookmarks, or an empty list when none are saved.
        /// </summary>
        public List<BookmarkModel> GetBookmark()
        {
            var Query = "SELECT * FROM Bookmark;";
            return con.Query<BookmarkModel>(Query);
        }
        #endregion

        #region Version
        /// <summary>
        /// There is no IF NOT EXISTS, so this must run only when the table is absent; otherwise
        /// SQLite rejects the statement and the exception reaches the caller.
        /// </summary>
        public void CreateVersionTable()
        {
            var Query = "CREATE TABLE version (version INTEGER)";
            con.Execute(Query);
        }

        /// <summary>
        /// Reads one row, or returns null when the table is empty.
        /// </summary>
        public VersionInfo GetVersionInfo()
        {
            var Query = "SELECT * FROM version";
            return con.FindWithQuery<VersionInfo>(Query);
        }

        /// <summary>
        /// Adds a row on each call and returns the rows affected, 1 on success. Repeated calls
        /// leave several rows, and GetVersionInfo then reads just one of them.
        /// </summary>
        public int InsertVersionInfo(VersionInfo versionInfo)
        {
            var Query = "INSERT INTO version VALUES(@Version);";
            return con.Execute(Query, versionInfo.Version);
        }
        #endregion

        #region Applike

        /// <summary>
        /// The same create-once rule applies as for the version table. The column order likeCount,
        /// isNeverShow matters because InsertAppLike gives no column list.
        /// </summary>
        public void CreateAppLikeTable()
        {
            var Query = "CREATE TABLE applike (likeCount INTEGER, isNeverShow Boolean)";
            con.Execute(Query);
        }

        /// <summary>
        /// Values are matched to columns by position: LikeCount, then IsNeverShow.
        /// </summary>
        public int InsertAppLike(Applike applike)
        {
            var Query = "INSERT INTO applike VALUES(@LikeCount, @IsNeverShow);";
            return con.Execute(Query, applike.LikeCount, applike.IsNeverShow);
        }

        /// <summary>
        /// With no WHERE clause this overwrites every row. It returns 0 while the table is still
        /// empty, so InsertAppLike has to run first.
        /// </summary>
        public int UpdateAppLike(Applike applike)
        {
            var Query = "UPDATE applike SET likeCount=@LikeCount, isNeverShow=@IsNeverShow";
            return con.Execute(Query, applike.LikeCount, applike.IsNeverShow);
        }

        /// <summary>
        /// Reads the single row, or returns null before any insert.
        /// </summary>
        public Applike GetAppLike()
        {
            var Query = "SELECT * FROM applike";
            return con.FindWithQuery<Applike>(Query);
        }
        #endregion


        #region AppUpdates

        /// <summary>
        /// showDate is stored as TEXT, holding whatever ShowDate passes in.
        /// </summary>
        public void CreateAppUpdateTable()
        {
            var Query = "CREATE TABLE appUpdate (showDate TEXT)";
            con.Execute(Query);
        }

        /// <summary>
        /// Adds a row and returns the affected count; UpdateAppUpdate changes 0 rows until this has
        /// run.
        /// </summary>
        public int InsertAppUpdate(AppUpdate appUpdate)
        {
            var Query = "INSERT INTO appUpdate VALUES(@ShowDate);";
            return con.Execute(Query, appUpdate.ShowDate);
        }

        /// <summary>
        /// Updates every row of appUpdate at once, the same way as UpdateAppLike.
        /// </summary>
        public int UpdateAppUpdate(AppUpdate appUpdate)
        {
            var Query = "UPDATE appUpdate SET showDate=@ShowDate";
            return con.Execute(Query, appUpdate.ShowDate);
        }

        /// <summary>
        /// Reads one row, or returns null while the table is empty.
        /// </summary>
        public AppUpdate GetAppUpdate()
        {
            var Query = "SELECT * FROM appUpdate";
            return con.FindWithQuery<AppUpdate>(Query);
        }
        #endregion
    }
}
