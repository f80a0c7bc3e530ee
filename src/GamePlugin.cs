public class GamePlugin
{
    // The upper bound is excluded.
    public static int Random(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }
}
