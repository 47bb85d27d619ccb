/*
 * Drives the app through a phone-like start in each test and checks what its pages show. `Launch`
 * builds a new App, raises Launching and opens the main page. The tests then act on that page
 * through its controls and read back the visible text with `Shown` or the list contents with
 * `Numbers`. The tests share the isolated store, the `app` field and the static locator and
 * container, so parallel runs are turned off for the assembly.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ENumbers.WP7.Design;
using ENumbers.WP7.Helpers;
using ENumbers.WP7.Model;
using ENumbers.WP7.ViewModel;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.Phone.Shell;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ENumbers.WP7.Tests
{
    // Each job through App as the phone starts it: Launching, then the start page.
    public class AppTests
    {
        /// <summary>
        /// The app's isolated storage, where Launching keeps its working copy of ENumbers.sdf.
        /// </summary>
        private readonly IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
        /// <summary>
        /// Set by each Launch; Shown reads whatever page its frame currently holds.
        /// </summary>
        private App app;

        private MainPage Launch()
        {
            // A fresh shared view model over a fresh data context, as in a new run of the app.
            ViewModelLocator.Cleanup();
            SimpleIoc.Default.Unregister(SimpleIoc.Default.GetInstance<IENumberService>());
            app = new App();
            // Launching is raised before navigation, as on the phone, so the database copy exists
            // when the main page loads.
            PhoneApplicationService.Current.OnLaunching();
            app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            return (MainPage)app.RootFrame.Content;
        }

        private string[] Shown()
        {
            // Returns the texts of every visible TextBlock on the current page; several tests
            // compare whole arrays, so order and count matter.
            return ((FrameworkElement)app.RootFrame.Content).Shown().OfType<TextBlock>().Select(t => t.Text).ToArray();
        }

        private static void Tap(MainPage page, string keys)
        {
            foreach (var key in keys)
            {
                // Each character is one button caption, "<" included; Single fails the test if no
                // button or more than one button carries that caption.
                page.Shown().OfType<Button>().Single(b => (string)b.Content == key.ToString()).OnClick();
            }
        }

        private static string[] Numbers(ListBox list)
        {
            return list.Items.Cast<ENumber>().Select(n => n.Number).ToArray();
        }

        [Fact]
        public void LaunchingCopiesTheBundledDatabaseOnce()
        {
            // Without an existing copy, Launching has to copy the bundled file.
            store.DeleteFile("ENumbers.sdf");
            Launch();
            var bundled = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Database", "ENumbers.sdf"));
            using (var copy = store.OpenFile("ENumbers.sdf", FileMode.Open))
            {
                // Reading one byte past the bundled length makes a longer copy fail the
                // comparison.
                Assert.Equal(bundled, new BinaryReader(copy).ReadBytes(bundled.Length + 1));
                // Truncating to one byte marks the copy; a length of 1 after the next Launching
                // shows the existing file was left in place.
                copy.SetLength(1);
            }
            new App();
            PhoneApplicationService.Current.OnLaunching();
            using (var kept = store.OpenFile("ENumbers.sdf", FileMode.Open))
            {
                Assert.Equal(1, kept.Length);
            }
            store.DeleteFile("ENumbers.sdf");
        }

        [Fact]
        public void MainPageListsEveryEntrySortedByNumber()
        {
            var numbers = Numbers(Launch().ENumbersListBox);
            // Sorting follows the numeric part, then the letter suffix: E150a comes before E160a,
            // and E951 before E1000.
            Assert.Equal(39, numbers.Length);
            Assert.Equal(new[] { "E100", "E101", "E102" }, numbers.Take(3));
            Assert.Equal(new[] { "E150a", "E150d", "E160a", "E160b", "E162" }, numbers.Skip(15).Take(5));
            Assert.Equal(new[] { "E951", "E1000", "E1400", "E1422", "E1520" }, numbers.Skip(34));
        }

        [Fact]
        public void TextSearchListsMatchesOfCodeOrName()
        {
            var page = Launch();
            // The padding and the upper case check that the query is trimmed and matched
            // regardless of case; Enter starts the search just as the button does.
            page.SearchTextBox.Text = "  ACID ";
            page.SearchTextBox.OnKeyDown(new KeyEventArgs(Key.Enter));
            Assert.Equal("ACID", page.SearchTextBox.Text);
            Assert.Contains("Search results for 'ACID'. 8 items found.", Shown());
            Assert.Equal("E120", Numbers(page.SearchedNumbersListBox)[0]);

            page.SearchTextBox.Text = "e10";
            page.SearchButton.OnClick();
            // Code matches come back in number order, so E1000 is listed last.
            Assert.Equal(new[] { "E100", "E101", "E102", "E104", "E1000" }, Numbers(page.SearchedNumbersListBox));
            page.SearchTextBox.Text = "xyz";
            page.SearchButton.OnClick();
            Assert.Empty(page.SearchedNumbersListBox.Items);
            // A blank query leaves the earlier "nothing found" message for 'xyz' on screen.
            page.SearchTextBox.Text = " ";
            page.SearchButton.OnClick();
            Assert.Contains("Nothing found for 'xyz'", Shown());
        }

        [Fact]
        public void KeypadShowsTheEntryOfThreeDigitsAndOpensIt()
        {
            var page = Launch();
            // "<" on an empty entry does nothing; 16 is only two digits, so no entry shows and the
            // more-info panel stays hidden.
            Tap(page, "<16");
            Assert.Equal(Visibility.Collapsed, ((FrameworkElement)page.MoreInfoButton.Parent).Visibility);
            Tap(page, "0");
            Assert.Contains("Carotenes", Shown());
            Tap(page, "<");
            Assert.DoesNotContain("Carotenes", Shown());
            // C clears the entry, and the fifth digit is not kept: 10001 shows E1000, and one "<"
            // then leaves 100, which is Curcumin.
            Tap(page, "C10001");
            Assert.Contains("E1000", Shown());
            Assert.Contains("Cholic acid", Shown());
            Tap(page, "<");
            Assert.Contains("Curcumin", Shown());

            page.MoreInfoButton.OnClick();
            // The detail page shows only the code and the name of E100.
            Assert.Equal(new[] { "E100", "Curcumin" }, Shown());
        }

        [Fact]
        public void PickingAnEntryInEitherListOpensItsDetailPage()
        {
            var page = Launch();
            page.ENumbersListBox.SelectedIndex = 2;
            Assert.Equal(new[] { "E102", "Tartrazine", "Banned in", "Norway, Austria" }, Shown());
            var view = Assert.IsType<ENumberView>(app.RootFrame.Content);
            // The first TextBlock on the detail page is coloured red for this entry.
            Assert.Equal(Colors.Red, ((SolidColorBrush)view.Shown().OfType<TextBlock>().First().Foreground).Color);

            app.RootFrame.GoBack();
            page.SearchTextBox.Text = "curcumin";
            page.SearchButton.OnClick();
            page.SearchedNumbersListBox.SelectedIndex = 0;
            Assert.Equal(new[] { "E100", "Curcumin" }, Shown());
            // Opening an entry clears the list's selection.
            Assert.Null(page.SearchedNumbersListBox.SelectedItem);
        }

        [Fact]
        public void DetailPageGoesBackWithoutIdAndShowsNothingForAnUnknownOne()
        {
            var page = Launch();
            app.RootFrame.Navigate(new Uri("/ENumberView.xaml", UriKind.Relative));
            // Without an id, the detail page goes back, so the same main page instance is current
            // again.
            Assert.Same(page, app.RootFrame.Content);
            app.RootFrame.Navigate(new Uri("/ENumberView.xaml?id=999", UriKind.Relative));
            // An unknown id opens a detail page that shows no text at all.
            Assert.Empty(Shown());
        }

        [Fact]
        public void ThemeGivesTheSearchBoxAndImages()
        {
            Assert.Equal("Images/dark_search.png", ((ImageBrush)Launch().SearchButton.Background).ImageSource.UriSource.OriginalString);
            // Collapsing dark visibility gives the light theme for this Launch; it is restored at
            // once so later tests see the dark theme, and the page keeps the light resources it
            // was built with.
            Application.PhoneDarkThemeVisibility = Visibility.Collapsed;
            var page = Launch();
            Application.PhoneDarkThemeVisibility = Visibility.Visible;
            Assert.Equal(Colors.Black, ((SolidColorBrush)page.SearchTextBox.BorderBrush).Color);
            Assert.Equal("Images/light_next.png", ((ImageBrush)page.MoreInfoButton.Background).ImageSource.UriSource.OriginalString);
        }

        [Fact]
        public void ClosingCleansUpTheSharedViewModel()
        {
            Launch();
            var locator = (ViewModelLocator)app.Resources["Locator"];
            var main = locator.Main;
            // Closing cleans up the locator, so Main then gives a new view model.
            PhoneApplicationService.Current.OnClosing();
            Assert.NotSame(main, locator.Main);
        }

        [Fact]
        public void DesignDataGivesOneEntry()
        {
            Assert.Equal("E459", new MainViewModel(new DesignENumbersService()).AllNumbers.Single().Number);
        }

        [Fact]
        public void ConvertersFollowTheirRules()
        {
            var colors = new[] { 0, 1, 2, 3, 4 }.Select(m => ((SolidColorBrush)new ColorConverter().Convert(m, null, null, null)).Color);
            // The values trace as 0 to Orange, 1 to Green, 2 to Orange, 3 to Red and 4 to
            // DarkGray.
            Assert.Equal(new[] { Colors.Orange, Colors.Green, Colors.Orange, Colors.Red, Colors.DarkGray }, colors);
            Assert.Equal(Visibility.Collapsed, new NullVisibilityConverter().Convert(null, null, null, null));
            // A whitespace-only string counts as empty.
            Assert.Equal(Visibility.Collapsed, new StringEmptyVisibilityConverter().Convert(" ", null, null, null));
            Assert.Equal(Visibility.Visible, new StringEmptyVisibilityConverter().Convert("USA", null, null, null));
        }
    }
}
