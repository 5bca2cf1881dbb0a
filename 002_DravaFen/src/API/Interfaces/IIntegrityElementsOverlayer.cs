/*
 * Gives implementers one member: a string array of overlay texts that can be replaced.
 */
namespace DravaFen.API.Interfaces;

public interface IIntegrityElementsOverlayer
{
    string[] OverlaysText { get; set; }
}
