/*
 * An empty interface: implementing it adds a type but no members.
 */
namespace DravaFen.API.Interfaces;

public interface IIntegrityElementsRecorder
{
}
