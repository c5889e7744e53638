/*
 * Picks the cell template for each sections list item from its Type string. Three exact,
 * case-sensitive values map to their own templates, and every other value, including null, gets
 * the plain section template.
 */
using Xamarin.Forms;

namespace SelraRa.ViewModels.Sections
{
    public class SectionsCellDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SectionWithoutSubsections { get; set; }
        public DataTemplate SectionWithSubsections { get; set; }
        public DataTemplate Subsection { get; set; }
        public DataTemplate SubsectionsExpander { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The direct cast throws if the item is not a SectionsCellViewModel. A template
            // property that was never assigned comes back as null.
            var c = (SectionsCellViewModel)item;
            if (c.Type == "section_with_subsections")
                return SectionWithSubsections;
            else if (c.Type == "section_subsection")
                return Subsection;
            else if (c.Type == "expander")
                return SubsectionsExpander;
            else
                return SectionWithoutSubsections;
        }
    }
}
