/*
 * Declares async get and set pairs for named settings of five types: bool, DateTime, decimal, int
 * and string. Each getter takes an optional default value. These defaults are false,
 * DateTime.MinValue, zero, zero and the empty string respectively.
 */
using System;
using System.Threading.Tasks;

namespace SelraRa.Services.AppSettings
{
    public interface IAppSettingsService
    {
        Task SetBoolValue(string name, bool value);
        Task<bool> GetBoolValue(string name, bool defaultValue = false);
        Task SetDateTimeValue(string name, DateTime value);
        Task<DateTime> GetDateTimeValue(string name, DateTime defaultValue = default(DateTime));
        Task SetDecimalValue(string name, decimal value);
        Task<decimal> GetDecimalValue(string name, decimal defaultValue = default(decimal));
        Task SetIntValue(string name, int value);
        Task<int> GetIntValue(string name, int defaultValue = default(int));
        Task SetStringValue(string name, string value);
        Task<string> GetStringValue(string name, string defaultValue = "");
    }
}
