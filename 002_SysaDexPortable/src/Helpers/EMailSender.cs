/*
 * Opens the platform email composer with a subject, body and recipients and reports the outcome as
 * a string: empty when the composer opened, otherwise a localized message from ErrorHandler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using SysaDex.Portable.Models;
namespace SysaDex.Portable.Helpers
{
    public static class EMailSender
    {
        public static async System.Threading.Tasks.Task<string> SendEmail(string subject, string body, List<string> recipients)
        {
            try
            {
                await Xamarin.Essentials.Email.ComposeAsync(new EmailMessage { Subject = subject, Body = body, To = recipients });
                // The empty string is the success signal, so callers must test for it rather than
                // for null; it means the composer was shown, not that the mail was sent.
                return "";
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                // Email is not supported on this device
                return ErrorHandler.Create(ErrorType.NoSoportadoPorElDispositivo, "No se puede enviar correo", fbsEx.Message, fbsEx.InnerException?.ToString());
            }
            catch (Exception ex)
            {
                // Some other exception occurred.
                return ErrorHandler.Create(ErrorType.Proceso, "No se puede enviar correo", ex.Message, ex.InnerException?.ToString());
            }
        }
    }
}
