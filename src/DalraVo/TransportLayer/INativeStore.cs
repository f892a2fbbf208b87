/*
 * Opens a store page at a URL the caller builds.
 */
namespace DalraVo.TransportLayer
{
    public interface INativeStore
    {
        void OpenStore(string url);
    }
}
