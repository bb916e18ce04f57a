/*
 * Builds one list cell that shows an image beside two text lines: a name above a smaller date
 * line. Each value comes from a binding on the cell's binding context, so the bound item needs
 * NombreImagen, Nombre, FA and LineaVto properties.
 */
using Xamarin.Forms;

namespace SysaDex.Portable.Views {
	public partial class NewsV {
		private static ViewCell CreateNewsItemCell() {
			var grid = new Grid();
			// Two fixed 25-unit rows give 50 units of content height; column 0 is fixed at 45 for
			// the image, and column 1 takes the remaining width.
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			var image = new Image {
				HeightRequest = 25d,
				VerticalOptions = LayoutOptions.Center
			};
			image.SetBinding(Image.SourceProperty, "NombreImagen");
			Grid.SetRow(image, 0);
			// No column is set, so the image stays in column 0, spanning both rows.
			Grid.SetRowSpan(image, 2);
			grid.Children.Add(image);

			var nameStack = new StackLayout {
				Orientation = StackOrientation.Vertical
			};
			Grid.SetRow(nameStack, 0);
			Grid.SetColumn(nameStack, 1);

			var nameLabel = new Label {
				Margin = new Thickness(5, 0, 0, 0),
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRow(nameLabel, 0);
			nameLabel.SetBinding(Label.TextProperty, "Nombre");
			// FA must yield a FontAttributes value, so each item can style its name differently.
			nameLabel.SetBinding(Label.FontAttributesProperty, "FA");
			Grid.SetColumn(nameLabel, 1);
			nameStack.Children.Add(nameLabel);
			grid.Children.Add(nameStack);

			var dateStack = new StackLayout {
				Orientation = StackOrientation.Vertical,
				Margin = new Thickness(5, 0, 0, 0)
			};
			Grid.SetRow(dateStack, 1);
			Grid.SetColumn(dateStack, 1);

			var dateLabel = new Label {
				Margin = new Thickness(0, 0, 5, 0),
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
			};
			dateLabel.SetBinding(Label.TextProperty, "LineaVto");
			dateStack.Children.Add(dateLabel);
			grid.Children.Add(dateStack);

			// Each call builds a new grid, so no two cells share view instances.
			return new ViewCell { View = grid };
		}
	}
}
