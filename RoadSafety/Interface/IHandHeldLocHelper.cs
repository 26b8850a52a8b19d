/*
 * Per-platform contract that turns a bare file name into a full local file path.
 */
namespace RoadSafety.Interface
{
    public interface IHandHeldLocHelper
    {
        string GetLocalFilePath(string filename);
    }
}
