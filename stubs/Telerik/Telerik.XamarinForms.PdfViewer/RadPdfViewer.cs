// Stand-in for Telerik UI for Xamarin's RadPdfViewer, RadPdfViewerToolbar and its toolbar items
// (Telerik.XamarinForms.PdfViewer): the viewer holds the address of the document it shows.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Telerik.XamarinForms.PdfViewer
{
    public class RadPdfViewer : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(Uri), typeof(RadPdfViewer), null);

        public Uri Source
        {
            get => (Uri)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }
    }

    [ContentProperty(nameof(Items))]
    public class RadPdfViewerToolbar : View
    {
        public static readonly BindableProperty PdfViewerProperty =
            BindableProperty.Create(nameof(PdfViewer), typeof(RadPdfViewer), typeof(RadPdfViewerToolbar), null);

        public RadPdfViewer PdfViewer
        {
            get => (RadPdfViewer)GetValue(PdfViewerProperty);
            set => SetValue(PdfViewerProperty, value);
        }

        public IList<Element> Items { get; } = new List<Element>();
    }

    /// <summary>
    /// These toolbar items have empty bodies; in Telerik each one acts on the toolbar's viewer:
    /// paging, fitting to width or switching layout.
    /// </summary>
    public class NavigateToPreviousPageToolbarItem : Element
    {
    }

    public class NavigateToNextPageToolbarItem : Element
    {
    }

    public class NavigateToPageToolbarItem : Element
    {
    }

    public class FitToWidthToolbarItem : Element
    {
    }

    public class ToggleLayoutModeToolbarItem : Element
    {
    }
}
