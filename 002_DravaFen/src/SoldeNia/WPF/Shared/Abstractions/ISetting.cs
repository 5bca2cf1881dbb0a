using System.Reflection;
using System.Text.Json.Serialization;

namespace SoldeNia.WPF.Shared.Abstractions;

/// <summary>
/// An object whose state is saved as a setting and restored at start.
/// </summary>
public interface ISetting
{
    /// <summary>
    /// Applies the saved copy of this setting, as read back from the settings store. Unless the class
    /// applies it its own way, each public read-write property that is saved (no [JsonIgnore]) takes
    /// the saved value.
    /// </summary>
    Task ApplySettingsAsync(object clone)
    {
        foreach (PropertyInfo property in GetType().GetProperties())
        {
            if (property.CanRead && property.SetMethod?.IsPublic == true && property.GetIndexParameters().Length == 0
                && !property.IsDefined(typeof(JsonIgnoreAttribute), true))
            {
                property.SetValue(this, property.GetValue(clone));
            }
        }
        return Task.CompletedTask;
    }
}
