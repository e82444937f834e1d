// Stand-in for the App Store web services, which can't be reached from here: an HTTP server on
// loopback that answers the top charts feed, search and lookup in Apple's JSON shapes, each answer
// computed from the request over catalog.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;

namespace AppStore
{
  public class iTunesServer : IDisposable
  {
    readonly HttpListener listener = new HttpListener();
    readonly JArray catalog;

    /// <summary>Where it listens, such as http://127.0.0.1:PORT, without a trailing slash.</summary>
    public string Url { get; }

    /// <summary>Starts on a free loopback port.</summary>
    public iTunesServer()
    {
      using (StreamReader reader = new StreamReader(typeof(iTunesServer).Assembly.GetManifestResourceStream("catalog.json")))
        catalog = JArray.Parse(reader.ReadToEnd());
      TcpListener free = new TcpListener(IPAddress.Loopback, 0);
      free.Start();
      Url = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}";
      free.Stop();
      listener.Prefixes.Add(Url + "/");
      listener.Start();
      Task.Run(Serve);
    }

    async Task Serve()
    {
      while (true)
      {
        HttpListenerContext context;
        try
        {
          context = await listener.GetContextAsync();
        }
        catch (Exception)
        {
          return;
        }
        JObject answer = Answer(context.Request.Url);
        byte[] body = Encoding.UTF8.GetBytes((answer ?? new JObject { ["errorMessage"] = "Invalid request" }).ToString());
        context.Response.StatusCode = answer == null ? 400 : 200;
        context.Response.ContentType = "application/json";
        await context.Response.OutputStream.WriteAsync(body);
        context.Response.Close();
      }
    }

    JObject Answer(Uri url)
    {
      var query = HttpUtility.ParseQueryString(url.Query);
      string[] path = url.AbsolutePath.Trim('/').Split('/');
      int limit = int.TryParse(query["limit"], out int given) ? given : 50;
      if (path.Length == 7 && path[0] == "api" && path[1] == "v2" && int.TryParse(path[5], out limit))
        return Feed(path[2], path[4], limit);
      if (path[0] == "lookup")
        return Results((query["id"] ?? "").Split(',').Select(id => catalog.FirstOrDefault(app => (string)app["trackId"] == id)).Where(app => app != null));
      if (path[0] != "search")
        return null;
      // Every word of the term must stand in one of the searched fields.
      string[] words = (query["term"] ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
      string[] fields = query["attribute"] == "softwareDeveloper" ? new[] { "artistName" } : new[] { "trackName", "artistName", "description", "primaryGenreName" };
      string genre = query["genreId"];
      return Results(catalog.Where(app =>
        words.All(word => fields.Any(field => ((string)app[field]).Contains(word, StringComparison.OrdinalIgnoreCase))) &&
        (genre == null || (string)app["primaryGenreId"] == genre)).Take(limit));
    }

    static JObject Results(IEnumerable<JToken> apps) => new JObject { ["resultCount"] = apps.Count(), ["results"] = new JArray(apps) };

    /// <summary>A top chart: free or paid apps, the most rated first.</summary>
    JObject Feed(string country, string feed, int limit)
    {
      if (feed != "top-free" && feed != "top-paid")
        return null;
      var apps = catalog.Where(app => ((double)app["price"] == 0) == (feed == "top-free")).OrderByDescending(app => (long)app["userRatingCount"]).Take(limit);
      return new JObject
      {
        ["feed"] = new JObject
        {
          ["title"] = feed == "top-free" ? "Top Free Apps" : "Top Paid Apps",
          ["country"] = country,
          ["results"] = new JArray(apps.Select(app => new JObject
          {
            ["artistName"] = app["artistName"],
            ["id"] = (string)app["trackId"],
            ["name"] = app["trackName"],
            ["releaseDate"] = app["releaseDate"],
            ["kind"] = "apps",
            ["artworkUrl100"] = app["artworkUrl100"],
            ["url"] = app["trackViewUrl"]
          }))
        }
      };
    }

    public void Dispose() => listener.Close();
  }
}
