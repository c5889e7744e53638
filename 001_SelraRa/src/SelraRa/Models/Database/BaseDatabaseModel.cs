/*
 * Base class for SQLite rows. It gives every subclass an integer key that the database assigns.
 */
using SQLite;

namespace SelraRa.Models.Database
{
    public class BaseDatabaseModel
    {
        /// <summary>
        /// A new object has Id 0 until sqlite-net inserts it and fills in the generated value.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
    }
}
