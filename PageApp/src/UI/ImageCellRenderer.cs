/*
 * Abstract base for cells that show an image beside a text block. Render asks the subclass for the
 * image view and builds the body with GetBodyView. It places both in a WrapComponent inside a
 * CellComponent, then calls the FormatCell hook last. Display values checked through
 * design.CheckCell choose the body rows: 2 for the excerpt, 4 and 8 for the section and date row,
 * 16 and 32 for the rating and price row. Height and ImageWidth are both multiplied by TabletScale
 * when read.
 */
using PageApp.UI.Theme;
using PageApp.Api;
using PageApp.Utils;
using PageApp.Xamarin;
using Xamarin.Forms;

namespace PageApp.UI
{
  public abstract class ImageCellRenderer : CellRenderer
  {
    public virtual Aspect ImageFill { get; set; } = Aspect.AspectFill;

    public virtual double ImageAspect
    {
      get { return imageaspect; }
      set { imageaspect = value; }
    }

    public virtual float Corners { get; set; } = 0;

    public override float Height
    {
      // Height is scaled only when ImageAspect is positive. For example, a height of 100 with
      // TabletScale 1.5 and a 16:9 aspect reads as 150, while an aspect of 0 reads as the raw 100.
      get { return height * (ImageAspect > 0 ? TabletScale : 1); }
      set { height = value; }
    }

    public virtual float ImageWidth
    {
      // Unlike Height, the width is always scaled, whatever the aspect.
      get { return TabletScale * imagewidth; }
      set { imagewidth = value; }
    }

    /// <summary>
    /// The default image aspect is 16:9, and subclasses may override the ImageAspect property.
    /// </summary>
    protected double imageaspect = 16d / 9;

    protected float imagewidth;

    /// <summary>
    /// Renders the body field.
    /// </summary>
    /// <returns>The body view.</returns>
    public virtual View GetBodyView(Item item, Design design)
    {
      StackLayout descriptor = new StackLayout
      {
        Orientation = StackOrientation.Vertical,
        HorizontalOptions = LayoutOptions.FillAndExpand,
        VerticalOptions = LayoutOptions.StartAndExpand,
        Spacing = 0
      };
      // The excerpt row is added only when value 2 is enabled and the excerpt is not blank. Its
      // length is capped at BodyLines with tail truncation.
      if (design.CheckCell(Display, 2) && !item.Excerpt.Blank())
      {
        global::Xamarin.Forms.Label bodyview = item.Excerpt.LabelBody(design);
        bodyview.MaxLines = BodyLines;
        bodyview.LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation;
        descriptor.Children.Add(bodyview);
      }
      // The section and date row is created if either value 4 or value 8 is enabled. It is added
      // even if both labels are then skipped because of blank data.
      if (design.CheckCell(Display, 4) || design.CheckCell(Display, 8))
      {
        StackLayout horizontal = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
        descriptor.Children.Add(horizontal);
        if (design.CheckCell(Display, 4) && item.Owner != null && !item.Owner.Title.Blank())
        {
          global::Xamarin.Forms.Label section = item.Owner.Title.LabelBody(design);
          section.HorizontalOptions = LayoutOptions.Start;
          section.MaxLines = 1;
          section.LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation;
          section.LineHeight = -4;
          horizontal.Children.Add(section);
        }
        if (design.CheckCell(Display, 8) && !item.Created.Blank())
        {
          // The date is formatted with the design's short date pattern. It is pinned to the end of
          // the row on a single unwrapped line.
          global::Xamarin.Forms.Label date = item.Created.ToString(design.ShortDateFromat).LabelBody(design);
          date.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.End;
          date.HorizontalOptions = LayoutOptions.EndAndExpand;
          date.MaxLines = 1;
          date.LineBreakMode = global::Xamarin.Forms.LineBreakMode.NoWrap;
          horizontal.Children.Add(date);
        }
      }
      // On this row the rating is shown whenever value 16 is on, with no blank check, while the
      // price needs value 32 and a non-blank formatted price.
      if (design.CheckCell(Display, 16) || design.CheckCell(Display, 32))
      {
        StackLayout horizontal = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
        descriptor.Children.Add(horizontal);
        if (design.CheckCell(Display, 16))
        {
          View star = item.Rating.LabelStar(design, item.MaxRating);
          star.HorizontalOptions = LayoutOptions.Start;
          horizontal.Children.Add(star);
        }
        if (design.CheckCell(Display, 32) && !item.FormattedPrice.Blank())
        {
          global::Xamarin.Forms.Label price = item.FormattedPrice.LabelBody(design);
          price.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.End;
          price.HorizontalOptions = LayoutOptions.EndAndExpand;
          horizontal.Children.Add(price);
        }
      }
      // The assembled stack becomes the BodyView of a TextComponent, which also receives the title
      // and line limits. Only its View is returned.
      return new TextComponent(this, design)
      {
        Title = item.Title,
        TitleLines = TitleLines,
        BodyLines = BodyLines,
        BodyView = descriptor,
        Cell = true
      }.View;
    }

    public abstract View GetImageView(Item item, Design design);

    public virtual void FormatCell(WrapComponent wrap, CellComponent cell, Item item, Design design)
    {
    }

    /// <summary>
    /// The wrap height subtracts the cell's top and bottom margins so the wrap fits inside the
    /// cell. For example, Height 120 with margins of 8 and 8 gives 104. A Height of 0 passes 0
    /// through.
    /// </summary>
    public override View Render(Item item, Parent parent, global::Xamarin.Forms.Page page, Design design, long index)
    {
      WrapComponent wrap = new WrapComponent(this, design)
      {
        Image = GetImageView(item, design),
        Body = GetBodyView(item, design),
        Height = Height > 0 ? Height - design.CellMargin.Top - design.CellMargin.Bottom : 0,
      };
      // The body is stretched to take the width left beside the image.
      wrap.Body.HorizontalOptions = LayoutOptions.FillAndExpand;
      CellComponent cell = new CellComponent(this, design)
      {
        Child = wrap.View
      };
      // The cell height is set only for a positive Height; otherwise the cell keeps its own
      // sizing.
      if (Height > 0)
      {
        cell.Height = Height;
      }
      // FormatCell runs after the wrap and cell are fully built, so overrides can adjust either.
      // The base version does nothing.
      FormatCell(wrap, cell, item, design);
      return cell.View;
    }
  }
}
