/*
 * Declares no members, so implementing it adds nothing but the type.
 */
namespace DravaFen.API.Interfaces;

public interface INexusRecorder
{
}
