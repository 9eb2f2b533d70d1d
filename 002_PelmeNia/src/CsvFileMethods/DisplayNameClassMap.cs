using CsvHelper.Configuration;
using System.ComponentModel;
using System.Reflection;

namespace PelmeNia.CsvFileMethods;

public class DisplayNameClassMap<T> : ClassMap<T>
{
    public DisplayNameClassMap()
    {
        foreach (var property in typeof(T).GetProperties())
        {
            var displayNameAttr = property.GetCustomAttribute<DisplayNameAttribute>();
            var memberMap = displayNameAttr != null
                ? Map(typeof(T), property, true).Name(displayNameAttr.DisplayName)
                : Map(typeof(T), property, true).Name(property.Name).Optional();

            if (property.PropertyType == typeof(string))
            {
                memberMap.TypeConverter(new EmptyStringToNullConverter());
            }
        }
    }

    public class EmptyStringToNullConverter : CsvHelper.TypeConversion.DefaultTypeConverter
    {
        public override object? ConvertFromString(string text, CsvHelper.IReaderRow row, CsvHelper.Configuration.MemberMapData memberMapData)
        {
            return string.IsNullOrWhiteSpace(text) ? null : text;
        }
    }
}
