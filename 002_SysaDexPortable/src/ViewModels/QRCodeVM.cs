/*
 * Builds the link behind the user's QR page. The logged-in user's trimmed surname, name and id are
 * joined into one string with a fixed suffix. That string is encrypted with the key from
 * Constants, turned into Base64, URL-encoded and appended to Constants.URLVerifyDegreeQuery.
 */
using System;
using Xamarin.Forms.Internals;
using SysaDex.Portable.Helpers;
using MyResourcesX;
using Xamarin.Forms;
using System.Web;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class QRCodeVM : ViewModelMenuBase
    {
        string _Link;
        public string Link
        {
            get => _Link;
            set
            {
                // Unlike SetProperty, this raises a change notice on every set, even when the
                // value is the same.
                _Link = value;
                OnPropertyChanged("Link");
            }
        }

        public QRCodeVM()
        {
            Title = MyResourcesX.Resources.APP_MIQR;
            var encrypter = new Encripter();
            var encryptionKey = new Encripter.Data(Constants.K_KEY_ENC);

            var query = new Encripter.Data(SessionMobile.Current.LoginInfo.Apellido.Trim() + "," + SessionMobile.Current.LoginInfo.Nombre.Trim() + "|" + SessionMobile.Current.LoginInfo.Id.ToString() + "|99999999");
            var queryEncrypt = encrypter.Encrypt(query, encryptionKey).ToBase64();

            // UrlEncode is needed because Base64 text can hold '+', '/' and '=', which would
            // change the meaning of a query string.
            Link = Constants.URLVerifyDegreeQuery + HttpUtility.UrlEncode(queryEncrypt);

        }
    }
}
