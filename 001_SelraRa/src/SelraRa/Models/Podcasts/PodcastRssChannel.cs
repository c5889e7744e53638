/*
 * Maps an RSS channel element; each repeated item child element becomes one entry of the Item
 * list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SelraRa.Models.Podcasts
{
    [XmlRoot(ElementName = "channel")]
    public class PodcastRssChannel
    {
        [XmlElement(ElementName = "item")]
        public List<PodcastRssItem> Item { get; set; }
    }
}
