using System.IO;
using System.Text.Json;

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

    public void Delete(Type type, int id)
    {
        lock (sync)
        {
            File.Delete(FileOf(type, id));
        }
    }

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
