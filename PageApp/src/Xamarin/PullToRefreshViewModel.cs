/*
 * Pull-to-refresh view model that fills Items with sample data. Its command clears the list and
 * sets IsBusy; five seconds later it adds 100 formatted timestamps and clears IsBusy.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PageApp.Xamarin
{
	public class PullToRefreshViewModel : INotifyPropertyChanged
	{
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


		public ObservableCollection<string> Items { get; set; }
		public PullToRefreshViewModel()
		{
			Items = new ObservableCollection<string>();
		}


		ICommand refreshCommand;
		public ICommand RefreshCommand
		{
			// Created once on first read and reused afterwards.
			get { return refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommand())); }
		}

		/// <summary>
		/// Returns as soon as the timer is started. IsBusy stays true until the timer fires, and
		/// calls made in the meantime are ignored. Each entry is the current time plus i minutes,
		/// for i from 0 to 99, in the full date/time "F" format.
		/// </summary>
		async Task ExecuteRefreshCommand()
		{
			if (IsBusy)
				return;

			IsBusy = true;

			Items.Clear();

			Device.StartTimer(TimeSpan.FromSeconds(5), () =>
			{
				for (var i = 0; i < 100; i++)
				{
					Items.Add(DateTime.Now.AddMinutes(i).ToString("F"));
				}

				IsBusy = false;

				// False will cause the timer to only trigger once. True to repeat at the given interval
				return false;
			});
			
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
