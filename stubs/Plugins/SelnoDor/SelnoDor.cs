// Stand-in for the SelnoDor namespace, which Dragon1..5.cs import but do not use.
namespace SelnoDor
{
    internal class Placeholder
    {
    }
}
