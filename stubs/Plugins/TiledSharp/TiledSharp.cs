// Stand-in for the TiledSharp namespace, which MapManager.cs imports but does not use.
namespace TiledSharp
{
    internal class Placeholder
    {
    }
}
