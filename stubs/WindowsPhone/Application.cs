// Stand-in for the Windows Phone platform: the application object, its resources and content files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Resources;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
            Resources["PhoneDarkThemeVisibility"] = PhoneDarkThemeVisibility;
        }

        /// <summary>
        /// The phone's theme, read when the app starts: Visible is the dark theme, Collapsed the light one.
        /// </summary>
        public static Visibility PhoneDarkThemeVisibility { get; set; } = Visibility.Visible;

        public static Application Current { get; private set; }

        public Dictionary<object, object> Resources { get; } = new Dictionary<object, object>();

        public List<object> ApplicationLifetimeObjects { get; } = new List<object>();

        public FrameworkElement RootVisual { get; set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// The host's part: hands an exception that the app left unhandled to UnhandledException.
        /// </summary>
        public bool OnUnhandledException(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception };
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }

        /// <summary>
        /// Reads a content file of the app, from the folder that the app was deployed to.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            var path = Path.Combine(AppContext.BaseDirectory, uriResource.OriginalString.Replace('\\', '/'));
            return new StreamResourceInfo { Stream = File.OpenRead(path) };
        }

        /// <summary>
        /// Loads "/Assembly;component/File.xaml", embedded in the component's assembly, into the component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var name = resourceLocator.OriginalString.Split("component/")[1];
            var root = XElement.Load(component.GetType().Assembly.GetManifestResourceStream(name));
            XamlLoader.Load(root, component, component, null);
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class RoutedEventArgs : EventArgs
    {
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public Stream Stream { get; set; }
    }
}
