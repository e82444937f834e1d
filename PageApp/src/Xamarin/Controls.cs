/*
 * Xamarin.Forms controls: frames whose height follows their width by an aspect ratio, a carousel
 * that reopens its items full screen when tapped, and a pause and resume contract for web view
 * renderers.
 */
using Xamarin.Forms;

namespace PageApp.Xamarin
{
  public interface IPlayPauseWebViewRenderer
  {
    void Pause();

    void Resume();
  }

  /// <summary>A frame whose height follows its width at AspectRatio (width / height).</summary>
  public class AspectFrame : Frame
  {
    public double AspectRatio = 16d / 9;

    /// <summary>
    /// Call after WidthRequest and AspectRatio are set: a requested width gives the height at once,
    /// so 160 wide at 16:9 is 90 tall; each later size change recomputes it from the laid-out
    /// Width.
    /// </summary>
    public void Init()
    {
      if (WidthRequest > 0)
        HeightRequest = WidthRequest / AspectRatio;
      SizeChanged += (sender, e) => HeightRequest = Width / AspectRatio;
    }
  }

  public static class AspectFrameExtensions
  {
    /// <summary>The view in a borderless 16:9 AspectFrame.</summary>
    public static AspectFrame AspectFrame(this View view)
    {
      AspectFrame frame = new AspectFrame { Content = view, Padding = 0, HasShadow = false, BackgroundColor = Color.Transparent };
      frame.Init();
      return frame;
    }
  }

  /// <summary>A carousel whose items, tapped, show full screen on FullScreenBackgroundColor.</summary>
  public class AdvancedCarouselView : CarouselView
  {
    public INavigation ParentNav;
    public bool FullScreenEnabled;
    public Color FullScreenBackgroundColor = Color.Black;

    public AdvancedCarouselView()
    {
      TapGestureRecognizer tap = new TapGestureRecognizer();
      tap.Tapped += (sender, e) =>
      {
        // A tap does nothing unless FullScreenEnabled; the modal carousel shares the items and
        // template and starts at the current position.
        if (FullScreenEnabled)
          ParentNav.PushModalAsync(new ContentPage
          {
            BackgroundColor = FullScreenBackgroundColor,
            Content = new CarouselView { ItemsSource = ItemsSource, ItemTemplate = ItemTemplate, Position = Position }
          });
      };
      GestureRecognizers.Add(tap);
    }
  }
}
