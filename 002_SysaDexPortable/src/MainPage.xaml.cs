using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using Xamarin.Forms;

namespace SysaDex.Portable
{
    /// <summary>
    /// The side menu: the groups of the user's menu, the profile and the classroom change.
    /// </summary>
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            // Creates the drawer declared in XAML; until then the drawer field is null.
            InitializeComponent();
            var menu = new ListView
            {
                IsGroupingEnabled = true,
                GroupDisplayBinding = new Binding(nameof(MenuList.Heading)),
                ItemTemplate = new DataTemplate(typeof(TextCell))
            };
            menu.ItemTemplate.SetBinding(TextCell.TextProperty, nameof(ItemMenuDisplay.DisplayName));
            menu.ItemTapped += (sender, e) => Open((ItemMenuDisplay)e.Item);
            drawer.DrawerContent = menu;
            drawer.IsOpen = true;
        }

        /// <summary>
        /// The menu is built again each time the page shows, as a classroom change reloads it and
        /// the active classroom's name heads it.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Title = SessionMobile.Current.NombreAulaActiva;
            var groups = MenuUtils.Convert(SessionMobile.Current.Menu);
            var perfil = new MenuList
            {
                new ItemMenuDisplay { Item = "MI_PERFIL_063", View = typeof(UpdateUserV) },
                new ItemMenuDisplay { Item = "AULAS_141", View = typeof(ClassroomChangeV) }
            };
            perfil.Heading = "OPCIONES_382";
            groups.Add(perfil);
            ((ListView)drawer.DrawerContent).ItemsSource = groups;
        }

        private void Open(ItemMenuDisplay item)
        {
            if (item.View == typeof(ClassroomChangeV))
                ClassroomChangerLoad.Go.Execute(null);
            else
                NavHelper.NavigateClearTo(MenuUtils.GetNewView(item));
        }
    }
}
