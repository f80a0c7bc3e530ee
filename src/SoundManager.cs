/// <summary>
/// Keeps the sound switch as a static flag, set through the shared instance.
/// </summary>
public class SoundManager
{
    public static bool SoundEnable = true;
    public static SoundManager Instance = new SoundManager();

    public void setSoundState(bool state)
    {
        SoundEnable = state;
    }
}
