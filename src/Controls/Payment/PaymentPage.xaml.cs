/*
 * Creates its view model after InitializeComponent and passes the navigation mode, parameter and
 * source page type of each arrival and departure on to it.
 */
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.Controls.Payment
{
	sealed partial class PaymentPage : Page
	{
		public PaymentPage()
		{
			this.InitializeComponent();
			this.Vm = new SeldaLor.ViewModels.PaymentViewModel();
		}

		/// <inheritdoc />
		protected override void OnNavigatedTo(NavigationEventArgs e)
		{
			base.OnNavigatedTo(e);
			this.Vm?.OnNavigatedTo(e.NavigationMode, e.Parameter, e.SourcePageType);
		}

        /// <inheritdoc />
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
			this.Vm?.OnNavigatedFrom(e.NavigationMode, e.Parameter, e.SourcePageType);
		}

        /// <inheritdoc />
        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
			base.OnNavigatingFrom(e);
            // Cleanup runs only when the page is left by a Back navigation; other departures leave
            // the view model and its state in place.
            if(e.NavigationMode == Windows.UI.Xaml.Navigation.NavigationMode.Back)
            {
				this.Vm?.OnCleanUp();
			}
		}

        public SeldaLor.ViewModels.PaymentViewModel Vm { get; set; }
	}
}
