/*
 * Checks the HTML sanitizer from HtmlSanitizerUtils.GetInstance in both white-list and black-list
 * modes against one shared fragment. It also checks that RemovingTag handlers can veto a removal
 * and that FilterUrl handlers can rewrite a link before output.
 */
using Calrara.Fx.Utilities.HtmlSanitizer;
using Xunit;

namespace Calrara.Fx.Tests.Utilities
{
    public class HtmlSanitizerTests
    {
        /// <summary>
        /// Shared input that mixes a data attribute, an event attribute, script, a javascript: link
        /// and plain tags, so each mode's output shows exactly what it strips.
        /// </summary>
        private const string Html = "<div data-id=\"7\" onclick=\"steal()\"><b>bold</b><i>it</i><script>alert(1)</script><a href=\"javascript:alert(1)\">x</a></div>";

        [Fact]
        public void WhiteListKeepsOnlyListedMarkup()
        {
            var sanitizer = HtmlSanitizerUtils.GetInstance(HtmlSanitizerType.WhiteList, tags: new[] { "div", "b", "a" }, htmlAttributes: new[] { "href" });

            var result = sanitizer.Sanitize(Html);

            // Only href is listed, yet data-id survives and onclick goes; the javascript: href is
            // dropped although href is allowed, and i and script vanish along with their content.
            Assert.Equal("<div data-id=\"7\"><b>bold</b><a>x</a></div>", result);
        }

        [Fact]
        public void BlackListDropsListedMarkupAndDataAttributesFollowTheFlag()
        {
            var sanitizer = HtmlSanitizerUtils.GetInstance(HtmlSanitizerType.BlackList, tags: new[] { "i" }, allowDataAttributes: false);

            var result = sanitizer.Sanitize(Html);

            // Only i is listed, yet script, onclick and the javascript: href are removed anyway,
            // and data-id goes because the flag is false.
            Assert.Equal("<div><b>bold</b><a>x</a></div>", result);
        }

        [Fact]
        public void EventsFireAndAHandlerCanCancelARemovalOrChangeAUrl()
        {
            var sanitizer = HtmlSanitizerUtils.GetInstance(HtmlSanitizerType.WhiteList, tags: new[] { "div", "a" }, htmlAttributes: new[] { "href" });
            var removedTags = new List<string>();
            sanitizer.RemovingTag += (s, e) =>
            {
                removedTags.Add(e.Tag.TagName.ToLower() + ":" + e.Reason);
                // TagName arrives upper case, so the veto compares with "B" while the log lowers
                // it; b is kept and i is removed.
                e.Cancel = e.Tag.TagName == "B";
            };
            sanitizer.FilterUrl += (s, e) => e.SanitizedUrl = e.OriginalUrl.Replace("http:", "https:");

            var result = sanitizer.Sanitize("<div><b>kept</b><i>gone</i><a href=\"http://x/y\">l</a></div>");

            Assert.Equal("<div><b>kept</b><a href=\"https://x/y\">l</a></div>", result);
            // Both removals are reported with their reason, including the vetoed one.
            Assert.Equal(new[] { "b:NotAllowedTag", "i:NotAllowedTag" }, removedTags);
        }
    }
}
