/*
 * Exception that carries a status code, a title and content text alongside its message.
 */
using System;

namespace SysaDex.Portable.Services
{
    public class ApiException : Exception
    {
        public int StatusCode { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
    }
}
