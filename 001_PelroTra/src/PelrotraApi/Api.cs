/*
 * Wraps a remote recipes REST API: each method builds a new ApiHelper, client and GET request with
 * the access key and paging parameters, runs it synchronously and deserializes the JSON body into
 * the models declared with ApiHelper. The fetch methods return the parsed data, or null when
 * anything throws. The two "After" methods page through posts newer than a given post id until a
 * page comes back null or empty, then write the collected posts to local SQLite storage through
 * DependencyService. GetPostsByCategoryAfter reads Global.CategoryList and
 * Global.PostsByCategoryList, so both must be filled before it is called.
 */
using Newtonsoft.Json;
using PelroTra.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelroTra.PelrotraApi
{
	public static class Api
	{
		/// <summary>
		/// Sent as the "accesskey" query parameter on every request in this class.
		/// </summary>
		public const string ACCESS_KEY = "YOUR_ACCESS_KEY";

		/// <summary>
		/// Returns one page of categories; PageNumber goes to the server as "pagenum". The HTTP
		/// call is made synchronously through ApiHelper.GetResponse, and the returned task carries
		/// its result or null.
		/// </summary>
		public static async Task<List<GetCategoryModelApi>> GetCategory(int PageNumber)
		{
			try
			{
				ApiHelper helper = new ApiHelper();
				RestClient client = helper.SetUrl("api/getcategories");
				RestRequest request = helper.CreateGetRequest();
				request.AddParameter("accesskey", ACCESS_KEY);
				request.AddParameter("pagenum", PageNumber);
				// Page size 16 matches CategoryViewModel.ScrollPageSize, which slices the cached
				// category list in pages of the same size.
				request.AddParameter("pagesize", 16);
				var response = helper.GetResponse(client, request);
				return JsonConvert.DeserializeObject<List<GetCategoryModelApi>>(response.Content);
			}
			catch { }
			return null;
		}

		/// <summary>
		/// Returns one 16-item page of posts for category id directly rather than as a Task, or
		/// null when anything throws.
		/// </summary>
		public static List<GetPostsByCategoryModelApi> GetPostsByCategory(int id, int pageNumber)
		{
			try
			{
				ApiHelper helper = new ApiHelper();
				RestClient client = helper.SetUrl("api/GetPostsByCategory");
				RestRequest request = helper.CreateGetRequest();
				request.AddParameter("accesskey", ACCESS_KEY);
				request.AddParameter("id", id);
				request.AddParameter("pageNum", pageNumber);
				request.AddParameter("pagesize", 16);
				var response = helper.GetResponse(client, request);
				return JsonConvert.DeserializeObject<List<GetPostsByCategoryModelApi>>(response.Content);
			}
			catch { }
			return null;
		}

		/// <summary>
		/// Fetches a single post by id, including its content body; null when the request or
		/// parsing throws.
		/// </summary>
		public static async Task<GetPostModelApi> GetPost(int id)
		{
			try
			{
				ApiHelper helper = new ApiHelper();
				RestClient client = helper.SetUrl("api/GetPost");
				RestRequest request = helper.CreateGetRequest();
				request.AddParameter("accesskey", ACCESS_KEY);
				request.AddParameter("id", id);
				var response = helper.GetResponse(client, request);
				return JsonConvert.DeserializeObject<GetPostModelApi>(response.Content);
			}
			catch { }
			return null;
		}

		public static async Task<List<GetPostsLatestModelApi>> GetPostsLatest(int pageNumber)
		{

			try
			{
				ApiHelper helper = new ApiHelper();
				RestClient client = helper.SetUrl("api/GetPostsLatest");
				RestRequest request = helper.CreateGetRequest();
				request.AddParameter("accesskey", ACCESS_KEY);
				request.AddParameter("pagenum", pageNumber);
				request.AddParameter("pagesize", 16);
				var response = helper.GetResponse(client, request);
				return JsonConvert.DeserializeObject<List<GetPostsLatestModelApi>>(response.Content);
			}
			catch { }
			return null;
		}

		/// <summary>
		/// Collects every post newer than lastPostId and stores the usable ones. Returns true when
		/// at least one post was fetched, even if none passes the storage filter, and false when no
		/// post came back or anything threw.
		/// </summary>
		public static async Task<bool> GetPostsLatestAfter(int lastPostId)
		{
			try
			{
				// Paging starts at 1 and advances after each non-empty page. Example: pages 1 and
				// 2 return 16 and 5 posts, page 3 returns an empty list, so three requests are
				// made and 21 posts are collected.
				var pageNumber = 1;
				var listNew = new List<GetLatestPostModel>();
				while (true)
				{
					ApiHelper helper = new ApiHelper();
					RestClient client = helper.SetUrl("api/getpostsafter");
					RestRequest request = helper.CreateGetRequest();
					request.AddParameter("accesskey", ACCESS_KEY);
					request.AddParameter("postid", lastPostId);
					request.AddParameter("pagenum", pageNumber);
					request.AddParameter("pagesize", 16);
					var response = helper.GetResponsePostsLatestAfter(client, request);
					var posts = JsonConvert.DeserializeObject<List<GetPostsLatestModelApi>>(response.Content);
					// A null result from deserialization ends the loop the same way an empty page
					// does.
					if (posts!=null && posts.Count>0)
					{
						foreach (var post in posts)
						{
							var updatedGetPostsLatestModel = new GetLatestPostModel();
							updatedGetPostsLatestModel.latestPostId = post.ID;
							updatedGetPostsLatestModel.title = post.Title;
							updatedGetPostsLatestModel.excerpt = post.excerpt;
							if (!string.IsNullOrEmpty(post.FeaturedImage))
							{
								if (post.FeaturedImage.Contains("https://recipes") || post.FeaturedImage.Contains("http://recipes"))
								{
									updatedGetPostsLatestModel.featuredImage = post.FeaturedImage;
								}
								if (post.FeaturedImage.Contains("https://") || post.FeaturedImage.Contains("http://"))
								{
									updatedGetPostsLatestModel.featuredImage = post.FeaturedImage;
								}
								else
								{
									updatedGetPostsLatestModel.featuredImage = "https://recipes.example" + post.FeaturedImage;
								}
							}
							updatedGetPostsLatestModel.viewsCount = post.ViewsCount;
							// Every fetched post starts with "Bookmark.png" as its isBookmark
							// value.
							updatedGetPostsLatestModel.isBookmark = "Bookmark.png";
							listNew.Add(updatedGetPostsLatestModel);
						}
						pageNumber++;
					}
					else
					{
						break;
					}
				}
				if(listNew!=null && listNew.Count > 0)
				{
					// Posts are inserted in ascending post id order, whatever order the pages
					// returned them in.
					foreach (var post in listNew.OrderBy(x => x.latestPostId))
					{ 
						// Posts lacking a title, excerpt or image are not stored, but they still
						// count toward the true result.
						if (!string.IsNullOrEmpty(post.title) && !string.IsNullOrEmpty(post.excerpt) && !string.IsNullOrEmpty(post.featuredImage))
						{
							DependencyService.Get<ISQLite>().InsertLatestPost(post);
						}
					}
					return true;
				}
			}
			catch { }
			return false;
		}

		/// <summary>
		/// For each category, fetches posts newer than the highest post id stored for that
		/// category, then inserts or updates them locally. Returns true when any post was fetched
		/// for any category, false otherwise or when anything throws.
		/// </summary>
		public static async Task<bool> GetPostsByCategoryAfter()
		{
			try
			{
				List<PostsByCategoryModel> updatedPostsByCategoryModelPostsList = new List<PostsByCategoryModel>();
				foreach (var item in Global.CategoryList)
				{
					// Null when the category has no stored posts; its posts are then fetched from
					// post id 0.
					var lastPost = Global.PostsByCategoryList.Where(x=> x.category_id == item.Id).ToList().OrderByDescending(x=> x.post_id).FirstOrDefault();

					// Paging restarts at 1 for each category, while the post id cutoff stays fixed
					// for all of that category's pages.
					var pageNumber = 1; 
					while (true)
					{

					ApiHelper helper = new ApiHelper();
					RestClient client = helper.SetUrl("api/getpostsbycategoryafter");
					RestRequest request = helper.CreateGetRequest();
					request.AddParameter("accesskey", ACCESS_KEY);
					request.AddParameter("id", item.Id);
					request.AddParameter("postid", lastPost?.post_id ?? 0);
					request.AddParameter("pagenum", pageNumber);
					request.AddParameter("pagesize", 16);
					var response = helper.GetResponsePostsByCategoryAfter(client, request);
					var posts = JsonConvert.DeserializeObject<List<GetPostsByCategoryModelApi>>(response.Content);
						if (posts != null && posts.Count > 0)
						{
							foreach (var post in posts)
							{
								var updatedPostsByCategoryModel = new PostsByCategoryModel();
								updatedPostsByCategoryModel.post_id = post.ID;
								updatedPostsByCategoryModel.category_id = item.Id;
								updatedPostsByCategoryModel.title = post.Title;
								if (!string.IsNullOrEmpty(post.FeaturedImage))
								{
									if (post.FeaturedImage.Contains("https://recipes") || post.FeaturedImage.Contains("http://recipes"))
									{
										updatedPostsByCategoryModel.featured_image = post.FeaturedImage;
									}
									if (post.FeaturedImage.Contains("https://") || post.FeaturedImage.Contains("http://"))
									{
										updatedPostsByCategoryModel.featured_image = post.FeaturedImage;
									}
									else
									{
										updatedPostsByCategoryModel.featured_image = "https://recipes.example" + post.FeaturedImage;
									}
								}
								updatedPostsByCategoryModel.excerpt = post.excerpt;
								updatedPostsByCategoryModel.views_count = post.ViewsCount;
								updatedPostsByCategoryModel.isBookmark = "Bookmark.png";
								updatedPostsByCategoryModelPostsList.Add(updatedPostsByCategoryModel);
							}
							pageNumber++; 
						}
						else
						{
							break;
						}
					}

				}
				if (updatedPostsByCategoryModelPostsList != null && updatedPostsByCategoryModelPostsList.Count > 0)
				{
					foreach (var item in updatedPostsByCategoryModelPostsList)
					{
						// Unlike the latest-posts sync, an empty excerpt does not stop a post from
						// being stored; only title and image are required.
						if (!string.IsNullOrEmpty(item.title) && !string.IsNullOrEmpty(item.featured_image))
						{ 
							// A post already stored for the same post id and category id is
							// updated in place instead of being inserted again.
							if (DependencyService.Get<ISQLite>().GetPostByCategory(item.post_id, item.category_id) == null)
							{
								DependencyService.Get<ISQLite>().InsertPostByCategory(item);
							}
							else
							{
								DependencyService.Get<ISQLite>().UpdatePostByCategory(item);
							}
						}
					}
					return true;
				}
			}
			catch (Exception)
			{ }
			return false;
		}
	}
}
