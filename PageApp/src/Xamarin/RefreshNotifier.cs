/*
 * Busy flag and refresh command for pull-to-refresh bindings; the refresh work is the virtual
 * HandleRefresh.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PageApp.Xamarin
{
	public class RefreshNotifier : INotifyPropertyChanged
	{
		public RefreshNotifier()
		{
		}

		bool isBusy;
		public bool IsBusy
		{
			get { return isBusy; }
			set
			{
				if (isBusy == value)
					return;

				isBusy = value;
				OnPropertyChanged("IsBusy");
			}
		}


		ICommand refreshCommand;
		public ICommand RefreshCommand
		{
			get { return refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommand())); }
		}

		/// <summary>
		/// IsBusy blocks overlapping refreshes and is reset whether HandleRefresh completes or
		/// throws. An exception is swallowed after a 10 ms delay, and the bool result is ignored.
		/// </summary>
		async Task ExecuteRefreshCommand()
		{
			if (IsBusy)
				return;

			IsBusy = true;

			try
			{
				await HandleRefresh();
			}
			catch (Exception)
			{
				await Task.Delay(10);
			}
			

			IsBusy = false;

		}

		/// <summary>
		/// The default waits one second and returns true.
		/// </summary>
		public virtual async Task<bool> HandleRefresh()
		{

			await Task.Delay(1000);

			return true;
		}


		public event PropertyChangedEventHandler PropertyChanged;
		public void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged == null)
				return;

			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
