/*
 * Turns an HTML string into a FormattedString for a label. Text outside anchors becomes plain
 * spans, and each anchor becomes an underlined span whose tap opens its decoded href. Convert
 * walks the anchor matches in order and keeps a position index, so the gap before each link and
 * the tail after the last link are emitted as text. toText turns br, closing p and closing li tags
 * into newlines, strips the remaining tags and decodes entities.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SelraRa.Framework.Views.Converters
{
    public class HtmlLabelWithLinksConverter : IValueConverter
    {
        /// <summary>
        /// Group 1 is the quoted href and group 2 the inner markup. The lazy match with Singleline
        /// stops at the first closing tag, even across line breaks.
        /// </summary>
        private static readonly Regex linkRegex = new Regex("<a\\s[^>]*href\\s*=\\s*[\"']([^\"']*)[\"'][^>]*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex breakRegex = new Regex("<br\\s*/?>|</p>|</li>", RegexOptions.IgnoreCase);
        private static readonly Regex tagRegex = new Regex("<[^>]+>");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var formattedString = new FormattedString();
            var html = value as string;

            if (string.IsNullOrEmpty(html))
            {
                return formattedString;
            }

            // Example: "Hi <a href='x'>there</a>!" gives the span "Hi ", then an underlined
            // "there", then "!".
            var position = 0;
            foreach (Match link in linkRegex.Matches(html))
            {
                addText(formattedString, html.Substring(position, link.Index - position));

                var url = WebUtility.HtmlDecode(link.Groups[1].Value);
                var span = new Span
                {
                    Text = toText(link.Groups[2].Value),
                    TextDecorations = TextDecorations.Underline
                };
                span.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(async () =>
                    {
                        try
                        {
                            await Launcher.OpenAsync(url);
                        }
                        catch (UriFormatException)
                        {
                            // not a whole address: nothing to open
                        }
                    })
                });
                formattedString.Spans.Add(span);

                position = link.Index + link.Length;
            }
            addText(formattedString, html.Substring(position));

            return formattedString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static void addText(FormattedString formattedString, string html)
        {
            var text = toText(html);

            // An empty gap, such as the one between two adjacent links, adds no span.
            if (!string.IsNullOrEmpty(text))
            {
                formattedString.Spans.Add(new Span { Text = text });
            }
        }

        private static string toText(string html)
        {
            return WebUtility.HtmlDecode(tagRegex.Replace(breakRegex.Replace(html, "\n"), string.Empty));
        }
    }
}
