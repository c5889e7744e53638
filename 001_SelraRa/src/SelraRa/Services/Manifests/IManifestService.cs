/*
 * Contract for the manifest: download and save it, optionally forced, read its current version,
 * and query the sections, the contents of one section, and the settings groups and items.
 */
using SelraRa.Models.Database.Sections;
using SelraRa.Models.Database.Settings;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SelraRa.Services.Manifests
{
    public interface IManifestService
    {
        Task<List<Section>> GetManifestSections();
        Task<List<SectionContent>> GetManifestContentsForSection(string section);
        Task<List<SettingsItem>> GetManifestSettingsItems();
        Task<List<SettingsGroup>> GetManifestSettingsGroups();
        Task DownloadAndSaveManifest(bool force = false);
        Task<int> GetCurrentManifestVersion();
    }
}
