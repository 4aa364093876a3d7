/// <summary>
/// Plays the game's sound effects through AudioManager, only while sound is on in the options.
/// </summary>
public static class SoundHelper
{
    public static void Button()
    {
        Play("Sounds/button");
    }

    public static void GameOver()
    {
        Play("Sounds/game_over");
    }

    public static void Hit()
    {
        Play("Sounds/hit");
    }

    public static void SceneTransition()
    {
        Play("Sounds/scene_transition");
    }

    public static void SingleCoin()
    {
        Play("Sounds/single_coin");
    }

    private static void Play(string path)
    {
        if (GameOptions.Instance.IsSoundOn)
        {
            AudioManager.Instance.PlaySound(path);
        }
    }
}
