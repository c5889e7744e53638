/*
 * Maps one RSS item element for XmlSerializer: title, guid and the enclosure's url attribute from
 * plain RSS. Author, duration and the image's href attribute come from the podcast extension
 * namespace. Duration is kept as raw text, so parsing it is left to the reader of these objects.
 */
using System.Xml.Serialization;

namespace SelraRa.Models.Podcasts
{
    [XmlRoot(ElementName = "item")]
    public class PodcastRssItem
    {
        [XmlElement(ElementName = "title")]
        public string Title { get; set; }

        [XmlElement(ElementName = "guid")]
        public PodcastRssGuid Guid { get; set; }

        [XmlElement(ElementName = "enclosure")]
        public PodcastRssEnclosure Enclosure { get; set; }

        /// <summary>
        /// Only elements in this namespace match; an author or duration element without it leaves
        /// the property null.
        /// </summary>
        [XmlElement(ElementName = "author", Namespace = "http://www.itunes.com/dtds/podcast-1.0.dtd")]
        public string Author { get; set; }

        [XmlElement(ElementName = "duration", Namespace = "http://www.itunes.com/dtds/podcast-1.0.dtd")]
        public string Duration { get; set; }

        [XmlElement(ElementName = "image", Namespace = "http://www.itunes.com/dtds/podcast-1.0.dtd")]
        public PodcastRssImage Image { get; set; }
    }

    [XmlRoot(ElementName = "enclosure")]
    public class PodcastRssEnclosure
    {
        [XmlAttribute(AttributeName = "url")]
        public string Url { get; set; }
    }

    [XmlRoot(ElementName = "image", Namespace = "http://www.itunes.com/dtds/podcast-1.0.dtd")]
    public class PodcastRssImage
    {
        [XmlAttribute(AttributeName = "href")]
        public string Href { get; set; }
    }
}
