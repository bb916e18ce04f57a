/*
 * Sets up a page of four lists whose row layouts are built in code rather than in markup. The
 * constructor loads the markup, then gives each list a DataTemplate. A template runs its builder
 * once for each row it creates, so every row gets its own Grid, and the bindings inside resolve
 * against that row's item. The exam and classroom builders are static methods passed in as
 * factories. The ListaCargos rows instead come from a method that wraps its builder in a ready
 * DataTemplate.
 */
using SysaDex.Portable.Models;
using SysaDex.Portable.ViewModels;
using SysaDex.Portable.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyResourcesX;
using Xamarin.Essentials;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsV : ViewMenuBase
    {
        public NewsV()
        {
            // This must run first, because the named lists are created by the loaded markup;
            // setting their templates before this call would reach null fields.
            InitializeComponent();
            // Each list gets its rows from the builders of this page.
            ListaCargos.ItemTemplate = CreateNewsItemTemplate();
            // Passing the method group gives the template a factory, so CreateExamCell runs anew
            // for each row instead of one cell being shared.
            ListaExamenes.ItemTemplate = new DataTemplate(CreateExamCell);
            ListaTareas.ItemTemplate = new DataTemplate(CreateNewsItemCell);
            ListaHoras.ItemTemplate = new DataTemplate(CreateClassroomCell);
        }

        /// <summary>
        /// Builds one exam row 50 units tall, with two 25-unit rows beside a 45-unit image column
        /// and a star column that takes the remaining width. The title binds Examen, and the second
        /// row shows LineaVto in the small named font.
        /// </summary>
        private static ViewCell CreateExamCell()
        {
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var image = new Image
            {
                HeightRequest = 25,
                VerticalOptions = LayoutOptions.Center
            };
            image.SetBinding(Image.SourceProperty, new Binding("NombreImagen"));
            Grid.SetRow(image, 0);
            // Spanning both rows centres the 25-high image across the 50-unit cell; it lands in
            // column 0 because no column is set.
            Grid.SetRowSpan(image, 2);
            grid.Children.Add(image);

            var titleStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(titleStack, 0);
            Grid.SetColumn(titleStack, 1);

            var titleLabel = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(titleLabel, 0);
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, new Binding("Examen"));
            // Binding FA lets each item set its own bold or italic weight, so rows built from the
            // same template can look different.
            titleLabel.SetBinding(Label.FontAttributesProperty, new Binding("FA"));
            titleStack.Children.Add(titleLabel);
            grid.Children.Add(titleStack);

            var dueStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(5, 0, 0, 0)
            };
            Grid.SetRow(dueStack, 1);
            Grid.SetColumn(dueStack, 1);

            var dueLabel = new Label
            {
                Margin = new Thickness(0, 0, 5, 0),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            // LineaVto is shown as the item supplies it; no converter is applied here, unlike the
            // amount in the template below.
            dueLabel.SetBinding(Label.TextProperty, new Binding("LineaVto"));
            dueStack.Children.Add(dueLabel);
            grid.Children.Add(dueStack);

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// Builds a classroom row with a single star column: Aula sits in a 25-unit first row and
        /// is weighted by FA, above Descripcion in the micro named font in a 30-unit second row.
        /// Both stacks are start-aligned, so the text keeps to the left edge whatever its length.
        /// </summary>
        private static ViewCell CreateClassroomCell()
        {
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var nameStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(nameStack, 0);

            var nameLabel = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, new Binding("Aula"));
            nameLabel.SetBinding(Label.FontAttributesProperty, new Binding("FA"));
            nameStack.Children.Add(nameLabel);
            grid.Children.Add(nameStack);

            var descriptionStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(5, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(descriptionStack, 1);

            var descriptionLabel = new Label
            {
                Margin = new Thickness(0, 0, 5, 0),
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            };
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("Descripcion"));
            descriptionStack.Children.Add(descriptionLabel);
            grid.Children.Add(descriptionStack);

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// Returns a finished DataTemplate rather than a factory method, and the lambda inside
        /// still runs once per row. The layout adds a fixed 75-unit third column for the amount, so
        /// the name column is 75 units narrower than in the exam row at the same screen width.
        /// </summary>
        private DataTemplate CreateNewsItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75) });

                var image = new Image
                {
                    HeightRequest = 25,
                    VerticalOptions = LayoutOptions.Center
                };
                image.SetBinding(Image.SourceProperty, "NombreImagen");
                Grid.SetRow(image, 0);
                Grid.SetRowSpan(image, 2);
                grid.Children.Add(image);

                var nameLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                Grid.SetRow(nameLayout, 0);
                Grid.SetColumn(nameLayout, 1);

                // Tail truncation keeps a long name on one line and cuts it with an ellipsis, so
                // it cannot wrap and overflow the 25-unit row.
                var nameLabel = new Label
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(nameLabel, 0);
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, "Nombre");
                nameLabel.SetBinding(Label.FontAttributesProperty, "FA");
                nameLayout.Children.Add(nameLabel);
                grid.Children.Add(nameLayout);

                var amountLabel = new Label
                {
                    Margin = new Thickness(5, 0, 5, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                Grid.SetRow(amountLabel, 0);
                Grid.SetColumn(amountLabel, 2);
                // Spanning both rows in column 2 centres the amount vertically across the whole
                // 50-unit cell. EndAndExpand pushes it to the right edge of its 75-unit column.
                Grid.SetRowSpan(amountLabel, 2);
                // Importe passes through NumberToStringP2DecConverter before display. FA is bound
                // as well, so the amount carries the same weight as the name.
                amountLabel.SetBinding(Label.TextProperty, new Binding("Importe", converter: new NumberToStringP2DecConverter()));
                amountLabel.SetBinding(Label.FontAttributesProperty, "FA");
                grid.Children.Add(amountLabel);

                var dueLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(5, 0, 0, 0)
                };
                Grid.SetRow(dueLayout, 1);
                Grid.SetColumn(dueLayout, 1);
                // Spanning columns 1 and 2 lets the due line use the width under the amount column
                // as well, which gives longer LineaVto text room in the second row.
                Grid.SetColumnSpan(dueLayout, 2);

                var dueLabel = new Label
                {
                    Margin = new Thickness(0, 0, 5, 0),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                dueLabel.SetBinding(Label.TextProperty, "LineaVto");
                dueLayout.Children.Add(dueLabel);
                grid.Children.Add(dueLayout);

                // Each run of the lambda returns a fresh ViewCell around a new grid, so no two
                // rows share views.
                return new ViewCell { View = grid };
            });
        }
    }
}
