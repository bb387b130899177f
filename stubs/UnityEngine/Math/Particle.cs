// Stand-in for Unity's legacy UnityEngine.Particle struct (only declared as list items in two emitters).
namespace UnityEngine
{
    public struct Particle
    {
    }
}
