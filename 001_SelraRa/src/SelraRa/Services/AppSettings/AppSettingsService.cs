/*
 * Persists named settings of five types (bool, DateTime, decimal, int, string) as AppSetting rows
 * in the app database, with one typed column per kind of value. Every setter does the same upsert:
 * it fetches the first row whose Name matches, creates a row if none exists or else overwrites
 * only that type's column, and then saves. Every getter fetches the same first matching row and
 * returns the caller's default only when no row exists at all. All types share one row per name,
 * so a row created by one setter also satisfies the other getters for that name, which then return
 * whatever their own column holds instead of the default.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SelraRa.Models.Database.Settings;

namespace SelraRa.Services.AppSettings
{
    public class AppSettingsService : IAppSettingsService
    {
        /// <summary>
        /// Only ValueBool is written; the other typed columns of an existing row keep their values.
        /// </summary>
        public async Task SetBoolValue(string name, bool value)
        {
            var item = await (await App.Database.Collection<AppSetting>()).Where(w => w.Name == name).FirstOrDefaultAsync();
            // A missing row is created rather than treated as an error, so the first call for a
            // name inserts and later calls update.
            if (item == null)
            {
                item = new AppSetting
                {
                    Name = name,
                    ValueBool = value
                };
            }
            else
            {
                item.ValueBool = value;
            }

            if (item != null)
            {
                // SaveEntityAsync handles both the insert path and the update path.
                await App.Database.SaveEntityAsync(item);
            }
        }

        /// <summary>
        /// Example: after SetIntValue("x", 5) a row for "x" exists, so GetBoolValue("x", true)
        /// returns that row's ValueBool, not true.
        /// </summary>
        public async Task<bool> GetBoolValue(string name, bool defaultValue = false)
        {
            var item = await (await App.Database.Collection<AppSetting>()).Where(w => w.Name == name).FirstOrDefaultAsync();
            if (item == null)
            {
                return defaultValue;
            }

            return item.ValueBool;
        }
        
        public async Task SetDateTimeValue(string name, DateTime value)
        {
            var item = await (await App.Database.Collection<AppSetting>()).Where(w => w.Name == name).FirstOrDefaultAsync();
            if (item == null)
            {
                item = new AppSetting
                {
                    Name = name,
                    ValueDateTime = value
                };
            }
            else
            {
                item.ValueDateTime = value;
            }

            if (item != null)
            {
                await App.Database.SaveEntityAsync(item);
            }
        }

        /// <summary>
        /// Without a caller default, an unset name reads as DateTime.MinValue.
        /// </summary>
        public async Task<DateTime> GetDateTimeValue(string name, DateTime defaultValue = default(DateTime))
        {
            var item = await (await App.Database.Collection<AppSetting>()).Where(w => w.Name == name).FirstOrDefaultAsync();
            if (item == null)
            {
                return defaultValue;
            }

            return item.ValueDateTime;
        }
        
        public async Task SetDecimalValue(string name, decimal value)
        {
            var item = await (await App.Database.Collection<AppSetting>()).Where(w => w.Name == name).FirstOrDefaultAsync();
            if (item == null)
            {
                item = new AppSetting
                {
                    Name = name,
                    ValueDecimal = value
                };
            }
            else
            {
                item.ValueDecimal = value;
            }

            if (item != null)
            {
                await App.Database.SaveEntityAsync(item);
            }
        }

        /// <summary>
        /// Without a caller default, an unset name reads as 0m.
        /// </summary>
        public async Task<decimal> GetDecimalValue(string name, decimal defaultValue = default(decimal))
        {
            var item = await (await App.Database.Collection<AppSetting>()).Where(w => w.Name == name).FirstOrDefaultAsync();
            if (item == null)
            {
                return defaultValue;
            }

            return item.ValueDecimal;
        }
        
        public async Task SetIntValue(string name, int value)
        {
            var item = await (await App.Database.Collection<AppSetting>()).Where(w => w.Name == name).FirstOrDefaultAsync();
            if (item == null)
            {
                item = new AppSetting
                {
                    Name = name,
                    ValueInt = value
                };
            }
            else
            {
                item.ValueInt = value;
            }

            if (item != null)
            {
                await App.Database.SaveEntityAsync(item);
            }
        }

        /// <summary>
        /// Without a caller default, an unset name reads as 0.
        /// </summary>
        public async Task<int> GetIntValue(string name, int defaultValue = default(int))
        {
            var item = await (await App.Database.Collection<AppSetting>()).Where(w => w.Name == name).FirstOrDefaultAsync();
            if (item == null)
            {
                return defaultValue;
            }

            return item.ValueInt;
        }
        
        public async Task SetStringValue(string name, string value)
        {
            var item = await (await App.Database.Collection<AppSetting>()).Where(w => w.Name == name).FirstOrDefaultAsync();
            if (item == null)
            {
                item = new AppSetting
                {
                    Name = name,
                    ValueString = value
                };
            }
            else
            {
                item.ValueString = value;
            }

            if (item != null)
            {
                await App.Database.SaveEntityAsync(item);
            }
        }

        /// <summary>
        /// Unlike the other getters, the fallback here is the empty string rather than the type
        /// default, null.
        /// </summary>
        public async Task<string> GetStringValue(string name, string defaultValue = "")
        {
            var item = await (await App.Database.Collection<AppSetting>()).Where(w => w.Name == name).FirstOrDefaultAsync();
            if (item == null)
            {
                return defaultValue;
            }

            return item.ValueString;
        }
    }
}
