/*
 * Holds one recorded request together with its answer. The constructor gives each record a fresh
 * Id and sets every other property once; the private setters are used again only by Clone, on the
 * copy. IsAjax is worked out from the request headers each time it is read. Clone returns a record
 * with the same Id whose four header and data lists are separate lists holding the same pairs. Any
 * of the lists may be null, and a null list stays null in the copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace HttpRider
{
    /// <summary>
    /// One recorded request with its answer.
    /// </summary>
    [Serializable]
    public class HttpRecord : ICloneable
    {
        public HttpRecord(Uri uri, List<KeyValuePair<string, string>> queryData, string method, List<KeyValuePair<string, string>> requestHeaders, string requestContent, List<KeyValuePair<string, string>> postData, int responseStatus, List<KeyValuePair<string, string>> responseHeaders, string responseContent)
        {
            this.Id = Guid.NewGuid().ToString();
            this.Uri = uri;
            this.QueryData = queryData;
            this.Method = method;
            this.RequestHeaders = requestHeaders;
            this.RequestContent = requestContent;
            this.PostData = postData;
            this.ResponseStatus = responseStatus;
            this.ResponseHeaders = responseHeaders;
            this.ResponseContent = responseContent;
        }

        // made once when recorded, kept by Clone
        public string Id { get; private set; }

        public Uri Uri { get; private set; }

        public List<KeyValuePair<string, string>> QueryData { get; private set; }

        public string Method { get; private set; }

        public List<KeyValuePair<string, string>> RequestHeaders { get; private set; }

        public string RequestContent { get; private set; }

        public List<KeyValuePair<string, string>> PostData { get; private set; }

        public int ResponseStatus { get; private set; }

        public List<KeyValuePair<string, string>> ResponseHeaders { get; private set; }

        public string ResponseContent { get; private set; }

        /// <summary>
        /// An ASP.NET AJAX partial postback, answered in the '|'-separated partial-page format.
        /// </summary>
        public bool IsAjax
        {
            get
            {
                // The header name is matched in any case, and "Delta=true" is searched for
                // anywhere in the value, also in any case. For example, "X-MicrosoftAjax:
                // delta=TRUE" gives true. Null headers, no such header, or a null value all give
                // false.
                return this.RequestHeaders != null && this.RequestHeaders.Any(o => string.Equals(o.Key, "X-MicrosoftAjax", StringComparison.OrdinalIgnoreCase) && o.Value != null && o.Value.IndexOf("Delta=true", StringComparison.OrdinalIgnoreCase) >= 0);
            }
        }

        public Object Clone()
        {
            // new lists, so editing the copy leaves this record untouched
            var record = (HttpRecord)this.MemberwiseClone();
            // ToList copies the list itself. Its elements are KeyValuePair structs of strings, so
            // the copy has nothing left to edit in common with this record. Uri, strings and the
            // status are shared as MemberwiseClone left them.
            record.QueryData = this.QueryData != null ? this.QueryData.ToList() : null;
            record.RequestHeaders = this.RequestHeaders != null ? this.RequestHeaders.ToList() : null;
            record.PostData = this.PostData != null ? this.PostData.ToList() : null;
            record.ResponseHeaders = this.ResponseHeaders != null ? this.ResponseHeaders.ToList() : null;
            return record;
        }
    }
}
