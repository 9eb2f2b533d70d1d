using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace CalteMex.Helpers
{
    /// <summary>
    /// A property's label: [DisplayName], else [Display(Name)], else the property name.
    /// </summary>
    public static class DisplayNameHelper
    {
        public static string Get(PropertyInfo prop)
        {
            if (prop == null)
                return string.Empty;
            return prop.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName
                ?? prop.GetCustomAttribute<DisplayAttribute>()?.GetName()
                ?? prop.Name;
        }

        public static string Get(Type type, string propertyName)
        {
            var prop = type?.GetProperty(propertyName);
            return prop == null ? propertyName : Get(prop);
        }
    }
}
