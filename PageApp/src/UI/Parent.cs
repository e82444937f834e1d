using System;
using System.Linq;
using System.Threading.Tasks;
using PageApp.Api;
using PageApp.Xamarin;
using Xamarin.Forms;

namespace PageApp.UI
{
  /// <summary>
  /// One item's page. A single item's page comes from the best page renderer. A list's page holds a
  /// cell for each child, from the best cell renderer, that opens the child when tapped; it is busy
  /// while it loads, shows a load error as a label, and reloads when pulled. A list with a Term has a
  /// search bar.
  /// </summary>
  public class Parent
  {
    public Item Item;
    public Page Page { get; set; }
    public INavigation Navigation => Page.Navigation;

    readonly ContentPage page;
    readonly StackLayout cells = new StackLayout { Spacing = 0 };
    readonly AdvancedWebView embed;

    public Parent(Item item)
    {
      Item = item;
      Page = page = new ContentPage { Title = item.Title, BackgroundColor = PageApp.Design.BodyBackgroundColor };
      if (item.IsSingle)
      {
        AdvancedWebView before = PageApp.CurrentWebView;
        page.Content = Renderer.Best(PageApp.PageRenderers, item, 0).Render(item, this, page, PageApp.Design, 0);
        // The embed that this page built is paused while the page is out of sight.
        embed = PageApp.CurrentWebView != before ? PageApp.CurrentWebView : null;
        page.Disappearing += (sender, e) => embed?.Pause();
        page.Appearing += (sender, e) => embed?.Resume();
        return;
      }
      Loader loader = new Loader(this);
      RefreshView refresh = new RefreshView { Command = loader.RefreshCommand, Content = new ScrollView { Content = cells } };
      refresh.SetBinding(RefreshView.IsRefreshingProperty, new Binding(nameof(loader.IsBusy), BindingMode.OneWay, source: loader));
      StackLayout layout = new StackLayout { Spacing = 0 };
      if (item.Term != null)
      {
        SearchBar search = new SearchBar { Text = item.Term };
        search.SearchButtonPressed += (sender, e) =>
        {
          item.Term = search.Text;
          Load();
        };
        layout.Children.Add(search);
      }
      layout.Children.Add(refresh);
      page.Content = layout;
      Load();
    }

    public async Task<bool> Load()
    {
      page.IsBusy = true;
      try
      {
        await Item.Load();
        cells.Children.Clear();
        long index = 0;
        foreach (Item child in Item.Children.ToList())
          cells.Children.Add(Cell(child, index++));
      }
      catch (Exception e)
      {
        cells.Children.Clear();
        cells.Children.Add(new Label { Text = e.Message, TextColor = PageApp.Design.BodyColor });
      }
      page.IsBusy = false;
      return true;
    }

    View Cell(Item child, long index)
    {
      View cell = Renderer.Best(PageApp.CellRenderers, child, index).Render(child, this, page, PageApp.Design, index);
      TapGestureRecognizer tap = new TapGestureRecognizer();
      tap.Tapped += (sender, e) => Open(child);
      cell.GestureRecognizers.Add(tap);
      return cell;
    }

    public void Open(Item item) => Navigation.PushAsync(new Parent(item).Page);

    class Loader : RefreshNotifier
    {
      readonly Parent parent;

      public Loader(Parent parent)
      {
        this.parent = parent;
      }

      public override Task<bool> HandleRefresh() => parent.Load();
    }
  }
}
