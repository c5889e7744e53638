/*
 * A named setting row with one column for each value type. The code that reads a row decides which
 * Value field means something.
 */
using System;

namespace SelraRa.Models.Database.Settings
{
    public class AppSetting : BaseDatabaseModel
    {
        public string Name { get; set; }

        public bool ValueBool { get; set; }

        public DateTime ValueDateTime { get; set; }

        public decimal ValueDecimal { get; set; }

        public int ValueInt { get; set; }

        public string ValueString { get; set; }
    }
}
