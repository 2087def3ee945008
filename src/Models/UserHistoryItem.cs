/*
 * Handlers for a sign-in history entry shown inside a ComboBox: pointer enter and exit show or
 * hide a button in the item's template, and the remove handler asks for confirmation in a
 * MessageDialog before taking this entry out of the ComboBox's bound collection.
 */
using System;
using System.Collections.ObjectModel;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using SeldaLor.Utilities;

namespace SeldaLor.Models
{
	public sealed class UserHistoryItem
    {
        public string Account { get; set; }

        public string Password { get; set; }

        internal async void OnRemove(object sender, RoutedEventArgs e)
        {
            // Works only when the sender sits inside a ComboBoxItem; otherwise no dialog is shown.
            if (VisualTreeHelper.GetParent<ComboBoxItem>(sender) is ComboBoxItem item)
            {
                var combo = ItemsControl.ItemsControlFromItemContainer(item) as ComboBox;
                var title = ResourceLoaderHelper.GetString("RemoveHistoryUserTipsTitle");
                var content = ResourceLoaderHelper.GetString("RemoveHistoryUserTipsContent");
                var confirmText = ResourceLoaderHelper.GetString("RemoveHistoryUserTipsConfirm");
                var cancelText = ResourceLoaderHelper.GetString("RemoveHistoryUserTipsCancel");

                // Confirming removes this entry only if the ItemsSource is an
                // ObservableCollection<UserHistoryItem>; the first remaining entry is then
                // selected, and an emptied list keeps its current selection.
                var confirmCommand = new UICommand(confirmText, (cmd) => {
                    if (combo?.ItemsSource is ObservableCollection<UserHistoryItem> historyItems)
                    {
                        historyItems.Remove(this);
                        if (historyItems.Count > 0)
                        {
                            combo.SelectedIndex = 0;
                        }
                    }
                });

                // Cancelling just closes the drop-down and leaves the list unchanged.
                var cancelCommand = new UICommand(cancelText, (cmd) => {
                    if (combo != null)
                    {
                        combo.IsDropDownOpen = false;
                    }
                });

                var md = new MessageDialog(content, title);
                md.Commands.Add(confirmCommand);
                md.Commands.Add(cancelCommand);
                // The handler is async void, so the caller does not wait for the dialog to close.
                await md.ShowAsync();
            }
        }

        internal void OnPointerEntered(object sender, PointerRoutedEventArgs e)
        {
            // Index 1 is the sender's second visual child; unless that child is a Button, nothing
            // changes.
            if (Windows.UI.Xaml.Media.VisualTreeHelper.GetChild(sender as DependencyObject, 1) is Button button)
            {
                button.Visibility = Visibility.Visible;
            }
        }

        internal void OnPointerExited(object sender, PointerRoutedEventArgs e)
        {
            if (Windows.UI.Xaml.Media.VisualTreeHelper.GetChild(sender as DependencyObject, 1) is Button button)
            {
                button.Visibility = Visibility.Collapsed;
            }
        }
    }
}
