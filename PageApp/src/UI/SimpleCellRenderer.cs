/*
 * Renders a horizontal row with a fixed-size icon followed by the item title, both vertically
 * centered.
 */
using PageApp.Api;
using PageApp.UI.Theme;
using PageApp.Xamarin;
using Xamarin.Forms;

namespace PageApp.UI
{
  public class SimpleCellRenderer : TextCellRenderer
  {
    /// <summary>
    /// Width and height requested for the icon; the default is 25.
    /// </summary>
    public long ImageSize = 25;

    public override long CanRender(Item item, long index)
    {
      // Items that are not text-only get the inherited Priority. Text-only items get -1, which is
      // below the 0 that other renderers here return when declining.
      return !item.TextOnly ? Priority : -1;
    }

    public override View Render(Item item, Parent parent, Page page, Design design, long index)
    {
      StackLayout layout = new StackLayout
      {
        Padding = 10,
        BackgroundColor = Color.Transparent,
        Orientation = StackOrientation.Horizontal,
        HorizontalOptions = LayoutOptions.StartAndExpand
      };
      layout.Children.Add(new Image
      {
        Source = UI.PageApp.GetImage(item.Icon),
        WidthRequest = ImageSize,
        HeightRequest = ImageSize,
        HorizontalOptions = LayoutOptions.Start,
        VerticalOptions = LayoutOptions.Center
      });
      // The 5-unit horizontal margin separates the title from the icon. The title uses the cell
      // title font, while TextCellRenderer uses the page title font.
      layout.Children.Add(new Label
      {
        Text = item.Title,
        Margin = new Thickness(5, 0),
        TextColor = design.TitleColor,
        VerticalTextAlignment = TextAlignment.Center,
        HorizontalTextAlignment = TextAlignment.Start,
        VerticalOptions = LayoutOptions.CenterAndExpand,
        HorizontalOptions = LayoutOptions.StartAndExpand
      }.SetFont(design.CellTitleFont));
      return layout;
    }
  }
}
