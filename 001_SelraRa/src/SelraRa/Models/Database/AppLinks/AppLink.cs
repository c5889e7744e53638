/*
 * A SQLite row that stores one URL under the inherited Id.
 */
namespace SelraRa.Models.Database.AppLinks
{
    public class AppLink : BaseDatabaseModel
    {
        public string Url { get; set; }
    }
}
