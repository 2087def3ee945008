namespace SeldaLor.Controls.User
{
    internal sealed partial class SignInPage : global::Windows.UI.Xaml.Controls.Page
    {
        public SignInPage()
        {
            this.InitializeComponent();
            Vm = new SeldaLor.ViewModels.SignInViewModel(this);
            this.Loaded += (s, e) => Vm?.OnLoaded();
            this.Unloaded += (s, e) => Vm?.OnUnloaded();
        }

        /// <summary>
        /// 进入页面时触发
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedTo(global::Windows.UI.Xaml.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            Vm?.OnNavigatedTo(e.NavigationMode, e.Parameter, e.SourcePageType);
        }

        /// <summary>
        /// 离开页面时触发
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedFrom(global::Windows.UI.Xaml.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            Vm?.OnNavigatedFrom(e.NavigationMode, e.Parameter, e.SourcePageType);
        }

        /// <summary>
        /// 页面即将离开前触发
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatingFrom(global::Windows.UI.Xaml.Navigation.NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            if (e.NavigationMode == global::Windows.UI.Xaml.Navigation.NavigationMode.Back)
            {
                Vm?.OnCleanUp();
            }
        }

        public SeldaLor.ViewModels.SignInViewModel Vm { get; set; }

        private void ComboBoxItemOnPointerEntered(object sender, global::Windows.UI.Xaml.Input.PointerRoutedEventArgs e)
        {
            if (((global::Windows.UI.Xaml.FrameworkElement)sender).DataContext is SeldaLor.Models.UserHistoryItem item)
            {
                item.OnPointerEntered(sender, e);
            }
        }

        private void ComboBoxItemOnPointerExited(object sender, global::Windows.UI.Xaml.Input.PointerRoutedEventArgs e)
        {
            if (((global::Windows.UI.Xaml.FrameworkElement)sender).DataContext is SeldaLor.Models.UserHistoryItem item)
            {
                item.OnPointerExited(sender, e);
            }
        }
    }
}
