/*
 * Builds a course detail page entirely in code and binds each control to the page's binding
 * context. While IsBusy is true, the title, field rows and back button hide and the busy indicator
 * shows. IsError opens a modal popup.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.ViewModels;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{    
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyCurseDetailV : ViewMenuBase
    {
        private RadPopup popup;
        private Button btnSalir;
        private RadBusyIndicator BusyIndicator;

        public MyCurseDetailV()
        {
            // Builds the page in code; named elements stay null until this runs.
            InitializeComponent();
        }        

        private void InitializeComponent()
        {
            popup = new RadPopup
            {
                IsModal = true,
                Placement = PlacementMode.Center,
                OutsideBackgroundColor = Color.LightGray,
                AnimationType = PopupAnimationType.Zoom
            };
            popup.SetBinding(RadPopup.IsOpenProperty, new Binding("IsError"));
            popup.ContentTemplate = (DataTemplate)GetStaticResource("PopupErrorTemplate");
            SetValue(RadPopup.PopupProperty, popup);

            var mainLayout = new StackLayout { Padding = new Thickness(10) };

            var titleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Subtitle, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding("CursoDetallado.Nombre"));
            titleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: new InverseBoolConverter()));
            mainLayout.Children.Add(titleLabel);

            mainLayout.Children.Add(CreateFieldRow(MyResourcesX.Resources.MIS_CURSOS_MAX_ALUMNOS, "CursoDetallado.MaxAlumnos"));
            mainLayout.Children.Add(CreateFieldRow(MyResourcesX.Resources.MIS_CURSOS_MIN_POR_AULA, "CursoDetallado.MinPorAula"));
            mainLayout.Children.Add(CreateFieldRow(MyResourcesX.Resources.MIS_CURSOS_MAX_POR_AULA, "CursoDetallado.MaxPorAula"));
            mainLayout.Children.Add(CreateFieldRow(MyResourcesX.Resources.MIS_CURSOS_FECHA_INSCR_DESDE, "CursoDetallado.FechaInscrDesde", "{0:d}"));
            mainLayout.Children.Add(CreateFieldRow(MyResourcesX.Resources.MIS_CURSOS_FECHA_INSCR_HASTA, "CursoDetallado.FechaInscrHasta", "{0:d}"));
            mainLayout.Children.Add(CreateFieldRow(MyResourcesX.Resources.MIS_CURSOS_IDIOMA, "CursoDetallado.Idioma"));
            mainLayout.Children.Add(CreateFieldRow(MyResourcesX.Resources.MIS_CURSOS_NOTA_MIN_APROBACION, "CursoDetallado.NotaMinAprobacion"));
            mainLayout.Children.Add(CreateFieldRow(MyResourcesX.Resources.MIS_CURSOS_CURSO_RELACIONADO, "CursoDetallado.CursoRelacionadoNombre"));
            mainLayout.Children.Add(CreateFieldRow(MyResourcesX.Resources.MIS_CURSOS_PERTENECE_A_CARRERA, "CursoDetallado.NombreCarrera"));
            mainLayout.Children.Add(CreateFieldRow(MyResourcesX.Resources.MIS_CURSOS_ORDEN_DE_CURSO, "CursoDetallado.OrdenDeCurso"));
            mainLayout.Children.Add(CreateFieldRow("Hs. Presenciales exigidas", "CursoDetallado.CantidadHorasPresencialesExigidas"));
            mainLayout.Children.Add(CreateFieldRow("Hs. Presenciales sugeridas", "CursoDetallado.CantidadHorasPresencialesSugeridas"));

            var descriptionLayout = CreateRowLayout();
            descriptionLayout.Children.Add(CreateFieldLabel(MyResourcesX.Resources.MIS_CURSOS_DESCRIPCION));
            var descriptionView = new WebView
            {
                HeightRequest = 400d,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            descriptionView.SetBinding(WebView.SourceProperty, new Binding("CursoDetallado.HtmlSource"));
            descriptionLayout.Children.Add(descriptionView);
            mainLayout.Children.Add(descriptionLayout);

            btnSalir = new Button
            {
                StyleId = "btnSalir",
                Text = MyResourcesX.Resources.VOLVER_161
            };
            btnSalir.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: new InverseBoolConverter()));
            btnSalir.SetBinding(Button.CommandProperty, new Binding("VolverALista"));
            btnSalir.Style = (Style)GetStaticResource("buttonStylePrimary");
            mainLayout.Children.Add(btnSalir);

            BusyIndicator = new RadBusyIndicator { StyleId = "BusyIndicator" };
            BusyIndicator.Style = (Style)GetStaticResource("OWBusyIndicatorStyle");
            BusyIndicator.SetBinding(RadBusyIndicator.IsBusyProperty, new Binding("IsBusy"));
            BusyIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            BusyIndicator.BusyContent = new Image { Style = (Style)GetStaticResource("OWBusyImage") };
            mainLayout.Children.Add(BusyIndicator);

            Content = new ScrollView { Content = mainLayout };
        }

        private StackLayout CreateRowLayout()
        {
            var row = new StackLayout { Orientation = StackOrientation.Vertical };
            // Every field row gets this binding, so all rows disappear together while busy.
            row.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: new InverseBoolConverter()));
            return row;
        }

        private Label CreateFieldLabel(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label))
            };
        }

        /// <summary>
        /// Entries turn read-only when CursoDetallado.Editable is false. A null stringFormat leaves
        /// the text unformatted, while "{0:d}" shows a short date in the current culture.
        /// </summary>
        private StackLayout CreateFieldRow(string title, string path, string stringFormat = null)
        {
            var row = CreateRowLayout();
            row.Children.Add(CreateFieldLabel(title));

            var entry = new Entry();
            entry.SetBinding(Entry.TextProperty, new Binding(path, stringFormat: stringFormat));
            entry.SetBinding(InputView.IsReadOnlyProperty, new Binding("CursoDetallado.Editable", converter: new InverseBoolConverter()));
            row.Children.Add(entry);

            return row;
        }

        /// <summary>
        /// Page resources are checked before application resources. A missing key returns null, so
        /// the callers' casts give a null style or template instead of throwing.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
