/*
 * Plainest cell: the item title on its own, centered vertically in a padded blank frame. The
 * constructor sets defaults of one title line, one body line and display value 1.
 */
using PageApp.Api;
using PageApp.Utils;
using PageApp.UI.Theme;
using PageApp.Xamarin;
using Xamarin.Forms;

namespace PageApp.UI
{
  public class TextCellRenderer : CellRenderer
  {
    public TextCellRenderer()
    {
      TitleLines = 1;
      BodyLines = 1;
      Display = 1;
    }

    public override View Render(Item item, Parent parent, Page page, Design design, long index)
    {
      // The title label sits inside a Frame from UIUtils.Blank, padded by 10 on every side.
      Frame frame = UIUtils.Blank();
      frame.Padding = 10;
      frame.HorizontalOptions = LayoutOptions.StartAndExpand;
      frame.Content = new Label
      {
        Text = item.Title,
        TextColor = design.TitleColor,
        VerticalTextAlignment = TextAlignment.Center,
        HorizontalTextAlignment = TextAlignment.Start,
        VerticalOptions = LayoutOptions.CenterAndExpand,
        HorizontalOptions = LayoutOptions.StartAndExpand
      }.SetFont(design.TitleFont);
      return frame;
    }
  }
}
