namespace SymeBex.Extras;

public class ObservableDictionary<TKey, TValue>
{
}
