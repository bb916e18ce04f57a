// Stand-in for Xamarin.Essentials' Browser, FilePicker and Email: the browser and the file picker are the
// PhoneHost's (through the hooks below); the phone has no mail app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        /// <summary>
        /// Raised with the address to open; the PhoneHost shows it.
        /// </summary>
        public static event Action<string> Opened;

        public static Task OpenAsync(string uri)
        {
            // A malformed address throws, as on a phone.
            Opened?.Invoke(new Uri(uri).OriginalString);
            return Task.CompletedTask;
        }
    }

    public static class FilePicker
    {
        /// <summary>
        /// Set by the PhoneHost: answers with the file the user picks, or null when cancelled.
        /// </summary>
        public static Func<PickOptions, Task<FileResult>> Picker { get; set; }

        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            if (Picker == null)
                throw new FeatureNotSupportedException("This device has no file picker.");
            return Picker(options);
        }
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }

    public class FilePickerFileType
    {
        private FilePickerFileType()
        {
        }

        public static FilePickerFileType Images { get; } = new FilePickerFileType();
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FileName { get; }
        public string FullPath { get; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            throw new FeatureNotSupportedException("This device has no mail app.");
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message)
            : base(message)
        {
        }
    }
}
