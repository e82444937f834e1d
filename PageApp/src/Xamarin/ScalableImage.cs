/*
 * Empty class with only a default constructor; it holds no state.
 */
namespace PageApp.Xamarin
{
	public class ScalableImage
	{
		public ScalableImage()
		{
		}
	}
}
