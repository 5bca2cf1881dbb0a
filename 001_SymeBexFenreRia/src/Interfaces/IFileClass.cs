using MPLATFORMLib;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// A file or network source: its address, its buffer and its current frame.
    /// </summary>
    public interface IFileClass
    {
        string GetAddress();

        double GetBuffer();

        MFrame GetFrame();
    }
}
