/*
 * A SQLite row that holds one manifest version number under the inherited Id.
 */
namespace SelraRa.Models.Database.Settings
{
    public class Manifest : BaseDatabaseModel
    {
        public int ManifestVersion { get; set; }
    }
}
