/*
 * Declares TagSuggestion, a class with no members or state.
 */
namespace SoldeNia.WPF.Shared.TagBox;

public class TagSuggestion
{
}
