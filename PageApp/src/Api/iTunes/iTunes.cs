using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PageApp.Utils;

namespace PageApp.Api.iTunes
{
  /// <summary>The App Store's web services: where they are, the app genres, and their answers as items.</summary>
  public static class iTunes
  {
    /// <summary>Sent as the ct parameter of every store link.</summary>
    public static string TrackingCode;

    /// <summary>The top charts feed's service, and the one for search and lookup.</summary>
    public static string FeedUrl = "https://rss.applemarketingtools.com", SearchUrl = "https://itunes.apple.com";

    public static string Country = "us";
    public static int Limit = 25;

    static readonly HttpClient client = new HttpClient();

    static readonly (long Id, string Name)[] genres =
    {
      (6000, "Business"), (6001, "Weather"), (6002, "Utilities"), (6003, "Travel"), (6004, "Sports"), (6005, "Social Networking"),
      (6006, "Reference"), (6007, "Productivity"), (6008, "Photo & Video"), (6009, "News"), (6010, "Navigation"), (6011, "Music"),
      (6012, "Lifestyle"), (6013, "Health & Fitness"), (6014, "Games"), (6015, "Finance"), (6016, "Entertainment"), (6017, "Education"),
      (6018, "Books"), (6020, "Medical"), (6021, "Magazines & Newspapers"), (6022, "Catalogs"), (6023, "Food & Drink"), (6024, "Shopping"),
      (6025, "Stickers"), (6026, "Developer Tools"), (6027, "Graphics & Design")
    };

    /// <summary>The app genres, text only.</summary>
    public static StaticItem AppGenres(string entity) => Genres(entity, false);

    /// <summary>The app genres, each with an icon named genre_ID.png.</summary>
    public static StaticItem AppGenresIcons(string entity) => Genres(entity, true);

    static StaticItem Genres(string entity, bool icons)
    {
      StaticItem list = new StaticItem();
      foreach (var (id, name) in genres)
        list.AddChild(new iTunesGenre(id, name) { Entity = entity, Icon = icons ? $"genre_{id}.png" : null });
      return list;
    }

    public static async Task<JObject> Get(string url) => JObject.Parse(await client.GetStringAsync(url));

    /// <summary>A store link with the tracking code as its ct parameter.</summary>
    public static string Track(string url) =>
      url.Blank() || TrackingCode.Blank() ? url : url + (url.Contains('?') ? "&" : "?") + "ct=" + Uri.EscapeDataString(TrackingCode);

    /// <summary>An app from a search or lookup result.</summary>
    public static iTunesItem ParseApp(JObject json) => new iTunesItem
    {
      Title = (string)json["trackName"],
      Excerpt = (string)json["artistName"],
      Image = (string)(json["artworkUrl512"] ?? json["artworkUrl100"]),
      Body = (string)json["description"],
      Created = (DateTime?)json["releaseDate"] ?? default,
      Rating = (double?)json["averageUserRating"] ?? 0,
      FormattedPrice = (string)json["formattedPrice"],
      Owner = new iTunesGenre((long?)json["primaryGenreId"] ?? 0, (string)json["primaryGenreName"]),
      Link = Track((string)json["trackViewUrl"]),
      Entity = (string)json["kind"],
      Raw = json
    };
  }

  /// <summary>An App Store entity: an app, or a list of apps from one of the services.</summary>
  public class iTunesItem : Item
  {
    public string Entity = "software";

    /// <summary>Replaces the children with the apps of a search or lookup query.</summary>
    protected async Task Search(string query)
    {
      JObject json = await iTunes.Get($"{iTunes.SearchUrl}/{query}");
      Children.Clear();
      foreach (JObject app in json["results"])
        AddChild(iTunes.ParseApp(app));
    }
  }

  public class iTunesTop : iTunesItem
  {
    public const string MEDIA_APPS = "apps", TYPE_APPS = "apps", FEED_APPS_TOP_FREE = "top-free", FEED_APPS_TOP_PAID = "top-paid";
    public string Media, Type, Feed;

    public iTunesTop(string media, string type, string feed)
    {
      Media = media;
      Type = type;
      Feed = feed;
    }

    public override bool IsSingle => false;

    /// <summary>The top chart feed, then one lookup of its ids for each app's details.</summary>
    public override async Task Load()
    {
      JObject feed = await iTunes.Get($"{iTunes.FeedUrl}/api/v2/{iTunes.Country}/{Media}/{Feed}/{iTunes.Limit}/{Type}.json");
      await Search("lookup?id=" + string.Join(",", feed["feed"]["results"].Select(app => (string)app["id"])));
    }
  }

  public class iTunesSearch : iTunesItem
  {
    public iTunesSearch()
    {
      Term = "";
    }

    public override bool IsSingle => false;

    /// <summary>The apps that match Term; a blank term searches nothing.</summary>
    public override Task Load()
    {
      if (!Term.Blank())
        return Search($"search?term={Uri.EscapeDataString(Term)}&entity={Entity}&limit={iTunes.Limit}");
      Children.Clear();
      return Task.CompletedTask;
    }
  }

  /// <summary>An App Store genre: its apps.</summary>
  public class iTunesGenre : iTunesItem
  {
    public long Id;

    public iTunesGenre(long id, string name)
    {
      Id = id;
      Title = name;
    }

    public override bool IsSingle => false;

    public override Task Load() => Search($"search?term={Uri.EscapeDataString(Title)}&entity={Entity}&genreId={Id}&limit={iTunes.Limit}");
  }

  /// <summary>The apps of the developer Thirteen32.</summary>
  public class Thirteen32Publisher : iTunesItem
  {
    public override bool IsSingle => false;

    public override Task Load() => Search($"search?term=Thirteen32&entity={Entity}&attribute=softwareDeveloper&limit={iTunes.Limit}");
  }
}
