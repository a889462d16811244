using System;

namespace ObsaDex.CloudServices.Api.SystemExtensions
{
    public static class UriExtensions
    {
        /// <summary>
        /// Appends name=value, the value escaped, after "?" or, when the URL has a query already, "&amp;".
        /// </summary>
        public static Uri AddQueryString(this Uri uri, string name, string value)
        {
            var separator = string.IsNullOrEmpty(uri.Query) ? "?" : "&";
            return new Uri(uri.AbsoluteUri + separator + Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value ?? ""));
        }
    }
}
