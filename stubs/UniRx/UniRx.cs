// Stand-in for UniRx: the callers only write `using UniRx;`, so the namespace just has to exist.
namespace UniRx
{
    /// <summary>Marker that makes the namespace exist; nothing uses it.</summary>
    internal static class UniRxNamespaceMarker
    {
    }
}
