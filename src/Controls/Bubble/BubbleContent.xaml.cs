/*
 * Hosts a full-window popup whose WebView shows the support page for the signed-in player. Setting
 * IsOpen to true opens the popup, adds this control to the root panel if it is missing, loads the
 * page with the player's token and raises the open event through BubbleManager2. Setting it to
 * false, a tap on the grid, a failed navigation or a close request from the page all run Close,
 * which also raises the close event. Each navigation exposes a new BubbleExchanger to the page as
 * "external".
 */
using System;
using SeldaLor.Bubble;
using SeldaLor.Controls;
using SeldaLor.Controls.Bubble;
using SeldaLor.Utilities;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;

namespace SeldaLor.Controls.Bubble
{
    internal sealed partial class BubbleContent : UserControl
    {
        private bool _isOpen;

        public BubbleContent()
        {
            InitializeComponent();
            Popup.Width = LayoutRoot.Width = Window.Current.Bounds.Width;
            Popup.Height = LayoutRoot.Height = Window.Current.Bounds.Height;
            Window.Current.SizeChanged += Current_SizeChanged;
        }

        private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            Popup.Width = LayoutRoot.Width = e.Size.Width;
            Popup.Height = LayoutRoot.Height = e.Size.Height;
        }

        private void Show()
        {
            // The page address needs AppManager's token, so if setup did not succeed the overlay
            // closes at once, and the close event is still raised.
            if (!AppManager.SetupCompletedSuccessfully)
            {
                Close();
                return;
            }

            Popup.IsOpen = true;
            // Detached first, so that opening an open overlay does not attach the handler twice.
            Window.Current.SizeChanged -= Current_SizeChanged;
            Window.Current.SizeChanged += Current_SizeChanged;

            if (VisualTreeHelper.GetRoot() is Panel root && !root.Children.Contains(this))
            {
                root.Children.Add(this);
            }

            var url = $"https://api.games-service.example/csd/index?token={AppManager.AppInfo.Token.Id}";
            BubbleWebView.Navigate(new Uri(url));

            BubbleManager2.FireBubbleOpenCloseEvent(true);
        }

        private void Close()
        {
            _isOpen = false;
            Popup.IsOpen = false;
            // Loading about:blank unloads the support page so it does not keep running behind the
            // hidden popup.
            BubbleWebView.Navigate(new Uri("about:blank"));
            Window.Current.SizeChanged -= Current_SizeChanged;
            BubbleManager2.FireBubbleOpenCloseEvent(false);
        }

        private void OnNavigationStarting(WebView sender, WebViewNavigationStartingEventArgs args)
        {
            // WebView only exposes objects added during NavigationStarting to the page being
            // loaded, so a new exchanger is registered on each navigation.
            var exchanger = new BubbleExchanger(BubbleWebView);
            exchanger.CloseAction += ExchangerOnCloseAction;
            BubbleWebView.AddWebAllowedObject("external", exchanger);
        }

        private void ExchangerOnCloseAction(object sender, CloseWindowEventArgs e)
        {
            if (!(sender is BubbleExchanger exchanger)) return;
            // Unsubscribing before Close stops this exchanger from triggering Close a second time.
            exchanger.CloseAction -= ExchangerOnCloseAction;
            Close();
        }

        private void OnNavigationCompleted(WebView sender, WebViewNavigationCompletedEventArgs args)
        {
            if (!args.IsSuccess)
            {
                Close();
            }
        }

        public bool IsOpen
        {
            get => _isOpen;
            set
            {
                _isOpen = value;
                if (value)
                {
                    Show();
                }
                else
                {
                    Close();
                }
            }
        }
    }
}
