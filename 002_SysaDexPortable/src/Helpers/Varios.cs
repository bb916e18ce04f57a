using System;
using System.Globalization;
using System.Linq;

namespace SysaDex.Portable.Helpers
{
    /// <summary>
    /// Small helpers for culture, dates, names and files.
    /// </summary>
    public static class Varios
    {
        /// <summary>
        /// Culture names in the order of Constants.Idiomas ids.
        /// </summary>
        private static readonly string[] Culturas = { "es", "en", "pt" };

        /// <summary>
        /// Sets the language of the texts and of every later request (IdIdioma).
        /// </summary>
        public static void SetCulture(string culture)
        {
            var info = new CultureInfo(culture);
            MyResourcesX.Resources.Culture = info;
            CultureInfo.CurrentUICulture = info;
        }

        /// <summary>
        /// The Constants.Idiomas id of a culture name; Spanish for any other language.
        /// </summary>
        public static int CultureToNumber(string culture)
        {
            int index = Array.FindIndex(Culturas, c => (culture ?? "").StartsWith(c));
            return index < 0 ? 0 : index;
        }

        public static string NumberToCulture(string number)
        {
            return Culturas[int.Parse(number)];
        }

        /// <summary>
        /// The first letters of the first two words, e.g. "Análisis matemático" gives "AM".
        /// </summary>
        public static string GetInitials(string name)
        {
            var words = (name ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Concat(words.Take(2).Select(w => char.ToUpper(w[0])));
        }

        public static string GetFechaAbreviada(DateTime date)
        {
            return date.ToString("dd MMM yyyy", MyResourcesX.Resources.Culture ?? CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The image file that shows the kind of a file, chosen by its extension.
        /// </summary>
        public static string GetIconFileType(string path)
        {
            switch (System.IO.Path.GetExtension(path ?? "").ToLowerInvariant())
            {
                case ".pdf":
                    return "archivo_pdf.png";
                case ".doc":
                case ".docx":
                    return "archivo_word.png";
                case ".xls":
                case ".xlsx":
                    return "archivo_excel.png";
                case ".jpg":
                case ".jpeg":
                case ".png":
                case ".gif":
                    return "archivo_imagen.png";
                case ".mp4":
                case ".avi":
                    return "archivo_video.png";
                case ".mp3":
                case ".wav":
                    return "archivo_audio.png";
                case ".zip":
                case ".rar":
                    return "archivo_zip.png";
                case ".txt":
                    return "archivo_texto.png";
                default:
                    return "archivo_generico.png";
            }
        }

        /// <summary>
        /// Pads with zeros on the left to the given width, e.g. (5, 2) gives "05".
        /// </summary>
        public static string CerosIzq(int value, int width)
        {
            return value.ToString().PadLeft(width, '0');
        }
    }
}
