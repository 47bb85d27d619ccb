/*
 * Code-behind for the main search page, driving the MainViewModel in its DataContext. The
 * constructor picks theme-specific button images and text colors. Keypad buttons and the Enter key
 * forward input to the view model's number and phrase searches. Tapping a result, or the more-info
 * button after a keypad match, navigates to ENumberView with the record's id in the query string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using ENumbers.WP7.Model;
using ENumbers.WP7.ViewModel;

namespace ENumbers.WP7
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();
            // The theme is read once here. The light theme only gets its black text and border at
            // this point, while the dark colors are also reapplied on focus.
            if (IsDarkTheme)
            {
                MoreInfoButton.Background = new ImageBrush() { ImageSource = new BitmapImage(new Uri("Images/dark_next.png", UriKind.Relative)) };
                SearchButton.Background = new ImageBrush() { ImageSource = new BitmapImage(new Uri("Images/dark_search.png", UriKind.Relative)) };
                SetDarkTheme();
            }
            else
            {
                MoreInfoButton.Background = new ImageBrush() { ImageSource = new BitmapImage(new Uri("Images/light_next.png", UriKind.Relative)) };
                SearchButton.Background = new ImageBrush() { ImageSource = new BitmapImage(new Uri("Images/light_search.png", UriKind.Relative)) };
                SearchTextBox.BorderBrush = new SolidColorBrush(Colors.Black);
                SearchTextBox.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        private static bool IsDarkTheme
        {
            // PhoneDarkThemeVisibility is a system theme resource that is Visible only under the
            // dark theme.
            get { return (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"] == Visibility.Visible; }
        }

        private void SearchTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            // Under the light theme, focusing the box changes nothing.
            if(IsDarkTheme)
            {
                SetDarkTheme();
            }
        }

        private void SetDarkTheme()
        {
            SearchTextBox.BorderBrush = new SolidColorBrush(Colors.White);
            SearchTextBox.Foreground = new SolidColorBrush(Colors.White);
            SearchTextBox.Background = new SolidColorBrush(Colors.Transparent);
        }

        private void SearchButtonClick(object sender, RoutedEventArgs e)
        {
            // Clears any selection and, when the list has items, scrolls back to the first one.
            SearchedNumbersListBox.SelectedItem = null;
            if (SearchedNumbersListBox.Items.Count > 0)
            {
                SearchedNumbersListBox.ScrollIntoView(SearchedNumbersListBox.Items[0]);
            }
        }

        private void NumberButtonClick(object sender, RoutedEventArgs e)
        {
            var model = this.DataContext as MainViewModel;
            if (model != null)
            {
                var button = sender as Button;
                if (button != null)
                {
                    // The button's Content string is the single character SearchNumber expects: a
                    // digit, '<' or 'C'. Content that is not a string becomes null, and
                    // SearchNumber ignores it.
                    var buttonText = button.Content as string;
                    model.SearchNumber(buttonText);
                }
            }
        }

        private void SearchTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                var model = this.DataContext as MainViewModel;
                if (model != null)
                {
                    // SearchForPhrase reads the view model property rather than the control, so
                    // the text box value is copied in first.
                    model.SearchPhrase = this.SearchTextBox.Text;
                    model.SearchForPhrase();
                }
            }
        }

        private void ENumbersListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Navigates only when exactly one ENumber was newly selected.
            if (e.AddedItems.Count == 1 && e.AddedItems[0] is ENumber)
            {
                var selectedItem = (ENumber) e.AddedItems[0];
                var listBox = sender as ListBox;
                if (listBox != null)
                {
                    // Clearing the selection lets the same item be tapped again after coming back.
                    // That clearing raises another SelectionChanged with no added items, which the
                    // check above skips.
                    listBox.SelectedItem = null;
                    listBox.SelectedIndex = -1;
                }
                // ENumberView parses this id to load the record.
                NavigationService.Navigate(new Uri("/ENumberView.xaml?id=" + selectedItem.Id, UriKind.Relative));
            }
        }

        private void MoreInfoButtonClick(object sender, RoutedEventArgs e)
        {
            var model = this.DataContext as MainViewModel;
            if (model != null)
            {
                // FoundNumber is set only by the keypad search. Without a match the button does
                // nothing.
                var number = model.FoundNumber;
                if (number != null)
                {
                    NavigationService.Navigate(new Uri("/ENumberView.xaml?id=" + number.Id, UriKind.Relative));        
                }
            }
        }
    }
}
