using Xamarin.Forms;

namespace PageApp.UI.Theme
{
  /// <summary>The app's colours, fonts and display settings, read as pages are built.</summary>
  public class Design
  {
    public Color BarColor = Color.White, BarTextColor = Color.Black, LinkColor = Color.DodgerBlue;
    public Color TitleColor = Color.Black, BodyColor = Color.DimGray, BodyBackgroundColor = Color.White;
    public Font TitleFont = Font.SystemFontOfSize(20, FontAttributes.Bold), BodyFont = Font.SystemFontOfSize(14);
    public Font CellTitleFont = Font.SystemFontOfSize(16, FontAttributes.Bold);
    public string ShortDateFromat = "d MMM yyyy";
    public Thickness CellMargin = new Thickness(10, 5);

    /// <summary>1 shows page bodies as HTML, with their links; other values as plain text.</summary>
    public long Hyperlink = 1;

    public global::PageApp.Theme.CellDisplay CellDisplay;

    /// <summary>Whether a cell renderer's Display has the flag.</summary>
    public bool CheckCell(long display, long flag) => (display & flag) == flag;

    /// <summary>Whether a page renderer's Display has the flag.</summary>
    public bool CheckPage(long display, long flag) => (display & flag) == flag;
  }

  public static class LabelExtensions
  {
    public static Label SetFont(this Label label, Font font)
    {
      label.FontSize = font.FontSize;
      label.FontAttributes = font.FontAttributes;
      label.FontFamily = font.FontFamily;
      return label;
    }
  }
}
