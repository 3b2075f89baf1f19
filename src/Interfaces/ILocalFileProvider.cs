/*
 * Contract for writing a byte array to disk under a given name; it returns a string.
 */
namespace melriMex.Interfaces
{
    public interface ILocalFileProvider
    {
        string SaveFileToDisk(byte[] bytes, string fileName);
    }
}
