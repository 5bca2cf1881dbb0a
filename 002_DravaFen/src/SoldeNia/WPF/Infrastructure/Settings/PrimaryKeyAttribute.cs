using System.Reflection;

namespace SoldeNia.WPF.Infrastructure.Settings;

/// <summary>
/// Marks the integer property that a saved object is stored and read back by. An object without one
/// is stored under 0, once for its type.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class PrimaryKeyAttribute : Attribute
{
    internal static int KeyOf(object item)
    {
        return (int)(KeyProperty(item.GetType())?.GetValue(item) ?? 0);
    }

    internal static void SetKey(object item, int id)
    {
        KeyProperty(item.GetType())?.SetValue(item, id);
    }

    private static PropertyInfo KeyProperty(Type type)
    {
        return type.GetProperties().FirstOrDefault(p => p.IsDefined(typeof(PrimaryKeyAttribute), true));
    }
}
