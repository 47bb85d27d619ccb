/*
 * Sets up the MVVM Light SimpleIoc container once, in the static constructor, as the
 * CommonServiceLocator provider. In design mode it registers the sample IENumberService, otherwise
 * the database one. It also registers MainViewModel, whose constructor receives that service.
 * ENumberView's direct ServiceLocator.Current lookup depends on this setup having run first.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using ENumbers.WP7.Design;
using ENumbers.WP7.Helpers;
using ENumbers.WP7.Model;
using CommonServiceLocator;

namespace ENumbers.WP7.ViewModel
{
    public class ViewModelLocator
    {
        static ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            if(ViewModelBase.IsInDesignModeStatic)
            {
                SimpleIoc.Default.Register<IENumberService, DesignENumbersService>();
            }
            else
            {
                SimpleIoc.Default.Register<IENumberService, ENumberService>();
            }
            SimpleIoc.Default.Register<MainViewModel>();
        }

        public MainViewModel Main
        {
            get
            {
                // SimpleIoc caches the instance, so every binding to Main shares one view model.
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        /// <summary>
        /// Cleans up the shared MainViewModel, when one was made, and drops it, so that a later
        /// Main is a fresh one.
        /// </summary>
        public static void Cleanup()
        {
            // ContainsCreated avoids building a view model, and loading the database, just to
            // clean it up when closing.
            if (SimpleIoc.Default.ContainsCreated<MainViewModel>())
            {
                var main = SimpleIoc.Default.GetInstance<MainViewModel>();
                main.Cleanup();
                SimpleIoc.Default.Unregister(main);
            }
        }
    }
}
