using System.IO;
using System.Text.Json;
using SoldeNia.WPF.Infrastructure.Communication;

namespace SoldeNia.WPF.Infrastructure.Settings;

/// <summary>
/// Keeps saved objects as JSON files: a folder a type (named after the type), a file an id.
/// </summary>
public class JSONFileCRUD : ICRUD
{
    private static readonly JsonSerializerOptions Options = new() { WriteIndented = true, Converters = { new DirectoryInfoJsonConverter() } };
    private readonly string folder;
    private readonly object sync = new();

    public JSONFileCRUD()
        : this(DataFolder)
    {
    }

    /// <summary>
    /// Keeps the files in the given folder instead of the program's data folder.
    /// </summary>
    public JSONFileCRUD(string folder)
    {
        this.folder = folder;
    }

    /// <summary>
    /// The program's data folder, where its settings are kept.
    /// </summary>
    public static string DataFolder { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DravaFen");

    /// <summary>
    /// The folder the files are kept in.
    /// </summary>
    public string Folder => folder;

    public object Read(Type type, int id)
    {
        lock (sync)
        {
            string path = FileOf(type, id);
            return File.Exists(path) ? ReadFile(type, path, id) : null;
        }
    }

    public IEnumerable<object> ReadAll(Type type)
    {
        lock (sync)
        {
            List<int> ids = new();
            if (Directory.Exists(FolderOf(type)))
            {
                foreach (string path in Directory.GetFiles(FolderOf(type), "*.json"))
                {
                    if (int.TryParse(Path.GetFileNameWithoutExtension(path), out int id))
                    {
                        ids.Add(id);
                    }
                }
            }
            ids.Sort();
            return ids.Select(id => ReadFile(type, FileOf(type, id), id)).ToList();
        }
    }

    /// <summary>
    /// The file is written beside its place and then moved there, so a reader or a stop in the middle
    /// never finds half a file.
    /// </summary>
    public void Update(object item)
    {
        string json = JsonSerializer.Serialize(item, item.GetType(), Options);
        string path = FileOf(item.GetType(), PrimaryKeyAttribute.KeyOf(item));
        lock (sync)
        {
            Directory.CreateDirectory(FolderOf(item.GetType()));
            File.WriteAllText(path + ".tmp", json);
            File.Move(path + ".tmp", path, true);
        }
    }

    /// <summary>
    /// Saves the object as the JSON file of its type and id: <see cref="Update"/>.
    /// </summary>
    public void UpdateJsonFile<T>(T item) => Update(item);

    /// <summary>
    /// The saved data inputs: each one's type, name and the communicator made again from its file.
    /// </summary>
    public IEnumerable<(Type, string, ICommunicator)> JsonFilesCommunicationInputsAsCommunicator => ReadCommunicators(InputsFolder);

    public IEnumerable<(Type, string, ICommunicator)> JsonFilesCommunicationOutputsAsCommunicator => ReadCommunicators(OutputsFolder);

    /// <summary>
    /// Saves the communicator as a data input or output under its name.
    /// </summary>
    public void UpdateCommunicator(bool isInput, string name, ICommunicator communicator)
    {
        var file = new SavedCommunicator(communicator.GetType().FullName, JsonSerializer.SerializeToElement(communicator, communicator.GetType(), Options));
        lock (sync)
        {
            Directory.CreateDirectory(CommunicatorFolder(isInput));
            File.WriteAllText(Path.Combine(CommunicatorFolder(isInput), name + ".json"), JsonSerializer.Serialize(file, Options));
        }
    }

    public void DeleteCommunicator(bool isInput, string name)
    {
        lock (sync)
        {
            File.Delete(Path.Combine(CommunicatorFolder(isInput), name + ".json"));
        }
    }

    /// <summary>
    /// Keeps the latest value of each data field in the JSON data log file.
    /// </summary>
    public void UpdateJSONFileLog(IDictionary<string, string> keyValuePairs)
    {
        lock (sync)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "JSONFileLog.json"), JsonSerializer.Serialize(keyValuePairs, Options));
        }
    }

    public void Delete(Type type, int id)
    {
        lock (sync)
        {
            File.Delete(FileOf(type, id));
        }
    }

    private const string InputsFolder = "CommunicationInputs";
    private const string OutputsFolder = "CommunicationOutputs";

    private string CommunicatorFolder(bool isInput) => Path.Combine(folder, isInput ? InputsFolder : OutputsFolder);

    private List<(Type, string, ICommunicator)> ReadCommunicators(string kind)
    {
        var communicators = new List<(Type, string, ICommunicator)>();
        lock (sync)
        {
            if (Directory.Exists(Path.Combine(folder, kind)))
            {
                foreach (string path in Directory.GetFiles(Path.Combine(folder, kind), "*.json").Order())
                {
                    var file = JsonSerializer.Deserialize<SavedCommunicator>(File.ReadAllText(path), Options);
                    Type type = Type.GetType(file.Type);
                    communicators.Add((type, Path.GetFileNameWithoutExtension(path), (ICommunicator)file.Communicator.Deserialize(type, Options)));
                }
            }
        }
        return communicators;
    }

    private record SavedCommunicator(string Type, JsonElement Communicator);

    private string FolderOf(Type type) => Path.Combine(folder, type.FullName);

    private string FileOf(Type type, int id) => Path.Combine(FolderOf(type), $"{id}.json");

    /// <summary>
    /// The key is set from the file name, since a key property may be left out of the JSON.
    /// </summary>
    private static object ReadFile(Type type, string path, int id)
    {
        object item = JsonSerializer.Deserialize(File.ReadAllText(path), type, Options);
        PrimaryKeyAttribute.SetKey(item, id);
        return item;
    }
}
