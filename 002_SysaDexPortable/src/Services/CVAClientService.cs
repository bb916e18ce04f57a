/*
 * Turns a request object into an HTTP call on the campus Web API and turns the JSON answer back
 * into a typed response. The public methods only choose the verb, the address and the body. Fields
 * and Text flatten the request's non-null properties for the query string and the multipart form,
 * and Json serializes the whole request. Every call then goes through Send on one shared
 * HttpClient. Send turns a non-success status or an empty or unparsable body into ErrorType
 * Servidor, and HTTP, I/O and cancellation failures into ErrorType Conexion, so callers check
 * ErrorType instead of catching these.
 */
using Newtonsoft.Json;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SysaDex.Portable.Services
{
    /// <summary>
    /// HTTP client of the campus Web API: BaseAddressService + APIRelative + controller/action. GET
    /// sends the request's fields in the query string, POST and PUT the request as JSON, the two
    /// uploads a multipart form with the request's fields and the file. A failed call comes back
    /// as the response type with ErrorType Conexion or Servidor.
    /// </summary>
    public static class CVAClientService
    {
        /// <summary>
        /// A single client serves every call, since HttpClient is meant to be reused rather than
        /// created per request.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        public static Task<T> GetAPIResponse<T>(object request, CancellationToken token, string controller, string action) where T : APIResponsesBase, new()
        {
            // Only the value is escaped, and pairs follow the order reflection returns. For
            // example, IdCurso 5 and Nombre "a b" give "IdCurso=5&Nombre=a%20b". A request with no
            // set fields leaves a bare "?" at the end of the address.
            var query = string.Join("&", Fields(request).Select(f => f.Item1 + "=" + Uri.EscapeDataString(f.Item2)));
            return Send<T>(HttpMethod.Get, Url(controller, action) + "?" + query, null, token);
        }

        public static Task<T> PostAPIResponse<T>(object request, CancellationToken token, string controller, string action) where T : APIResponsesBase, new()
        {
            return Send<T>(HttpMethod.Post, Url(controller, action), Json(request), token);
        }

        public static Task<T> PutAPIResponse<T>(object request, CancellationToken token, string controller, string action) where T : APIResponsesBase, new()
        {
            return Send<T>(HttpMethod.Put, Url(controller, action), Json(request), token);
        }

        /// <summary>
        /// The uploads pass CancellationToken.None, so the caller cannot cancel them.
        /// </summary>
        public static Task<ImageUploadAPIResponse> UploadFoto(APIRequestImage request, string localPath)
        {
            return Send<ImageUploadAPIResponse>(HttpMethod.Post, Url(Constants.ImageController, "UploadFoto"), Multipart(request, localPath), CancellationToken.None);
        }

        public static Task<SendInternalMailAPIResponse> SendInternailMail(APISendInternalMail request, string localFilePath)
        {
            return Send<SendInternalMailAPIResponse>(HttpMethod.Post, Url(Constants.EMailController, "SendInternalMail"), Multipart(request, localFilePath), CancellationToken.None);
        }

        private static async Task<T> Send<T>(HttpMethod method, string url, HttpContent content, CancellationToken token) where T : APIResponsesBase, new()
        {
            try
            {
                // Disposing the message also disposes its content, so each HttpContent built here
                // is good for one call only.
                using (var message = new HttpRequestMessage(method, url) { Content = content })
                using (var answer = await Client.SendAsync(message, token))
                {
                    // The body is read before the status check so that a server error page can be
                    // returned as ErrorContent.
                    var text = await answer.Content.ReadAsStringAsync();
                    if (!answer.IsSuccessStatusCode)
                        throw new ApiException { StatusCode = (int)answer.StatusCode, Title = answer.ReasonPhrase, Content = text };
                    // A body that deserializes to null, such as an empty one, is raised as
                    // ApiException so it is caught below like a bad status.
                    return JsonConvert.DeserializeObject<T>(text) ?? throw new ApiException { StatusCode = (int)answer.StatusCode, Title = "Empty answer" };
                }
            }
            catch (ApiException ex)
            {
                return new T { ErrorType = ErrorType.Servidor, Error = ex.Title, ErrorContent = ex.Content };
            }
            catch (JsonException ex)
            {
                return new T { ErrorType = ErrorType.Servidor, Error = ex.GetType().Name, ErrorContent = ex.Message };
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is OperationCanceledException || ex is IOException)
            {
                // HttpClient reports a timeout or a cancelled token as an
                // OperationCanceledException, so both come back as a connection error instead of
                // being thrown.
                return new T { ErrorType = ErrorType.Conexion, Error = ex.GetType().Name, ErrorContent = ex.Message };
            }
        }

        private static string Url(string controller, string action)
        {
            // No separator is added between BaseAddressService, APIRelative and the controller, so
            // those constants must carry their own trailing "/".
            return Constants.BaseAddressService + Constants.APIRelative + controller + "/" + action;
        }

        private static HttpContent Json(object request)
        {
            return new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
        }

        private static HttpContent Multipart(object request, string localPath)
        {
            var form = new MultipartFormDataContent();
            foreach (var field in Fields(request))
                form.Add(new StringContent(field.Item2), field.Item1);
            // With no path the form carries only the fields. Otherwise the file goes whole into
            // memory as part "file" under its local name. Multipart runs before Send, so a failed
            // read is thrown to the caller and not turned into a response.
            if (!string.IsNullOrEmpty(localPath))
                form.Add(new ByteArrayContent(File.ReadAllBytes(localPath)), "file", Path.GetFileName(localPath));
            return form;
        }

        /// <summary>
        /// The request's properties that have a value, as text: numbers and dates invariant,
        /// enums as numbers, objects as JSON.
        /// </summary>
        private static (string, string)[] Fields(object request)
        {
            // Null properties are dropped, so the server sees them as absent rather than empty.
            return request.GetType().GetProperties()
                .Select(p => (p.Name, Value: p.GetValue(request)))
                .Where(f => f.Value != null)
                .Select(f => (f.Name, Text(f.Value)))
                .ToArray();
        }

        private static string Text(object value)
        {
            // Order matters because Enum and DateTime are both IFormattable and must be matched
            // before that case. An enum valued 2 is sent as "2", not as its name. A double 1.5
            // gives "1.5" whatever the device culture.
            switch (value)
            {
                case string text:
                    return text;
                case Enum item:
                    return Convert.ToInt64(item).ToString(CultureInfo.InvariantCulture);
                case bool flag:
                    // Lower case on purpose, where bool.ToString would give "True" or "False".
                    return flag ? "true" : "false";
                case DateTime date:
                    return date.ToString("o", CultureInfo.InvariantCulture);
                case IFormattable number:
                    return number.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return JsonConvert.SerializeObject(value);
            }
        }
    }
}
