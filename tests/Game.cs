using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program afresh for each test and drives it with its own commands.</summary>
public abstract class Game
{
    protected Game()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Program.Start();
    }

    protected static string Do(params string[] commands) => string.Concat(commands.Select(Program.Command));

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    /// <summary>Plays from the menu under a name; a round count skips the tutorial.</summary>
    protected static void Play(string name, int? round = null)
    {
        if (round != null)
        {
            PlayerPrefs.SetInt(name + "-currentRoundCount", round.Value);
        }
        Do("click PlayMenu", "type " + name, "click Play");
    }

    protected static List<RoadRow> Rows() => Field<List<RoadRow>>(Object.FindObjectsOfType<RoadBuilder>()[0], "_rows");

    protected static int Stage() => Object.FindObjectsOfType<RoadBuilder>()[0]._currentStage;

    protected static RoadTile[] Tiles() => Object.FindObjectsOfType<RoadTile>();

    /// <summary>The tiles that RepairManager holds: those of the level drawn last.</summary>
    protected static List<RoadTile> LevelTiles() => Field<List<RoadTile>>(Object.FindObjectsOfType<RepairManager>()[0], "_tiles");

    /// <summary>The names of the shown option buttons whose sprite is that type.</summary>
    protected static IEnumerable<string> Options(RoadType type) =>
        Object.FindObjectsOfType<Button>().Where(b => b.interactable && b.GetComponent<Image>()?.sprite?.name == type.ToString()).Select(b => b.name);

    /// <summary>Waits for the buttons of the level, then clicks the solution of every row in row order.</summary>
    protected static void RepairAll()
    {
        WaitFor(() => Options(Rows()[0].Solution).Any());
        foreach (var row in Rows())
        {
            Do("click " + Options(row.Solution).First());
        }
    }

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    protected static bool WaitFor(System.Func<bool> condition, float seconds = 30)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++)
        {
            Do("wait 0.0167");
        }
        return condition();
    }
}
