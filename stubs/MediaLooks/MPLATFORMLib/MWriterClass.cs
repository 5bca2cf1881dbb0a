// Stand-in for the MediaLooks MPlatform SDK (COM library MPLATFORMLib): the writer MWriterClass.
// It keeps its format configuration and properties and gives them back. Started on a source it
// raises "start", and it aborts ("error-abort") when that source closes. A target that is a file path
// is created as the file; network targets (srt://, udp://) open nothing. Nothing is encoded.

namespace MPLATFORMLib;

/// <summary>The option set of one configuration entry, as ConfigSet hands it out.</summary>
public class MAttributes
{
    internal MAttributes(string name) => Name = name;

    internal string Name { get; }
}

public class MWriterClass : MObject
{
    private readonly Dictionary<string, string> config = new();

    /// <summary>The target the writer writes to; a "url" option of the format counts when unset.</summary>
    public string URI { get; set; }

    public void ConfigSet(string name, string value, out MAttributes attributes)
    {
        lock (config)
        {
            config[name] = value;
        }
        attributes = new MAttributes(name);
    }

    /// <summary>Sets an option of a configuration entry; it reads back as "entry::option".</summary>
    public void ConfigSetValue(MAttributes attributes, string name, string value, out string previous)
    {
        lock (config)
        {
            var key = attributes.Name + "::" + name;
            config.TryGetValue(key, out previous);
            config[key] = value;
        }
    }

    public void ConfigGet(string name, out string value)
    {
        lock (config)
        {
            config.TryGetValue(name, out value);
        }
    }

    /// <summary>The choices offered for an option: none, as this writer has no encoders.</summary>
    public void ConfigGetCount(string name, out int count) => count = 0;

    public void ConfigGetByIndex(string name, int index, ref string value)
    {
        throw new ArgumentOutOfRangeException(nameof(index), $"{name} offers no choices.");
    }

    public override void ObjectStart(object pSource)
    {
        ConfigGet("format::url", out var url);
        var target = URI ?? url;
        if (!string.IsNullOrEmpty(target) && !target.Contains("://"))
        {
            File.Create(target).Dispose();
        }
        base.ObjectStart(pSource);
    }
}
