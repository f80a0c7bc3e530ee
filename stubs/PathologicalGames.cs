// Stand-in for PathologicalGames (a pooling library): only a using names it.
namespace PathologicalGames
{
    internal static class Namespace { }
}
