/*
 * Navigation page that carries a FontFamily value for other code to read.
 */
using Xamarin.Forms;

namespace PageApp.Xamarin
{
  public class CustomNavigationPage : NavigationPage
    {
        public string FontFamily { get; set; }


        public CustomNavigationPage() : base()
        {
        }
    }
}
