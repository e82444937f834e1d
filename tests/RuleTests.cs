/*
 * Tests that check the app as MainActivity starts it: which cell and page renderer each kind of
 * item gets, how the display flags change cells, how HTML gets its header, how links in text
 * become spans, how a store JSON record becomes an app item, the Android platform utilities, an
 * image source that follows an API redirect, and pull-to-refresh. xUnit builds a new instance for
 * each test, so each test launches its own Phone in the constructor and disposes it afterward.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using AndroidHost;
using Newtonsoft.Json.Linq;
using PageApp.Api;
using PageApp.Api.iTunes;
using PageApp.UI;
using PageApp.Utils;
using PageApp.Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using App = PageApp.PageApp;

namespace Tests
{
  /// <summary>The rules that the jobs rest on, in the app as MainActivity starts it.</summary>
  public class RuleTests : IDisposable
  {
    readonly Phone phone = new Phone();

    public RuleTests()
    {
      phone.Launch();
    }

    public void Dispose() => phone.Dispose();

    /// <summary>
    /// Both helpers pick the best match for the item from the app's registered renderer list,
    /// passing 0 as the last argument.
    /// </summary>
    static Renderer Cell(Item item) => Renderer.Best(App.CellRenderers, item, 0);

    static Renderer Page(Item item) => Renderer.Best(App.PageRenderers, item, 0);

    [Fact]
    public void EachItemGoesToTheBestRendererAndATieToTheFirstRegistered()
    {
      // An iTunesSearch inside a MasterItem is expected to get the menu cell, while a plain Item
      // with only one field set falls to the simpler renderers further down.
      MasterItem menu = new MasterItem("menu");
      Item entry = new iTunesSearch();
      menu.AddChild(entry);
      Assert.IsType<MenuCellRenderer>(Cell(entry));
      Item app = new iTunesItem();
      // Giving the app item an iTunesGenre owner is what makes AppCellRenderer the expected match.
      new iTunesGenre(6014, "Games").AddChild(app);
      Assert.IsType<AppCellRenderer>(Cell(app));
      Assert.IsType<SimpleCellRenderer>(Cell(new Item { Icon = "icon.png" }));
      Assert.IsType<TextCellRenderer>(Cell(new Item { Title = "text" }));
      Assert.IsType<HtmlRenderer>(Page(new Item { Html = "<p>x</p>" }));
      // The same link is expected to go to the web view only when HandleLinks is 1, and to the
      // simple header otherwise.
      Assert.IsType<PageApp.UI.WebViewRenderer>(Page(new Item { Link = "https://a.example.com/", HandleLinks = 1 }));
      Assert.IsType<SimpleHeaderRenderer>(Page(new Item { Link = "https://a.example.com/" }));
    }

    [Fact]
    public void TheCellDisplayFlagsShapeTheCells()
    {
      Item app = new iTunesItem { Title = "App" };
      new iTunesGenre(6014, "Games").AddChild(app);
      // This re-renders the cell on every call, so the check after CellDisplay changes sees the
      // new layout. It finds the title as the Label whose text is "App".
      Label Title() => ((Layout)Cell(app).Render(app, null, null, App.Design, 0)).Descendants().OfType<Label>().First(label => label.Text == "App");
      Assert.Equal((2, TextAlignment.Center), (Title().MaxLines, Title().HorizontalTextAlignment));
      Assert.False(new Item { Icon = "icon.png" }.TextOnly);
      // Setting CellDisplay to 0 should change both the app title, from two centred lines to one
      // start-aligned line, and TextOnly on icon items.
      App.Design.CellDisplay = 0;
      Assert.Equal((1, TextAlignment.Start), (Title().MaxLines, Title().HorizontalTextAlignment));
      Assert.True(new Item { Icon = "icon.png" }.TextOnly);
    }

    [Fact]
    public void GetHtmlPutsTheHeaderIntoEveryKindOfDocument()
    {
      HtmlRenderer renderer = new HtmlRenderer();
      string header = renderer.GetHeader();
      string Html(string html) => renderer.GetHtml(new Item { Html = html }).Html;
      // Four cases: an existing HEAD is filled in place and keeps its case; a bare BODY gets a
      // lowercase head placed before it; an html tag with no head gets one right after the opening
      // tag; a plain fragment is wrapped in a full document.
      Assert.Equal($"<HTML><HEAD>{header}</HEAD><BODY>x</BODY></HTML>", Html("<HTML><HEAD></HEAD><BODY>x</BODY></HTML>"));
      Assert.Equal($"<head>{header}</head><BODY class=\"a\">x</BODY>", Html("<BODY class=\"a\">x</BODY>"));
      Assert.Equal($"<html lang=\"en\"><head>{header}</head><p>x</p></html>", Html("<html lang=\"en\"><p>x</p></html>"));
      Assert.Equal($"<html><head>{header}</head><body><p>x</p></body></html>", Html("<p>x</p>"));
    }

    [Fact]
    public void LinksInTextBecomeTappableSpans()
    {
      // Autohyperlink turns the bare URL into an anchor first, and ProcessString then splits the
      // text. The trailing period stays outside the link, and the list ends with an empty section.
      var sections = AdvancedLabel.ProcessString("See http://a.example.com/x. Or <a href=\"https://b.example.com/\">b</a>".Autohyperlink());
      Assert.Equal(new[] { "See ", "http://a.example.com/x", ". Or ", "b", "" }, sections.Select(section => section.Text));
      Assert.Equal(new[] { "", "http://a.example.com/x", "", "https://b.example.com/", "" }, sections.Select(section => section.Link ?? ""));
    }

    [Fact]
    public void AnAppFromTheStoreKeepsItsDetailsAndTrackedLink()
    {
      iTunesItem app = iTunes.ParseApp(JObject.Parse("{\"kind\":\"software\",\"trackName\":\"A\",\"artistName\":\"D\",\"artworkUrl100\":\"https://i.example.com/a.png\"," +
        "\"releaseDate\":\"2020-01-02T08:00:00Z\",\"averageUserRating\":4.5,\"formattedPrice\":\"$1.99\",\"primaryGenreId\":6014,\"primaryGenreName\":\"Games\"," +
        "\"trackViewUrl\":\"https://apps.apple.com/us/app/a/id1?uo=4\"}"));
      Assert.Equal(("A", "D", "https://i.example.com/a.png", 4.5, 5d, "$1.99"), (app.Title, app.Excerpt, app.Image, app.Rating, app.MaxRating, app.FormattedPrice));
      // The primary genre fields become the item's owner, an iTunesGenre with id 6014.
      Assert.Equal((6014L, "Games"), (((iTunesGenre)app.Owner).Id, app.Owner.Title));
      Assert.Equal(new DateTime(2020, 1, 2, 8, 0, 0), app.Created);
      // The tracking parameter is appended with "&" because the store URL already has a query.
      Assert.Equal("https://apps.apple.com/us/app/a/id1?uo=4&ct=mobileapps", app.Link);
      Assert.True(app.IsSingle && app.HasRaw);
    }

    [Fact]
    public async Task PlatformUtilsAnswerForAndroid()
    {
      PlatformUtilsInterface utils = PlatformUtilsInterface.Instance;
      Assert.Equal("Lato.ttf#Lato", utils.GetFont("Lato.ttf"));
      Assert.Equal("android", PlatformUtilsInterface.OnPlatform("android", "other"));
      TextWriter console = Console.Out;
      StringWriter output = new StringWriter();
      // DialNumber writes the intent it sends to the console, so the output is captured here and
      // the console is restored before the check. The expected text shows the scheme lowercased
      // and both "(" and the space turned into "-".
      Console.SetOut(output);
      Assert.True(utils.DialNumber("TEL:(12) 34"));
      Console.SetOut(console);
      Assert.Equal("intent: android.intent.action.DIAL tel:-12)-34", output.ToString().Trim());
      string library = utils.GetLibraryFolder();
      Assert.Equal(Path.Combine(utils.GetDocumentsFolder(), "Library"), library);
      // The file is written under the library folder and read back by a path relative to the
      // documents folder.
      File.WriteAllText(Path.Combine(library, "note.txt"), "kept");
      using StreamReader reader = new StreamReader(await utils.OpenFile("Library/note.txt"));
      Assert.Equal("kept", reader.ReadToEnd());
    }

    [Fact]
    public async Task AnApiImageSourceFollowsTheApiUrlToTheImage()
    {
      // Binding to port 0 gets a free port. The listener is stopped so that HttpListener can take
      // that port.
      TcpListener free = new TcpListener(IPAddress.Loopback, 0);
      free.Start();
      string url = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/";
      free.Stop();
      using HttpListener server = new HttpListener { Prefixes = { url } };
      server.Start();
      _ = Task.Run(async () =>
      {
        // In the background, each request is served and its response closed. Only /api gets a
        // redirect to image.png.
        for (HttpListenerContext context; (context = await server.GetContextAsync()) != null; context.Response.Close())
          if (context.Request.Url.AbsolutePath == "/api")
            context.Response.Redirect(url + "image.png");
      });
      // The expected result is a UriImageSource at the redirect target, not at the API URL.
      UriImageSource image = (UriImageSource)await new ApiImageSource { ApiUrl = url + "api" }.GetImageSource();
      Assert.Equal(url + "image.png", image.Uri.ToString());
      Assert.Equal((true, TimeSpan.FromDays(1)), (image.CachingEnabled, image.CacheValidity));
    }

    [Fact]
    public void PullToRefreshRefillsItsItemsOnTheMainThread()
    {
      PullToRefreshViewModel model = new PullToRefreshViewModel();
      // The refresh sets IsBusy at once and finishes through work posted to the main thread. That
      // work only runs when RunPending is pumped, here every 50 ms for up to 10 seconds.
      model.RefreshCommand.Execute(null);
      Assert.True(model.IsBusy);
      for (DateTime end = DateTime.Now.AddSeconds(10); model.IsBusy && DateTime.Now < end; Thread.Sleep(50))
        AndroidPlatformServices.RunPending();
      Assert.Equal(100, model.Items.Count);
    }
  }
}
