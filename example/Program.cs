using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine's part only. It lays out the Splash scene (a GameObject with
/// SplashController), runs frames until the game leaves it, and prints what the game read.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.SceneLoaded = name =>
        {
            if (name == "Splash")
            {
                new GameObject("SplashController").AddComponent<SplashController>();
            }
        };
        SceneManager.LoadScene("Splash");
        for (int i = 0; i < 600 && SceneManager.GetActiveScene().name == "Splash"; i++)
        {
            Host.Frame();
        }

        var stars = GameRecord.ChapterInfos.Sum(c => GameRecord.StarInfo.GetChapterStar(c.id));
        Console.WriteLine("Data folder: " + Application.persistentDataPath);
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("Chapters: " + GameRecord.ChapterInfos.Count + ", levels: " + GameRecord.MaxLevelCount
            + " (tutorial " + GameRecord.TutorialLevelCount + ")");
        Console.WriteLine("Current level: " + GameRecord.CurrentLevel + ", max passed level: " + GameRecord.MaxPassedLevel);
        Console.WriteLine("Coins: " + GameRecord.CoinsVolume + ", stars: " + stars);
        Console.WriteLine("First launch: " + UserStrategy.IsFirstLaunch());
        PlayerPrefs.Save();
    }
}
