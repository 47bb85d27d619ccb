// Stand-in for the phone: does the platform's part for the app in a console. It creates App,
// raises Launching and opens the manifest's start page, then reads one command a line and prints
// the page after each. Usage: Phone [--light]
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using ENumbers.WP7;
using Microsoft.Phone.Shell;

Application.PhoneDarkThemeVisibility = args.Contains("--light") ? Visibility.Collapsed : Visibility.Visible;
var app = new App();
var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));
var startPage = (string)manifest.Descendants().Single(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage");
Run(() =>
{
    PhoneApplicationService.Current.OnLaunching();
    app.RootFrame.Navigate(new Uri("/" + startPage, UriKind.Relative));
});
Console.WriteLine("Commands: tap NAME-OR-CAPTION, type NAME TEXT, key NAME Enter, select LISTBOX INDEX, back, quit");
for (var line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
{
    var words = line.Trim().Split(' ', 2);
    var parts = (words.Length > 1 ? words[1] : "").Split(' ', 2);
    var name = words[0] == "tap" ? string.Join(" ", parts) : parts[0];
    var argument = parts.Length > 1 ? parts[1] : "";
    var element = Page().Shown().FirstOrDefault(e => e.Name == name || (e as Button)?.Content as string == name);
    Action command = (words[0], element) switch
    {
        ("tap", Button button) => button.OnClick,
        ("type", TextBox box) => () =>
        {
            box.Focus();
            box.Text = argument;
        },
        ("key", TextBox box) => () => box.OnKeyDown(new KeyEventArgs(Enum.Parse<Key>(argument))),
        ("select", ListBox list) => () => list.SelectedIndex = int.Parse(argument),
        ("back", _) when app.RootFrame.CanGoBack => app.RootFrame.GoBack,
        ("back", _) => () =>
        {
            PhoneApplicationService.Current.OnClosing();
            Console.WriteLine("The app is closed.");
            Environment.Exit(0);
        },
        _ => null
    };
    if (command == null)
    {
        Console.WriteLine("Not understood, or no such element on this page: " + line);
        continue;
    }
    Run(command);
}

FrameworkElement Page() => (FrameworkElement)app.RootFrame.Content;

// The app's own code runs here; what it leaves unhandled goes to Application.UnhandledException,
// and an exception that stays unhandled ends the app, as on the phone.
void Run(Action action)
{
    try
    {
        action();
    }
    catch (Exception exception) when (!app.OnUnhandledException(exception))
    {
        Console.WriteLine("The app closed on an unhandled exception: " + exception);
        Environment.Exit(1);
    }
    Console.WriteLine("== " + Page().GetType().Name);
    foreach (var element in Page().Shown())
    {
        var text = element switch
        {
            TextBlock block => block.Text + Colour(block.Foreground),
            TextBox box => $"[{box.Name}: {box.Text}]",
            Button button => $"[{button.Content ?? (button.Background as ImageBrush)?.ImageSource.UriSource}]",
            ListBox list => string.Concat(list.Items.Select((item, index) => $"\n  {index}: " + Row(list.ItemTemplate.LoadContent(), item))),
            _ => null
        };
        if (!string.IsNullOrEmpty(text))
        {
            Console.WriteLine(text);
        }
    }
}

// An item of a list, shown through the list's ItemTemplate on one line.
static string Row(FrameworkElement template, object item)
{
    template.DataContext = item;
    return string.Join(" ", template.Shown().OfType<TextBlock>().Select(b => b.Text + Colour(b.Foreground)));
}

static string Colour(Brush brush) => brush is SolidColorBrush solid
    ? " (" + typeof(Colors).GetProperties().First(p => p.GetValue(null).Equals(solid.Color)).Name + ")"
    : "";
