/*
 * Holds a RestSharp helper that joins an endpoint to a base URL, creates requests and executes
 * them synchronously, followed by the plain data classes that the API's JSON responses are
 * deserialized into. The three GetResponse methods behave identically.
 */
using Newtonsoft.Json;
using RestSharp;
using System.IO;

namespace PelroTra.PelrotraApi
{
	public class ApiHelper
	{
		/// <summary>
		/// Read when each instance is created; Api makes a new instance per request, so a changed
		/// variable applies from the next call.
		/// </summary>
		public string baseUrl = System.Environment.GetEnvironmentVariable("RECIPES_API_URL") ?? "https://recipes.example";
		public RestClient restClient;
		public RestRequest restRequest;

		public RestClient SetUrl(string endpoint)
		{
			return new RestClient(Path.Combine(baseUrl, endpoint));
		}


		public RestRequest CreatePostRequest()
		{
			return new RestRequest(Method.POST);
		}


		public RestRequest CreateGetRequest()
		{
			return new RestRequest(Method.GET);
		}
		public RestRequest CreateDeleteRequest()
		{
			return new RestRequest(Method.DELETE);
		}


		public IRestResponse GetResponse(RestClient client, RestRequest request)
		{
			return client.Execute(request);
		}
		/// <summary>
		/// Same behaviour as GetResponse: the request is executed synchronously.
		/// </summary>
		public IRestResponse GetResponsePostsLatestAfter(RestClient client, RestRequest request)
		{
			return client.Execute(request);
		}
		public IRestResponse GetResponsePostsByCategoryAfter(RestClient client, RestRequest request)
		{
			return client.Execute(request);
		}

		/// <summary>
		/// Without a target type, Json.NET returns an untyped token tree.
		/// </summary>
		public object GetContent(IRestResponse response)
		{
			return JsonConvert.DeserializeObject(response.Content);
		}
	}
	public class GetCategoryModelApi
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string FeaturedImage { get; set; }
	}

	/// <summary>
	/// Json.NET matches property names without regard to case, so "excerpt" binds to the same field
	/// as "Excerpt".
	/// </summary>
	public class GetPostsByCategoryModelApi
	{
		public int ID { get; set; }
		public string Title { get; set; }
		public string excerpt { get; set; }
		public string Name { get; set; }
		public string FeaturedImage { get; set; }
		public int ViewsCount { get; set; }
	}

	public class CategoryImageModelApi
	{ 
		public int ID { get; set; }
		public string Title { get; set; }
		public string FeaturedImage { get; set; } 
	}
	public class GetPostModelApi
	{
		public int ID { get; set; }
		public string Title { get; set; }
		public string excerpt { get; set; }
		public string content { get; set; }
		public string FeaturedImage { get; set; }
		public int ViewsCount { get; set; }
	}
	public class GetPostsLatestModelApi
	{
		public int ID { get; set; }
		public string Title { get; set; }
		public string excerpt { get; set; }
		public string FeaturedImage { get; set; }
		public int ViewsCount { get; set; }
	}

}
