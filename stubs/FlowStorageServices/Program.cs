// Stand-in for the Flow storage services, a server no folder holds: the portal's document management and
// news viewer plug-ins (108, 116) read documents, posts and comments from it (the setting
// Elberix.Flow.Storage.Services), sending the portal's SITTING_KEY. Only the calls those plug-ins make:
// documents are the files of --DocumentFolder (a document's id is its file name); news posts are
// --Posts:N:Title/Link/BodyTitle/Description (ids from 1, newest last); comments are kept in memory as
// they are put. Start: dotnet run --project stubs/FlowStorageServices -- --urls http://127.0.0.1:5095 --DocumentFolder <folder>
using System.Collections.Concurrent;
using Microsoft.AspNetCore.StaticFiles;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
var folder = Path.GetFullPath(app.Configuration["DocumentFolder"] ?? "Documents");
var posts = (app.Configuration.GetSection("Posts").Get<List<PostSeed>>() ?? new())
    .Select((p, i) => new Post(i + 1, p.Title, p.Link, p.BodyTitle, p.Description, DateTime.UtcNow, null)).ToList();
var comments = new ConcurrentDictionary<int, Comment>();
var nextComment = 0;
var types = new FileExtensionContentTypeProvider();

app.Use((context, next) => string.IsNullOrEmpty(context.Request.Headers["SITTING_KEY"]) ? Results.Unauthorized().ExecuteAsync(context) : next(context));

Document Read(string id, bool content)
{
    var path = Path.Combine(folder, Path.GetFileName(id));
    return new Document(id, id, types.TryGetContentType(id, out var type) ? type : "application/octet-stream",
        content && File.Exists(path) ? File.ReadAllBytes(path) : null);
}

object WithComments(Post post) => post with { Comments = comments.Values.Where(c => c.PostId == post.Id).OrderBy(c => c.Id).ToList() };

app.MapGet("/api/document/{id}", (string id) => Read(id, true));
app.MapPost("/api/documents", (Page page) =>
{
    var found = Directory.Exists(folder) ? Directory.GetFiles(folder).Select(Path.GetFileName)
        .Where(f => string.IsNullOrEmpty(page.Search) || f.Contains(page.Search, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f).ToList() : new();
    return new { Documents = found.Skip(page.StartIndex).Take(page.PageSize > 0 ? page.PageSize : found.Count).Select(f => Read(f, false)), Total = found.Count };
});
app.MapGet("/api/post/{id:int}", (int id) => posts.Where(p => p.Id == id).Select(WithComments));
app.MapPost("/api/posts", (Page page) =>
{
    var older = posts.Where(p => page.StartId == null || p.Id <= page.StartId).OrderByDescending(p => p.Id).Skip(page.StartIndex).ToList();
    var shown = older.Take(page.PageSize > 0 ? page.PageSize : older.Count).ToList();
    return new { Posts = shown.Select(WithComments), HasOlderPost = older.Count > shown.Count };
});
app.MapPut("/api/comment", (CommentRequest request) =>
{
    var comment = new Comment(Interlocked.Increment(ref nextComment), request.PostId, request.User, request.Text);
    comments[comment.Id] = comment;
    return comment;
});
app.MapDelete("/api/comment/{id:int}", (int id) => comments.TryRemove(id, out _) ? Results.Ok() : Results.NotFound());
app.Run();

record Document(string Id, string Title, string MimeType, byte[] Content);
record Page(int StartIndex, int PageSize, int? StartId, string Search);
record Post(int Id, string Title, string Link, string BodyTitle, string Description, DateTime CreatedAt, List<Comment> Comments);
class PostSeed
{
    public string Title { get; set; }
    public string Link { get; set; }
    public string BodyTitle { get; set; }
    public string Description { get; set; }
}
record Comment(int Id, int PostId, string UserName, string Text);
record CommentRequest(int PostId, string Text, string User);
