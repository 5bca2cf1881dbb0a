using System.Collections.ObjectModel;
using System.Text.Json;
using GalaSoft.MvvmLight;

namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// The fields of the data lines, each as a selection the user can pick, with its latest value. A line
/// is a JSON object, or "name=value" pairs apart by commas; a field seen for the first time becomes a
/// new selection.
/// </summary>
public class DataSelectionVM : ObservableObject
{
    private DataSelection currentDataSelection;

    public ObservableCollection<DataSelection> DataSelections { get; } = new();

    public DataSelection CurrentDataSelection
    {
        get => currentDataSelection;
        set => Set(ref currentDataSelection, value);
    }

    /// <summary>
    /// The latest value of each field, by name.
    /// </summary>
    public Dictionary<string, string> JSONKeyValuePairs { get; } = new();

    public static DataSelection NewDataSelection(string name) => new() { Name = name, Field = new DataField { Name = name } };

    public void Update(string line)
    {
        foreach ((string name, string value) in Parse(line))
        {
            lock (JSONKeyValuePairs)
            {
                JSONKeyValuePairs[name] = value;
            }
            DataSelection selection = DataSelections.FirstOrDefault(d => d.Field.Name == name);
            if (selection is null)
            {
                selection = NewDataSelection(name);
                DataSelections.Add(selection);
            }
            selection.Field.Value = value;
        }
    }

    private static IEnumerable<(string, string)> Parse(string line)
    {
        if (line.TrimStart().StartsWith('{'))
        {
            try
            {
                return JsonDocument.Parse(line).RootElement.EnumerateObject()
                    .Select(p => (p.Name, p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText())).ToList();
            }
            catch (JsonException)
            {
            }
        }
        return line.Split(',').Select(p => p.Split('=', 2)).Where(p => p.Length == 2).Select(p => (p[0].Trim(), p[1].Trim()));
    }
}

public class DataSelection
{
    public string Name { get; set; }

    public DataField Field { get; set; }

    public override string ToString() => Name;
}

public class DataField : ObservableObject
{
    private string value;

    public string Name { get; set; }

    public string Value
    {
        get => value;
        set => Set(ref this.value, value);
    }
}
