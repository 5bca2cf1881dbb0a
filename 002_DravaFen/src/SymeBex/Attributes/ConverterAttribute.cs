/*
 * Attaches a converter type to a code element and returns it unchanged through ConverterType.
 */
namespace SymeBex.Attributes;

public class ConverterAttribute : Attribute
{
    public ConverterAttribute(Type converterType)
    {
        ConverterType = converterType;
    }

    public Type ConverterType { get; }
}
