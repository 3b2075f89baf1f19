/*
 * Contract for opening a PDF by URL; only the method signature is given here.
 */
namespace melriMex
{
    public interface IDependencyPDF
    {
        void OpenPDF(string url);
    }
}
