using System.Collections.Generic;
using System.Linq;
using PageApp.Api;
using PageApp.UI.Theme;
using PageApp.Xamarin;
using Xamarin.Forms;

namespace PageApp.UI
{
  /// <summary>Turns an item into a view. Of the registered renderers, the one whose CanRender is
  /// highest gets the item.</summary>
  public abstract class Renderer
  {
    public long Priority = 1;
    public float TabletScale = PlatformUtilsInterface.IsTablet() ? 1.5f : 1;
    public int TitleLines = 1, BodyLines = 3;

    /// <summary>What shows, a bit mask: 1 title, 2 body or excerpt, 4 section, 8 date, 16 rating, 32 price.</summary>
    public long Display = 63;

    protected float height;

    public virtual float Height
    {
      get { return height; }
      set { height = value; }
    }

    public virtual long CanRender(Item item, long index) => Priority;

    public abstract View Render(Item item, Parent parent, Page page, Design design, long index);

    /// <summary>The renderer with the highest CanRender; a tie goes to the one registered first.</summary>
    public static T Best<T>(IEnumerable<T> renderers, Item item, long index) where T : Renderer =>
      renderers.OrderByDescending(renderer => renderer.CanRender(item, index)).First();
  }

  /// <summary>Renders an item as a cell of a list.</summary>
  public abstract class CellRenderer : Renderer { }

  /// <summary>Renders a single item as a page.</summary>
  public abstract class PageRenderer : Renderer { }

  /// <summary>A scrolled page of a header view over a content view.</summary>
  public abstract class HeaderRenderer : PageRenderer
  {
    public abstract View GetHeaderView(Item item, Parent parent, Page page, Design design);

    public abstract View GetContentView(Item item, Parent parent, Page page, Design design);

    public override View Render(Item item, Parent parent, Page page, Design design, long index)
    {
      StackLayout layout = new StackLayout { Spacing = 0 };
      foreach (View view in new[] { GetHeaderView(item, parent, page, design), GetContentView(item, parent, page, design) })
        if (view != null)
          layout.Children.Add(view);
      return new ScrollView { Content = layout };
    }
  }

  /// <summary>A cell with a square icon beside the title, excerpt, rating and price.</summary>
  public class SquareIconCellRenderer : ImageCellRenderer
  {
    public SquareIconCellRenderer()
    {
      ImageAspect = 1;
      ImageWidth = 60;
      Height = 80;
      BodyLines = 1;
      Display = 1 | 2 | 16 | 32;
    }

    public override View GetImageView(Item item, Design design) =>
      new ImageComponent(this, design) { Url = item.Image, AspectRatio = 1, Width = ImageWidth, Corners = Corners }.View;
  }
}
