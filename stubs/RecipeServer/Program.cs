// Stand-in for the servers the app calls and that are not here: the recipe service (api/...),
// the feedback service (POST api/feedback) and the store page (store/apps/details). Answers are
// computed from the request and data.json beside this program; feedback messages are printed and
// held. Start: dotnet run --project stubs/RecipeServer -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

RecipeServer.RecipeServerApp.Create(args).Run();

namespace RecipeServer
{
    public class Category
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string FeaturedImage { get; set; }
    }

    public class Post
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string excerpt { get; set; }
        public string content { get; set; }
        public string FeaturedImage { get; set; }
        public int ViewsCount { get; set; }
        public List<int> categories { get; set; }
    }

    public class Data
    {
        public string AccessKey { get; set; }
        public string StoreVersion { get; set; }
        public List<Category> Categories { get; set; }
        public List<Post> Posts { get; set; }
    }

    public static class RecipeServerApp
    {
        /// <summary>
        /// Every feedback message received, in order.
        /// </summary>
        public static readonly ConcurrentQueue<string> Feedback = new ConcurrentQueue<string>();

        /// <summary>
        /// Builds the server from the command line (--urls, and --storeVersion to override the
        /// data file's store version).
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")),
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            var storeVersion = builder.Configuration["storeVersion"] ?? data.StoreVersion;
            var app = builder.Build();

            int Int(HttpRequest r, string name, int fallback) => int.TryParse(r.Query[name], out var v) ? v : fallback;
            bool Allowed(HttpRequest r) => r.Query["accesskey"] == data.AccessKey;
            IEnumerable<T> Page<T>(HttpRequest r, IEnumerable<T> items) =>
                items.Skip((Int(r, "pagenum", 1) - 1) * Int(r, "pagesize", 16)).Take(Int(r, "pagesize", 16));
            object Summary(Post p, int category) => new
            {
                p.ID, p.Title, p.excerpt, p.FeaturedImage, p.ViewsCount,
                Name = data.Categories.FirstOrDefault(c => c.Id == category)?.Name
            };
            IEnumerable<Post> InCategory(HttpRequest r) => data.Posts.Where(p => p.categories.Contains(Int(r, "id", 0)));

            app.MapGet("/api/getcategories", (HttpRequest r) =>
                Allowed(r) ? Results.Json(Page(r, data.Categories)) : Results.Unauthorized());
            app.MapGet("/api/GetPostsByCategory", (HttpRequest r) =>
                Allowed(r) ? Results.Json(Page(r, InCategory(r).OrderByDescending(p => p.ID)).Select(p => Summary(p, Int(r, "id", 0)))) : Results.Unauthorized());
            app.MapGet("/api/GetPostsLatest", (HttpRequest r) =>
                Allowed(r) ? Results.Json(Page(r, data.Posts.OrderByDescending(p => p.ID)).Select(p => Summary(p, p.categories.First()))) : Results.Unauthorized());
            app.MapGet("/api/getpostsafter", (HttpRequest r) =>
                Allowed(r) ? Results.Json(Page(r, data.Posts.Where(p => p.ID > Int(r, "postid", 0)).OrderBy(p => p.ID)).Select(p => Summary(p, p.categories.First()))) : Results.Unauthorized());
            app.MapGet("/api/getpostsbycategoryafter", (HttpRequest r) =>
                Allowed(r) ? Results.Json(Page(r, InCategory(r).Where(p => p.ID > Int(r, "postid", 0)).OrderBy(p => p.ID)).Select(p => Summary(p, Int(r, "id", 0)))) : Results.Unauthorized());
            app.MapGet("/api/GetPost", (HttpRequest r) =>
            {
                if (!Allowed(r))
                    return Results.Unauthorized();
                var post = data.Posts.FirstOrDefault(p => p.ID == Int(r, "id", 0));
                return post == null ? Results.NotFound() : Results.Json(new { post.ID, post.Title, post.excerpt, post.content, post.FeaturedImage, post.ViewsCount });
            });
            app.MapPost("/api/feedback", async (HttpRequest r) =>
            {
                var form = await r.ReadFormAsync();
                string message = form["message"];
                if (string.IsNullOrEmpty(message))
                    return Results.Json(new { result = false });
                Feedback.Enqueue(message);
                Console.WriteLine("[feedback] " + form["appname"] + " from " + form["ip"] + ": " + message);
                return Results.Json(new { result = true });
            });
            app.MapGet("/store/apps/details", (HttpRequest r) => Results.Content(
                "<html><body><h1>" + System.Net.WebUtility.HtmlEncode(r.Query["id"]) + "</h1><div>Current Version</div><span class=\"htlgb\">" + storeVersion + "</span></body></html>",
                "text/html"));
            return app;
        }
    }
}
