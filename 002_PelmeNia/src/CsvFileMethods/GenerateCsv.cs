using System.ComponentModel;
using System.Reflection;
using System.Text;

namespace PelmeNia.CsvFileMethods;

public class GenerateCsv
{
    #region -----------------GenerateCsvTemplate-----------
    public static (byte[] FIleByte, string FileName, string ContentType)
        GenerateCsvTemplate<T>(string FileName)
    {
        var ExcludedProperty =
        new[] { "Id", "Label", "GlobalStatus", "SelectStatus", "VerifiedStatus", "VerifiedOn", "VerifiedBy", "ActiveStatus", "ActivatedOn",
            "ActivatedBy", "CreatedOn", "CreatedBy", "ModifiedOn", "ModifiedBy", "DeletedOn", "IsDeleted", "DeletedBy","ModificationFrequency",
            "CompId", "CompGroupId", "RowVersion", "IsSynced", "LastSyncedOn"};

        var notMappedProperties = typeof(T)
        .GetProperties()
        .Where(p => p.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.NotMappedAttribute>() != null)
        .Select(p => p.Name);
        var excludedProperties = ExcludedProperty.Union(notMappedProperties).ToHashSet();

        var properties = typeof(T)
        .GetProperties()
        .Where(p => !excludedProperties.Contains(p.Name))
        .Select(p =>
        {
            var displayName = p.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? p.Name;
            var type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
            var typeName = type.Name switch
            {
                nameof(String) => "Words",
                nameof(Int32) => "Number",
                nameof(Boolean) => "True/False",
                nameof(Double) => "Figure",
                nameof(DateTime) => "2025-01-31",
                _ => type.Name
            };
            var rules = new List<string> { typeName };
            if (p.GetCustomAttribute<System.ComponentModel.DataAnnotations.RequiredAttribute>() != null)
                rules.Add("Required");

            var lengthAttr = p.GetCustomAttribute<System.ComponentModel.DataAnnotations.StringLengthAttribute>();
            if (lengthAttr != null)
                rules.Add($"StringLength:{lengthAttr.MaximumLength}");
            var regexAttr = p.GetCustomAttribute<System.ComponentModel.DataAnnotations.RegularExpressionAttribute>();
            if (regexAttr != null)
            {
                var pattern = !string.IsNullOrWhiteSpace(regexAttr.ErrorMessage) ? regexAttr.ErrorMessage.Replace(",", "-") : "Regex applied";
                rules.Add(pattern ?? "");
            }
            var ruless = string.Join("-", rules);

            return $"{displayName} ({ruless})";
        });

        var sb = string.Join(",", properties) + Environment.NewLine;
        var csvByte = Encoding.UTF8.GetBytes(sb);

        string fileName = FileName + "Template.csv";

        return (csvByte, fileName, "text/csv");
    }
    #endregion

    public static string GenerateCsvFile<T>(List<T> dataList)
    {
        string[] excludedProperties =
        { "Id", "Label", "GlobalStatus", "SelectStatus", "CompGroupId", "RowVersion" };
        var csv = new StringBuilder();
        var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
        .Where(p => !excludedProperties.Contains(p.Name));
        var headerProps = properties.Select(prop =>
        {
            var displayNameAttr = prop.GetCustomAttribute<DisplayNameAttribute>();
            return displayNameAttr == null ? prop.Name : displayNameAttr.DisplayName;

        });
        csv.AppendLine(string.Join(",", headerProps));

        foreach (var item in dataList)
        {
            var values = properties.Select(prop => prop.GetValue(item)?.ToString()?.Replace(",", " ") ?? "");
            csv.AppendLine(string.Join(",", values));
        }

        return csv.ToString();
    }
}
