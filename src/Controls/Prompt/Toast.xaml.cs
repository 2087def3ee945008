/*
 * Shows a message in a popup that fills the whole window, keeps it sized to the window while it is
 * open, and closes it after a set time. Show stores the text and time, places this control in a
 * new Popup and subscribes to the window's SizeChanged event. It then waits and closes the popup.
 * The handler is removed at the end, so resizing only follows the window during that wait.
 */
using System;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;

namespace SeldaLor.Controls.Prompt
{
    sealed partial class Toast
    {
        public Toast()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 显示吐司
        /// </summary>
        /// <param name="content">吐司内容</param>
        /// <param name="duration">显示时间</param>
        public async void Show(string content, TimeSpan duration)
        {
            // Set before the popup opens, because the OneTime x:Bind on the text reads it when the
            // control loads.
            this.MessageContent = content;
            this.Duration = duration;
            this.Transitions = new TransitionCollection()
            {
                new EntranceThemeTransition()
            };
            this.Width = Windows.UI.Xaml.Window.Current.Bounds.Width;
            this.Height = Windows.UI.Xaml.Window.Current.Bounds.Height;
            global::Windows.UI.Xaml.Window.Current.SizeChanged += CurrentOnSizeChanged;
            Popup popup = new Popup()
            {
                IsOpen = true,
                Child = this,
            };
            // Because Show is async void, control returns to the caller here and the caller cannot
            // await the close.
            await Task.Delay(this.Duration);
            // Clearing Child before closing releases this control from the popup.
            popup.Child = null;
            popup.IsOpen = false;
            // Unsubscribing stops the window event from holding this control after it closes.
            global::Windows.UI.Xaml.Window.Current.SizeChanged -= CurrentOnSizeChanged;
        }

        private void CurrentOnSizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            this.Width = e.Size.Width;
            this.Height = e.Size.Height;
        }

        public string MessageContent { get; set; }

        public TimeSpan Duration { get; set; }
    }
}
