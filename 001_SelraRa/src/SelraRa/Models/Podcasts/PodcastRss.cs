/*
 * XML-serialization mapping for an RSS document's root rss element and its single channel.
 */
using System.Xml.Serialization;

namespace SelraRa.Models.Podcasts
{
    [XmlRoot(ElementName = "rss")]
    public class PodcastRss
    {
        [XmlElement(ElementName = "channel")]
        public PodcastRssChannel Channel { get; set; }
    }
}
