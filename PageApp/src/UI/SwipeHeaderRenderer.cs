/*
 * Replaces the media header with a swipeable carousel. Its pages come from the items and template
 * that subclasses supply. The carousel is framed at 16:9 and can open full screen through the
 * parent's navigation.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using PageApp.Api;
using PageApp.Xamarin;

namespace PageApp.UI
{
  public abstract class SwipeHeaderRenderer : SimpleHeaderRenderer
  {
    public abstract List<object> GetDataItems(Item item, Theme.Design design);

    public abstract global::Xamarin.Forms.DataTemplate GetDataTemplate(Item item, Theme.Design design);

    /// <summary>
    /// Gray behind the carousel and black in full screen by default; both are virtual, so
    /// subclasses can change them.
    /// </summary>
    public virtual global::Xamarin.Forms.Color SwipeBackgroundColor { get; set; } = global::Xamarin.Forms.Color.Gray;

    public virtual global::Xamarin.Forms.Color FullScreenBackgroundColor { get; set; } = global::Xamarin.Forms.Color.Black;

    public override View GetHeaderView(Item item, Parent parent, global::Xamarin.Forms.Page page, Theme.Design design)
    {
      AdvancedCarouselView items = new AdvancedCarouselView()
      {
        ItemTemplate = GetDataTemplate(item, design),
        ItemsSource = GetDataItems(item, design),
        IsSwipeEnabled = true,
        VerticalOptions = LayoutOptions.Fill,
        HorizontalOptions = LayoutOptions.Fill,
        HeightRequest = 234,
        ParentNav = parent.Navigation,
        FullScreenEnabled = true,
        BackgroundColor = SwipeBackgroundColor,
        FullScreenBackgroundColor = FullScreenBackgroundColor
      };
      // The frame is transparent, with no padding, shadow or corners, and it clips to its bounds,
      // so only the carousel content shows inside the 16:9 area.
      AspectFrame frame = new AspectFrame
      {
        AspectRatio = 16d/9,
        HorizontalOptions = LayoutOptions.Start,
        VerticalOptions = LayoutOptions.Start,
        CornerRadius = 0,
        Padding = 0,
        Margin = 0,
        HasShadow = false,
        BackgroundColor = global::Xamarin.Forms.Color.Transparent,
        BorderColor = global::Xamarin.Forms.Color.Transparent,
        IsClippedToBounds = true,
        Content = items
      };
      // Init is called only after every property, including Content, has been assigned.
      frame.Init();
      return frame;
    }
  }
}
