using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Views.InputMethods;
using AndroidHost;
using Newtonsoft.Json.Linq;
using PageApp.Api;
using PageApp.Api.iTunes;
using PageApp.Api.YouTube;
using PageApp.UI;
using PageApp.UI.Theme;
using PageApp.Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
  /// <summary>The jobs, each from the launched app on the device, as a user runs them.</summary>
  public class JobTests : IDisposable
  {
    readonly Phone phone = new Phone();
    readonly string start;

    public JobTests()
    {
      // The launch output is kept so tests can check the first screen without running a command.
      start = phone.Launch();
    }

    public void Dispose() => phone.Dispose();

    /// <summary>Opens an item as Parent.Open does, from the page on screen.</summary>
    string Open(Item item)
    {
      // The page is pushed directly, and the empty command then does nothing but settle the main
      // thread and return the new screen.
      Application.Current.MainPage.Navigation.PushAsync(new Parent(item).Page);
      return phone.Run("");
    }

    static Item Embed() => new Item { Title = "Clip", EmbedUrl = "https://video.example.com/embed/1", Link = "https://video.example.com/watch/1" };

    [Fact]
    public void StartShowsTheMenuWithIconsUnderTheBar()
    {
      Assert.StartsWith("== Mobile Apps\n", start);
      // Each menu icon is a stream image source, so Describe prints "image: stream" just above the
      // entry's label.
      foreach (string entry in new[] { "Top Free", "Top Paid", "Search", "Categories", "About" })
        Assert.Contains($"image: stream\n{entry}\n", start);
      // Bar colours print as the name of the matching static Color field, so this expects
      // LightGray and Black exactly.
      Assert.EndsWith("bar: LightGray with Black text\n", start);
    }

    [Fact]
    public void TopFreeListsTheFreeAppsMostRatedFirst()
    {
      string screen = phone.Run("tap Top Free");
      Assert.StartsWith("== Top Free\nimage: https://artwork.example.com/1000000003/100x100.png\nStar Blaster\nNova Forge\n★★★★★\nFree\nimage:", screen);
      // No paid app may appear in the free chart, so no price with a dollar sign shows.
      Assert.DoesNotContain("$", screen);
    }

    [Fact]
    public void TopPaidListsThePaidApps()
    {
      string screen = phone.Run("tap Top Paid");
      Assert.Contains("Word Quest\nNova Forge\n★★★★☆\n$0.99\n", screen);
      Assert.DoesNotContain("Free", screen);
    }

    [Fact]
    public void SearchShowsTheMatchingAppsAndNothingForABlankTerm()
    {
      phone.Run("tap Search");
      string found = phone.Run("search games nova");
      Assert.Contains("Star Blaster", found);
      Assert.Contains("Word Quest", found);
      Assert.DoesNotContain("Chess", found);
      Assert.Equal("== Search\nsearch: \nbar: LightGray with Black text\n", phone.Run("search "));
    }

    [Fact]
    public void CategoriesListsTheGenresAsTextAndAGenreItsApps()
    {
      string genres = phone.Run("tap Categories");
      Assert.Contains("\nGames\n", genres);
      Assert.DoesNotContain("image:", genres);
      string games = phone.Run("tap Games");
      Assert.Contains("Chess Tactics Pro", games);
      Assert.DoesNotContain("Pocket Ledger", games);
    }

    [Fact]
    public void AboutListsThePublishersApps()
    {
      string about = phone.Run("tap About");
      Assert.Contains("Pocket Ledger\nThirteen32\n", about);
      Assert.Contains("Trail Notes\nThirteen32\n", about);
      Assert.DoesNotContain("Nova Forge", about);
    }

    [Fact]
    public void AnAppsPageShowsTheAppAndOpensItsLinksAndGenre()
    {
      phone.Run("tap Top Paid");
      Assert.Contains("== Chess Tactics Pro\nimage: https://artwork.example.com/1000000004/100x100.png\nChess Tactics Pro\nGames\n14 Feb 2019\n★★★★★\n$4.99\n" +
        "Thousands of chess puzzles rated for your level. Puzzles: https://gambit.example.com/puzzles\n", phone.Run("tap Chess"));
      string web = phone.Run("tap gambit.example.com");
      Assert.Contains("webview: loaded https://gambit.example.com/puzzles as Mozilla/5.0 (Linux; Android) PageApp\n== https://gambit.example.com/puzzles\n", web);
      Assert.Null(((AdvancedWebViewRenderer)phone.Renderers.Single(each => each.Key is AdvancedWebView).Value).GetWebView().Background);
      phone.Run("back");
      Assert.Contains("== Games\n", phone.Run("tap Games"));
    }

    [Fact]
    public void RefreshLoadsTheListAgain()
    {
      phone.Run("tap Top Free");
      // Limit is static and shared by later tests, so the finally block puts back 25.
      iTunes.Limit = 2;
      try
      {
        string screen = phone.Run("refresh");
        // With a limit of 2 only the first two chart entries come back after the refresh.
        Assert.Contains("Cloud Weather", screen);
        Assert.DoesNotContain("Daily Yoga Flow", screen);
      }
      finally
      {
        iTunes.Limit = 25;
      }
    }

    [Fact]
    public void AFailingServiceShowsAsAnErrorOnThePage()
    {
      iTunes.FeedUrl += "/missing";
      // The HttpClient error message is expected as the page's only line between title and bar.
      Assert.Equal("== Top Free\nResponse status code does not indicate success: 400 (Bad Request).\nbar: LightGray with Black text\n", phone.Run("tap Top Free"));
    }

    [Theory]
    [InlineData(0, "loaded", "loaded")]
    [InlineData(1, "loaded", "blocked")]
    [InlineData(2, "blocked", "blocked")]
    public void AnEmbedsModeLetsThroughOrBlocksNavigation(int mode, string sameHost, string otherHost)
    {
      // WebViewMode is static; the finally block sets it back to AdvancedWebView.DOMAIN for other
      // tests.
      SimpleHeaderRenderer.WebViewMode = mode;
      try
      {
        Assert.Contains("webview: loaded https://video.example.com/embed/1", Open(Embed()));
        // Mode 0 lets both hosts through, mode 1 only the embed's own host, mode 2 neither once
        // the first page has loaded.
        Assert.Contains($"webview: {sameHost} https://video.example.com/other", phone.Run("navigate https://video.example.com/other"));
        Assert.Contains($"webview: {otherHost} https://elsewhere.example.com/", phone.Run("navigate https://elsewhere.example.com/"));
      }
      finally
      {
        SimpleHeaderRenderer.WebViewMode = AdvancedWebView.DOMAIN;
      }
    }

    [Fact]
    public void OnlyAClickOnTheEmbedsTitleOpensTheItemsLink()
    {
      Open(Embed());
      // Each click passes a JSON description of the clicked element; only the title link's class
      // is expected to open the item's link and print Launcher.
      Assert.DoesNotContain("Launcher", phone.Run("click {\"className\":\"ytp-play-button\"}"));
      Assert.DoesNotContain("Launcher", phone.Run("click {\"id\":\"player\"}"));
      Assert.Contains("Launcher", phone.Run("click {\"className\":\"ytp-title-link yt-uix-sessionlink\"}"));
    }

    [Fact]
    public void TheEmbedsAndroidWebViewIsSetUpAndPausedOutOfSight()
    {
      Open(Embed());
      var control = ((AdvancedWebViewRenderer)phone.Renderers.Single(renderer => renderer.Key is AdvancedWebView).Value).GetWebView();
      Assert.True(control.Settings.JavaScriptEnabled);
      // An alpha of 0 means the Android web view's background is fully transparent.
      Assert.Equal(0, control.Background.Value.A);
      // A move is expected to be consumed and a press not, so taps still reach the page below.
      Assert.True(control.DispatchTouchEvent(new MotionEvent { Action = MotionEventActions.Move }));
      Assert.False(control.DispatchTouchEvent(new MotionEvent { Action = MotionEventActions.Down }));
      // Covering the embed with another page pauses it; going back resumes it.
      Assert.Contains("webview: paused", Open(new Item { Title = "Next" }));
      Assert.Contains("webview: resumed", phone.Run("back"));
      phone.Run("back");
      // The second back closes the embed's page, Phone.Show then calls SetElement(null) on its
      // renderer, and that is expected to remove every JavaScript bridge.
      Assert.Empty(control.Bridges);
    }

    [Fact]
    public void AnEditorGetsTheDoneKey()
    {
      Assert.Contains("editor: draft", Open(new HeaderItem { Title = "Note", View = new Editor { Text = "draft" } }));
      var renderer = (EditorRenderer)phone.Renderers.Single(each => each.Key is Editor).Value;
      Assert.Equal(ImeAction.Done, renderer.Control.ImeOptions);
    }

    [Fact]
    public void AnHtmlItemShowsItsPageWithTheHeader()
    {
      Assert.Contains($"web: html {new HtmlRenderer().GetHeader().Length + 47} chars", Open(new Item { Title = "Doc", Html = "<p>x</p>" }));
    }

    [Fact]
    public void AVideosThumbnailPlaysItsStream()
    {
      Open(new YouTubeVideo { Title = "Clip", Image = "https://img.example.com/t.png", StreamUrl = "https://video.example.com/s.mp4", Raw = new JObject() });
      // Tap finds the element by its described text, then walks up to the nearest view with a tap
      // recognizer.
      Assert.Contains("web: https://video.example.com/s.mp4", phone.Run("tap image: https://img.example.com/t.png"));
    }

    class Gallery : SwipeHeaderRenderer
    {
      public override List<object> GetDataItems(Item item, Design design) => new List<object> { "https://img.example.com/1.png", "https://img.example.com/2.png" };

      /// <summary>
      /// The "." binding sets each image's source to the data item itself, so each URL string
      /// becomes the image.
      /// </summary>
      public override DataTemplate GetDataTemplate(Item item, Design design) => new DataTemplate(() =>
      {
        Image image = new Image();
        image.SetBinding(Image.SourceProperty, ".");
        return image;
      });
    }

    [Fact]
    public void ASwipeHeaderShowsItsItemsAndFullScreenWhenTapped()
    {
      // Inserted first with priority 5 so that this item's header comes from the gallery; the list
      // is static and keeps it after the test.
      global::PageApp.PageApp.PageRenderers.Insert(0, new Gallery { Priority = 5 });
      Assert.Contains("image: https://img.example.com/1.png\nimage: https://img.example.com/2.png\n", Open(new Item { Title = "Photos" }));
      phone.Run("tap 2.png");
      // The full screen view is pushed as a modal, which Phone's Top then treats as the page on
      // screen.
      Page full = Application.Current.MainPage.Navigation.ModalStack.Single();
      Assert.Equal(Color.Black, full.BackgroundColor);
      Assert.Contains("image: https://img.example.com/2.png", phone.Run(""));
    }
  }
}
