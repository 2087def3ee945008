/*
 * Keeps a draggable button inside a popup sized to the whole window, and turns a tap (but not a
 * drag) into a request to BubbleManager2 to open the support overlay. Every window size change
 * resizes the popup and canvas. Manipulation deltas move the button within the canvas. Setting
 * IsOpen to true positions the button, attaches the size handler and opens the popup, and setting
 * it to false detaches the size handler and closes the popup.
 */
using SeldaLor.Controls.Bubble;
using SeldaLor.Controls;
using SeldaLor.Utilities;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;

namespace SeldaLor.Controls.Bubble
{
    internal sealed partial class Bubble : UserControl
    {
        /// <summary>
        /// Set once a manipulation moves the button, so that ShowBubbleContent ignores the next
        /// Click once instead of opening the overlay.
        /// </summary>
        private bool _drag;
        private const int BubbleBorder = 0;
        private bool _isOpen;

        public Bubble()
        {
            InitializeComponent();
            Popup.Width = LayoutRoot.Width = Window.Current.Bounds.Width;
            Popup.Height = LayoutRoot.Height = Window.Current.Bounds.Height;
            Window.Current.SizeChanged += Current_SizeChanged;
            BubbleButton.ManipulationMode = ManipulationModes.TranslateX | ManipulationModes.TranslateY;
        }

        private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            Popup.Width = LayoutRoot.Width = e.Size.Width;
            Popup.Height = LayoutRoot.Height = e.Size.Height;
        }

        private void OnBubbleManipulationDelta(object sender, ManipulationDeltaRoutedEventArgs e)
        {
            if (!(e.Container is Button bubble)) return;
            if (System.Math.Abs(e.Delta.Translation.X) > 1 || System.Math.Abs(e.Delta.Translation.Y) > 1)
            {
                _drag = true;
            }

            var x = Canvas.GetLeft(bubble) + e.Delta.Translation.X;
            var y = Canvas.GetTop(bubble) + e.Delta.Translation.Y;

            // Each axis is checked on its own, so a move past an edge is dropped only on that
            // axis. For example, on an 800-wide canvas with a 60-wide button, the limit is 740, so
            // x = 745 leaves Left unchanged while Top can still change.
            if (x >= 0 && x <= LayoutRoot.ActualWidth - bubble.ActualWidth - BubbleBorder)
            {
                Canvas.SetLeft(bubble, x);
            }

            if (y >= 0 && y <= LayoutRoot.ActualHeight - bubble.ActualHeight - BubbleBorder)
            {
                Canvas.SetTop(bubble, y);
            }
        }

        private void ShowBubbleContent()
        {
            if (_drag)
            {
                _drag = false;
                return;
            }

            BubbleManager2.ShowButtonContent();
        }

        /// <summary>
        /// Shows the bubble.
        /// </summary>
        private void Show()
        {
            // This puts the button at half the window height less 100, on every open. In a
            // 600-high window, Top is 200.
            var y = Window.Current.Bounds.Height / 2d - 100d;

            Canvas.SetTop(BubbleButton, y);
            // Detached first, so that opening an open bubble does not attach the handler twice.
            Window.Current.SizeChanged -= Current_SizeChanged;
            Window.Current.SizeChanged += Current_SizeChanged;

            Popup.IsOpen = true;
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
                    Window.Current.SizeChanged -= Current_SizeChanged;
                    Popup.IsOpen = false;
                }
            }
        }
    }
}
