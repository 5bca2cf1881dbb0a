// Stand-in for the MediaLooks character generator (COM library MLCHARGENLib), which no registry
// serves: the overlay plugin of a mixer. It keeps the items (a text, or an image file) it is given under
// their ids; nothing is drawn.

namespace MLCHARGENLib;

public class CoMLCharGenClass
{
    private readonly Dictionary<string, string> items = new();

    /// <summary>Adds an item, or replaces the one of the given id; an empty id gets a new one.</summary>
    public void AddNewItem(string description, double x, double y, int flags, int show, ref string itemId)
    {
        if (string.IsNullOrEmpty(itemId)) itemId = Guid.NewGuid().ToString("N");
        lock (items) items[itemId] = description;
    }

    public void RemoveItem(string itemId, int reserved)
    {
        lock (items) items.Remove(itemId);
    }
}
