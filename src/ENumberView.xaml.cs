/*
 * Loads a single ENumber for display. On navigation it reads the id query value, fetches the
 * record from the IENumberService registered in ViewModelLocator, and makes it the page's
 * DataContext.
 */
using System;
using System.Windows.Navigation;
using ENumbers.WP7.Model;
using Microsoft.Phone.Controls;
using CommonServiceLocator;

namespace ENumbers.WP7
{
    public partial class ENumberView : PhoneApplicationPage
    {
        public ENumberView()
        {
            InitializeComponent();

        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // With no id the page goes back when it can. An id that fails to parse leaves
            // DataContext unchanged.
            if (NavigationContext.QueryString.ContainsKey("id")){
                var idString = NavigationContext.QueryString["id"];
                int id;
                if (Int32.TryParse(idString, out id))
                {
                    var service = ServiceLocator.Current.GetInstance<IENumberService>();
                    // ENumberService returns null for an unknown id, which then becomes the
                    // DataContext.
                    var eNumber = service.GetById(id);
                    this.DataContext = eNumber;
                }
            }else if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
            base.OnNavigatedTo(e);
        }
    }
}
