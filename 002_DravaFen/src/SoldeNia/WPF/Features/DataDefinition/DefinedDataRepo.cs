using System.Collections.Concurrent;
using SoldeNia.Core.Features.DefinedData;
using SoldeNia.WPF.Infrastructure.Settings;

namespace SoldeNia.WPF.Features.DataDefinition;

/// <summary>
/// The defined data: each item's latest value by its name, kept in the settings store between runs.
/// </summary>
public class DefinedDataRepo : IDefinedDataRepo
{
    private readonly JSONFileCRUD crud;

    /// <summary>
    /// Defined data kept only while the program runs.
    /// </summary>
    public DefinedDataRepo()
    {
    }

    public DefinedDataRepo(JSONFileCRUD crud)
    {
        this.crud = crud;
        if (crud.Read(typeof(DefinedDataFile), 0) is DefinedDataFile saved)
        {
            foreach (var item in saved.Data)
            {
                Data[item.Key] = item.Value;
            }
        }
    }

    /// <summary>
    /// The latest value of each defined data item, by name.
    /// </summary>
    public ConcurrentDictionary<string, string> Data { get; } = new();

    public void Define(IReadOnlyDictionary<string, string> definitions)
    {
        foreach (var definition in definitions)
        {
            Data[definition.Key] = definition.Value;
        }
        crud?.Update(new DefinedDataFile { Data = new Dictionary<string, string>(Data) });
    }

    private class DefinedDataFile
    {
        public Dictionary<string, string> Data { get; set; }
    }
}
