/*
 * Builds HttpWebRequest objects for GET and POST from a list of header pairs, and converts form
 * data between text and ordered key/value lists. Both builders handle headers the same way: some
 * go to typed request properties, some are dropped, and the rest are added to the header
 * collection. When a body is given, BuildPost writes it at once. Response parsing reads input
 * fields either from a full HTML page or from a pipe-delimited partial response whose panels are
 * parsed as HTML. The Stream overloads only read or write the text and hand it to the string
 * overloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using HtmlAgilityPack;
using System.IO;
using System.Web;
using System.Net;

namespace HttpRider
{
    public sealed class RequestHelper
    {
        /// <summary>
        /// Returns an unsent GET request that decompresses gzip and deflate responses; cookies the
        /// response sets are stored in the caller's container.
        /// </summary>
        public static HttpWebRequest BuildGet(Uri uri, int timeout, List<KeyValuePair<string, string>> headers, CookieContainer cookies)
        {
            var result = (HttpWebRequest)WebRequest.Create(uri.AbsoluteUri);
            result.Timeout = timeout;
            result.CookieContainer = cookies;

            result.Method = "GET";
            result.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            if (headers == null)
            {
                throw new ArgumentNullException("headers");
            }

            foreach (var header in headers)
            {
                // Header names are matched ignoring case, so "USER-AGENT" and "User-Agent" take
                // the same branch.
                switch (header.Key.ToLower())
                {
                    // These headers go through typed properties because the header collection does
                    // not accept them through Add.
                    case "host":
                        result.Host = header.Value;
                        break;
                    case "user-agent":
                        result.UserAgent = header.Value;
                        break;
                    case "accept":
                        result.Accept = header.Value;
                        break;
                    case "referer":
                        result.Referer = header.Value;
                        break;
                    case "content-type":
                        result.ContentType = header.Value;
                        break;
                    case "if-modified-since":
                        // Only the text before the first ';' is parsed, so "X; length=10" is read
                        // as "X". Split always yields at least one element, so parts[0] exists. A
                        // value that is not a date leaves IfModifiedSince unset.
                        var parts = header.Value.Trim().Split(new char[] { ';' });

                        DateTime val;

                        if (DateTime.TryParse(parts[0], out val))
                        {
                            result.IfModifiedSince = val;
                        }
                        break;
                    // These are never forwarded, so any cookies sent come only from the
                    // CookieContainer.
                    case "cookie":
                    case "proxy-connection":
                    case "connection":
                    case "keep-alive":
                    case "content-length":
                        break;
                    default:
                        // A header the collection rejects is dropped silently and the loop goes
                        // on.
                        try
                        {
                            result.Headers.Add(header.Key, header.Value);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Same header handling as BuildGet, followed by writing the body.
        /// </summary>
        public static HttpWebRequest BuildPost(Uri uri, int timeout, List<KeyValuePair<string, string>> headers, string body, CookieContainer cookies)
        {
            var result = (HttpWebRequest)WebRequest.Create(uri.AbsoluteUri);
            result.Timeout = timeout;
            result.CookieContainer = cookies;

            result.Method = "POST";
            result.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            if (headers == null)
            {
                throw new ArgumentNullException("headers");
            }

            foreach (var header in headers)
            {
                switch (header.Key.ToLower())
                {
                    case "host":
                        result.Host = header.Value;
                        break;
                    case "user-agent":
                        result.UserAgent = header.Value;
                        break;
                    case "accept":
                        result.Accept = header.Value;
                        break;
                    case "referer":
                        result.Referer = header.Value;
                        break;
                    case "content-type":
                        result.ContentType = header.Value;
                        break;
                    case "if-modified-since":
                        var parts = header.Value.Trim().Split(new char[] { ';' });

                        DateTime val;

                        if (DateTime.TryParse(parts[0], out val))
                        {
                            result.IfModifiedSince = val;
                        }
                        break;
                    case "cookie":
                    case "proxy-connection":
                    case "connection":
                    case "keep-alive":
                    case "content-length":
                        break;
                    default:
                        try
                        {
                            result.Headers.Add(header.Key, header.Value);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                }
            }

            if (body != null)
            {
                // the length is that of the encoded bytes, which a multi-byte encoding makes longer
                // than the text
                var bytes = Encoding.Default.GetBytes(body);
                result.ContentLength = bytes.Length;

                // All headers and ContentLength must be set before this call, because
                // HttpWebRequest refuses property changes once the request has started.
                using (var stream = result.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            else
            {
                // With no body, a zero length is sent and no request stream is opened.
                result.ContentLength = 0;
            }

            return result;
        }

        /// <summary>
        /// Disposing the reader also closes the given stream.
        /// </summary>
        public static List<KeyValuePair<string, string>> GetResponsePostAsDictionary(Stream stream, bool isAjax)
        {
            using (var reader = new StreamReader(stream))
            {
                return GetResponsePostAsDictionary(reader.ReadToEnd(), isAjax);
            }
        }

        /// <summary>
        /// Returns null for null content. isAjax chooses between parsing a whole HTML page and
        /// parsing a pipe-delimited partial response.
        /// </summary>
        public static List<KeyValuePair<string, string>> GetResponsePostAsDictionary(string content, bool isAjax)
        {
            if (content == null)
            {
                return null;
            }

            var document = new HtmlDocument();

            if (!isAjax)
            {
                // Full pages map each input's id, not its name, to its value, with its entities
                // decoded; missing attributes become empty strings.
                document.LoadHtml(content);

                var collection = document.DocumentNode.SelectNodes("//input");

                if (collection != null)
                {
                    // Inputs without an id all get an empty key, and repeated ids stay as separate
                    // entries in page order.
                    return collection
                    .OfType<HtmlNode>()
                    .Select(o => new KeyValuePair<string, string>(o.GetAttributeValue("id", string.Empty), HtmlEntity.DeEntitize(o.GetAttributeValue("value", string.Empty))))
                    .ToList();
                }

                // A page with no inputs gives an empty list rather than null, since SelectNodes
                // returns null when nothing matches.
                return new List<KeyValuePair<string, string>>();
            }
            else
            {
                // The content is read as groups of four fields, length|type|id|content. Splitting
                // at every '|' also cuts any content that contains '|', and the loop below repairs
                // this.
                var pieces = content.Split(new string[] { "|" }, StringSplitOptions.None);
                var parts = new List<string>();
                for (int i = 0; i < pieces.Length; i++)
                {
                    // The content holds 'length' characters, '|' among them, so the pieces it was
                    // split into are joined again.
                    var first = i;
                    var joined = pieces[i].Length;
                    int length;
                    // The fourth field of a group is being built when parts.Count % 4 == 3, and
                    // the group's first field gives its length in characters. For
                    // "3|hiddenField|__X|a|b|", the pieces "a" and "b" are joined into "a|b",
                    // since 1 + 1 + 1 = 3. A length that does not parse leaves the piece alone.
                    if (parts.Count % 4 == 3 && int.TryParse(parts[parts.Count - 3], out length))
                    {
                        while (joined < length && i + 1 < pieces.Length)
                        {
                            joined += 1 + pieces[++i].Length;
                        }
                    }
                    parts.Add(string.Join("|", pieces, first, i - first + 1));
                }
                // Fields that do not fill a whole group, such as the empty piece after the final
                // '|', are dropped.
                parts = parts.Take(parts.Count - parts.Count % 4).ToList();

                // Each hiddenField group with a non-blank id becomes an (id, content) pair in
                // response order, and its content is not entity-decoded.
                var result = parts
                    .Select((s, i) => i)
                    .Where(i => i % 4 == 0 && string.Equals(parts[i + 1], "hiddenField", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(parts[i + 2]))
                    .Select(o => new KeyValuePair<string, string>(parts[o + 2], parts[o + 3]))
                    .ToList();

                // The HTML of each updatePanel group is parsed below, and its inputs are merged
                // into the hidden-field pairs.
                var updates = parts
                    .Select((s, i) => i)
                    .Where(i => i % 4 == 0 && string.Equals(parts[i + 1], "updatePanel", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(parts[i + 2]));

                foreach (var update in updates)
                {
                    if (!string.IsNullOrWhiteSpace(parts[update + 3]))
                    {
                        document.LoadHtml(parts[update + 3]);

                        var collection = document.DocumentNode.SelectNodes("//input");

                        if (collection != null)
                        {
                            foreach (var node in collection.OfType<HtmlNode>())
                            {
                                var key = node.GetAttributeValue("id", string.Empty);

                                if (!string.IsNullOrWhiteSpace(key))
                                {
                                    if (!result.Any(o => string.Equals(o.Key, key, StringComparison.OrdinalIgnoreCase)))
                                    {
                                        result.Add(new KeyValuePair<string, string>(key, HtmlEntity.DeEntitize(node.GetAttributeValue("value", string.Empty))));
                                    }
                                    else
                                    {
                                        // An id already present, compared ignoring case, has its
                                        // first match replaced in place, keeping that key's casing
                                        // and position but taking the new value. A later panel
                                        // therefore overrides earlier entries, while new ids are
                                        // appended.
                                        var last = result.First(o => string.Equals(o.Key, key, StringComparison.OrdinalIgnoreCase));
                                        result.Insert(result.IndexOf(last), new KeyValuePair<string, string>(last.Key, HtmlEntity.DeEntitize(node.GetAttributeValue("value", string.Empty))));
                                        result.Remove(last);
                                    }
                                }
                            }
                        }
                    }
                }

                return result;
            }
        }

        public static List<KeyValuePair<string, string>> GetRequestPostAsDictionary(Stream stream)
        {
            using (var reader = new StreamReader(stream))
            {
                return GetRequestPostAsDictionary(reader.ReadToEnd());
            }
        }

        public static List<KeyValuePair<string, string>> GetRequestPostAsDictionary(string post)
        {
            if (post == null)
            {
                return null;
            }

            // Empty segments, as in "a=1&&b=2", are skipped, and each segment is split at every
            // '='.
            var pairs = post.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);

            // Segments without '=' are dropped, so "a=1&b" yields only ("a", "1"). For "a=1=2" the
            // value is "1". Keys and values are URL-decoded, so "+" becomes a space.
            return pairs
                .Select(o => o.Split(new string[] { "=" }, StringSplitOptions.None))
                .Where(o => o.Length > 1)
                .Select(o => new KeyValuePair<string, string>(HttpUtility.UrlDecode(o[0]), o.Length >= 1 ? HttpUtility.UrlDecode(o[1]) : null))
                .ToList();
        }

        public static List<KeyValuePair<string, string>> GetRequestQueryAsDictionary(Uri uri)
        {
            if (uri == null)
            {
                return null;
            }

            // Every '?' is removed before splitting at '&'.
            var pairs = uri.Query.Replace("?", "").Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);

            // Unlike post parsing, a segment without '=' is kept with a null value, so "?a=1&b"
            // gives ("a", "1") and ("b", null).
            return pairs
                .Select(o => o.Split(new string[] { "=" }, StringSplitOptions.None))
                .Select(o => new KeyValuePair<string, string>(HttpUtility.UrlDecode(o[0]), o.Length > 1 ? HttpUtility.UrlDecode(o[1]) : null))
                .ToList();
        }

        /// <summary>
        /// Disposing the writer closes the stream, and a null list writes nothing.
        /// </summary>
        public static void GetRequestPostAsContent(Stream stream, List<KeyValuePair<string, string>> post)
        {
            using (var writer = new StreamWriter(stream))
            {
                writer.Write(GetRequestPostAsContent(post));
            }
        }

        public static string GetRequestPostAsContent(List<KeyValuePair<string, string>> post)
        {
            if (post == null)
            {
                return null;
            }

            // Pairs are joined in list order with keys and values URL-encoded, so ("a b", "x&y")
            // becomes "a+b=x%26y".
            return string.Join("&", post.Select(kvp => string.Format("{0}={1}", HttpUtility.UrlEncode(kvp.Key), HttpUtility.UrlEncode(kvp.Value))));
        }

        public static string GetRequestQueryAsContent(List<KeyValuePair<string, string>> query)
        {
            if (query == null)
            {
                return null;
            }

            // Encodes the same way as post content and adds no leading '?'.
            return string.Join("&", query.Select(kvp => string.Format("{0}={1}", HttpUtility.UrlEncode(kvp.Key), HttpUtility.UrlEncode(kvp.Value))));
        }
    }
}
