namespace SysaDex.Portable.Views {

    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class UpdateUserLangV : global::SysaDex.Portable.Helpers.ViewMenuBase {

        public UpdateUserLangV() {
            this.InitializeComponent();
        }
    }
}
