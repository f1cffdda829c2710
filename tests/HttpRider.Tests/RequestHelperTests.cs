/*
 * Checks RequestHelper's static helpers: building HttpWebRequest objects from recorded header
 * pairs, parsing form bodies and query strings into ordered key/value lists, writing such lists
 * back as text or into a stream, and reading input values from a whole page or a partial-page
 * answer. Expected values are written as pair lists through Pairs, so both the order and the null
 * values of the results are compared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Xunit;

namespace HttpRider.Tests
{
    public class RequestHelperTests
    {
        /// <summary>
        /// Reads the arguments as key, value, key, value. Length / 2 drops an odd last argument, so
        /// five arguments give two pairs and none gives an empty list.
        /// </summary>
        private static List<KeyValuePair<string, string>> Pairs(params string[] keysAndValues)
        {
            return Enumerable.Range(0, keysAndValues.Length / 2).Select(i => new KeyValuePair<string, string>(keysAndValues[2 * i], keysAndValues[2 * i + 1])).ToList();
        }

        [Fact]
        public void BuildGetSetsRestrictedHeadersThroughTheirPropertiesAndDropsTheOthers()
        {
            var cookies = new CookieContainer();
            // Header names come in mixed case. Host, User-Agent, Accept, Referer, Content-Type and
            // If-Modified-Since are restricted in WebHeaderCollection, so the asserts expect them
            // on the request's properties; Cookie and Keep-Alive are expected to be dropped and
            // X-Custom kept.
            var request = RequestHelper.BuildGet(new Uri("http://127.0.0.1/"), 1234, Pairs(
                "HOST", "example.test:81", "User-Agent", "agent", "Accept", "text/html", "Referer", "http://referer.test/",
                "content-type", "text/plain", "If-Modified-Since", "Sat, 01 Jan 2000 00:00:00 GMT; length=123",
                "Cookie", "a=1", "Connection", "close", "Proxy-Connection", "keep-alive", "Keep-Alive", "300", "Content-Length", "5",
                "X-Custom", "custom", "Bad Name", "dropped"), cookies);

            Assert.Equal("GET", request.Method);
            Assert.Equal(1234, request.Timeout);
            Assert.Same(cookies, request.CookieContainer);
            Assert.Equal("example.test:81", request.Host);
            Assert.Equal("agent", request.UserAgent);
            Assert.Equal("text/html", request.Accept);
            Assert.Equal("http://referer.test/", request.Referer);
            Assert.Equal("text/plain", request.ContentType);
            // The value is expected to parse to 2000-01-01 UTC despite its "; length=123" suffix;
            // IfModifiedSince returns local time, so it is turned back to UTC to compare.
            Assert.Equal(new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc), request.IfModifiedSince.ToUniversalTime());
            Assert.Equal("custom", request.Headers["X-Custom"]);
            Assert.Null(request.Headers["Cookie"]);
            Assert.Null(request.Headers["Keep-Alive"]);

            // A date that does not parse leaves the header unset rather than failing the build.
            var unparsable = RequestHelper.BuildGet(new Uri("http://127.0.0.1/"), 1, Pairs("If-Modified-Since", "yesterday"), cookies);
            Assert.Null(unparsable.Headers["If-Modified-Since"]);
            // A null header list throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => RequestHelper.BuildGet(new Uri("http://127.0.0.1/"), 1, null, cookies));
        }

        [Fact]
        public void BuildPostWritesTheBodyOrAnEmptyLength()
        {
            using (var site = new Site())
            {
                // name=jöe is 8 characters but 9 bytes in UTF-8, since ö takes two bytes, and
                // ContentLength is expected to count the bytes.
                var request = RequestHelper.BuildPost(new Uri(site.Url + "submit"), 5000, Pairs("Content-Type", "application/x-www-form-urlencoded"), "name=jöe", new CookieContainer());
                // GetResponse sends the request to the site; closing the response frees the
                // connection before the asserts.
                request.GetResponse().Close();

                Assert.Equal("POST", request.Method);
                Assert.Equal(9, request.ContentLength);
                // The site is expected to hold exactly this one body, decoded back to the same
                // text.
                Assert.Equal("name=jöe", site.Posts.Single());
            }

            // A null body gives ContentLength 0, while a null header list throws.
            Assert.Equal(0, RequestHelper.BuildPost(new Uri("http://127.0.0.1/"), 1, Pairs(), null, new CookieContainer()).ContentLength);
            Assert.Throws<ArgumentNullException>(() => RequestHelper.BuildPost(new Uri("http://127.0.0.1/"), 1, null, null, new CookieContainer()));
        }

        [Fact]
        public void PostAndQueryDataAreParsed()
        {
            // Trace: a=b=c keeps a→b and drops the text after the second =; the empty segment
            // between && and the bare x are dropped; y=1 is kept, all in order.
            Assert.Equal(Pairs("a", "b", "y", "1"), RequestHelper.GetRequestPostAsDictionary("a=b=c&&x&y=1"));
            // A + becomes a space and %26 becomes &, in keys and in values.
            Assert.Equal(Pairs("a b", "1 2", "c", "&"), RequestHelper.GetRequestPostAsDictionary("a+b=1+2&c=%26"));
            Assert.Null(RequestHelper.GetRequestPostAsDictionary((string)null));

            // Unlike form parsing, a query key without = is kept with a null value; %20 decodes to
            // a space and c=x=y keeps c→x. A query-less Uri gives an empty list, and a null Uri
            // gives null.
            Assert.Equal(Pairs("a", null, "b", "1 2", "c", "x"), RequestHelper.GetRequestQueryAsDictionary(new Uri("http://h/p?a&b=1%202&c=x=y")));
            Assert.Empty(RequestHelper.GetRequestQueryAsDictionary(new Uri("http://h/p")));
            Assert.Null(RequestHelper.GetRequestQueryAsDictionary(null));
        }

        [Fact]
        public void PostAndQueryDataAreBuiltInListOrder()
        {
            // Pairs stay in list order, b before a. The value 1 & 2=3+4 is encoded with + for
            // spaces and lowercase hex for &, = and +, giving 1+%26+2%3d3%2b4.
            Assert.Equal("b=1+%26+2%3d3%2b4&a=2", RequestHelper.GetRequestPostAsContent(Pairs("b", "1 & 2=3+4", "a", "2")));
            // An empty list gives an empty string; a null list gives null.
            Assert.Equal(string.Empty, RequestHelper.GetRequestPostAsContent(Pairs()));
            Assert.Null(RequestHelper.GetRequestPostAsContent((List<KeyValuePair<string, string>>)null));

            // A null query value leaves nothing after its =.
            Assert.Equal("b=1+2&a=", RequestHelper.GetRequestQueryAsContent(Pairs("b", "1 2", "a", null)));
            Assert.Null(RequestHelper.GetRequestQueryAsContent(null));

            // The stream overload writes the same text; its bytes are read back as UTF-8.
            var stream = new MemoryStream();
            RequestHelper.GetRequestPostAsContent(stream, Pairs("a", "1"));
            Assert.Equal("a=1", System.Text.Encoding.UTF8.GetString(stream.ToArray()));
        }

        [Fact]
        public void FullPageAnswerMapsInputIdsToValues()
        {
            // Each input gives its id and its HTML-decoded value, so &amp; becomes &. An input
            // with a name but no id gives an empty key and value, and an id without a value gives
            // an empty string. A page without inputs gives an empty list, and null gives null.
            Assert.Equal(Pairs("a", "1 & 2", "", "", "c", ""), RequestHelper.GetResponsePostAsDictionary("<form><input id=\"a\" value=\"1 &amp; 2\"/><input name=\"n\"/><input id=\"c\"/></form>", false));
            Assert.Empty(RequestHelper.GetResponsePostAsDictionary("<p>no inputs</p>", false));
            Assert.Null(RequestHelper.GetResponsePostAsDictionary((string)null, false));
        }

        [Fact]
        public void PartialPageAnswerMergesHiddenFieldsWithUpdatePanelInputs()
        {
            // The piped entry's length prefix is its real length, so the | inside its value stays
            // part of it.
            var piped = "<input id=\"z\" value=\"a|b\"/>";
            // Entries are laid out as length|type|id|content; the lone 5 at the end starts an
            // entry with nothing after it.
            var content = string.Join("|", new[]
            {
                "1", "hiddenField", "__VIEWSTATE", "old",
                "2", "hiddenField", " ", "blank id",
                "3", "updatePanel", "panel", "<input id=\"x\" value=\"1\"/><input id=\"__viewstate\" value=\"new\"/><input value=\"no id\"/>",
                "4", "updatePanel", "", "<input id=\"y\"/>",
                piped.Length.ToString(), "updatePanel", "piped", piped,
                "5", "hiddenField", "after", "value",
                "5",
            });

            // Expected: hidden fields first, in their order, with __VIEWSTATE taking the update
            // panel's __viewstate value under the hidden field's spelling; then the panel inputs x
            // and z. The blank-id hidden field, the input without an id, and y from the entry with
            // an empty id are all absent.
            Assert.Equal(Pairs("__VIEWSTATE", "new", "after", "value", "x", "1", "z", "a|b"), RequestHelper.GetResponsePostAsDictionary(content, true));
        }
    }
}
