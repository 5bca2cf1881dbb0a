/*
 * An interface with no members; implementers gain only the type itself.
 */
namespace DravaFen.API.Interfaces;

public interface IRDI
{
}
