/*
 * Maps an RSS guid element, keeping its isPermaLink attribute and its inner text as plain strings.
 */
using System.Xml.Serialization;

namespace SelraRa.Models.Podcasts
{
    [XmlRoot(ElementName = "guid")]
    public class PodcastRssGuid
    {
        [XmlAttribute(AttributeName = "isPermaLink")]
        public string IsPermaLink { get; set; }

        [XmlText]
        public string Text { get; set; }
    }
}
