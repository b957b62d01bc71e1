/*
 * Checks the main game loop from a set round count. Layout writes every tile as its type, or Etap
 * plus its etap type, ordered by row and then track, so a level's shape can be compared as one
 * string. The tests cover how a start counts and seeds the round, how option clicks repair rows in
 * order, how the player runs level after level or dies on an unrepaired row, how passed tiles are
 * cleared, and what the debug keys add.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests : Game
{
    private static string Layout() => string.Join(" ", Tiles().OrderBy(t => t.CurrentRow).ThenBy(t => t.CurrentPosition)
        .Select(t => t.IsEtap ? "Etap" + t.EtapType : t.Type.ToString()));

    private static Button[] OptionButtons() => Object.FindObjectsOfType<Button>().Where(b => b.name.StartsWith("Option")).ToArray();

    /// <summary>
    /// Single throws unless exactly one tile stands at that row and track.
    /// </summary>
    private static RoadTile Tile(int row, Track track) => Tiles().Single(t => t.CurrentRow == row && t.CurrentPosition == track);

    [Fact]
    public void EachStartCountsTheRoundAndSeedsItsLevel()
    {
        Play("Ann", 1);
        // Starting play adds one to the stored count, so 1 becomes 2.
        Assert.Equal(2, PlayerPrefs.GetInt("Ann-currentRoundCount"));
        var layout = Layout();
        Assert.Equal("Road Tunnel Road Tunnel Tunnel Bridge EtapStraight EtapLeft", layout);
        foreach (var track in new[] { Track.Left, Track.Right })
        {
            // On both tracks the exit point of the row 2 tile meets the entry of the row 3 tile,
            // so the rows join up.
            Assert.True(Vector3.Distance(Tile(2, track).GetPositionsAndType().end, Tile(3, track).GetPositionsAndType().enter) < 1e-4);
        }
        var shown = OptionButtons().Where(b => b.interactable).Select(b => b.GetComponent<Image>().sprite.name).OrderBy(n => n);
        // The three live options all carry the Tunnel sprite, and two other option buttons are off
        // with no sprite.
        Assert.Equal(new[] { "Tunnel", "Tunnel", "Tunnel" }, shown);
        Assert.Equal(2, OptionButtons().Count(b => !b.interactable && b.GetComponent<Image>().sprite == null));

        Do("click Pause", "click Menu");
        // Putting the count back to 1 must rebuild the same layout, so the level is seeded from
        // the round; leaving the count as it is gives another layout.
        PlayerPrefs.SetInt("Ann-currentRoundCount", 1);
        Do("click PlayMenu", "click Play");
        Assert.Equal(layout, Layout());
        Do("click Pause", "click Menu", "click PlayMenu", "click Play");
        Assert.NotEqual(layout, Layout());
    }

    [Fact]
    public void TheRoundCountWrapsAfterFour()
    {
        Play("Ann", 4);
        // A start from 4 stores 0, not 5.
        Assert.Equal(0, PlayerPrefs.GetInt("Ann-currentRoundCount"));
        Assert.Equal("Road Road Bridge Tunnel Road Road EtapLeft EtapRight", Layout());
    }

    [Fact]
    public void OptionsRepairTheRowsInOrder()
    {
        // Round 1 of Ann: Road|Tunnel solved by Tunnel, Road|Bridge by Road, Bridge|Bridge by Bridge.
        Play("Ann", 0);
        var bridge = Options(RoadType.Bridge).Single();
        // Bridge fits row 2 but not row 0, which comes first, so the click repairs nothing and
        // still spends the button.
        Do("click " + bridge);
        Assert.DoesNotContain(Tiles(), t => t.IsRepaiered);
        Assert.False(Find<Button>(bridge).interactable);
        Assert.Null(Find<Image>(bridge).sprite);

        Do("click " + Options(RoadType.Tunnel).Single());
        // Row 0 is Road|Tunnel, so the Tunnel option repairs its right-track tile.
        Assert.True(Tile(0, Track.Right).IsRepaiered);
        Do("click " + Options(RoadType.Road).Single());
        Assert.True(Tile(1, Track.Left).IsRepaiered);
        Assert.Equal(2, Tiles().Count(t => t.IsRepaiered));
    }

    [Fact]
    public void ThePlayerRunsTheRepairedLanesLevelAfterLevel()
    {
        Play("Ann", 0);
        var repaired = new[] { (0, Track.Right), (1, Track.Left), (2, Track.Left) }.Select(x => Tile(x.Item1, x.Item2)).ToArray();
        RepairAll();
        var animator = Find<Animator>("Player");
        var sound = Find<AudioSource>("RoadTiles");
        var states = new List<string>();
        var sounds = new HashSet<string>();
        var played = new HashSet<RoadTile>();
        Assert.True(WaitFor(() =>
        {
            if (states.LastOrDefault() != animator.state) states.Add(animator.state);
            if (sound.isPlaying) sounds.Add(sound.clip.name);
            // Collects each repaired tile whose animator has entered the backwards take while the
            // player runs. A tile already destroyed counts as false and is skipped.
            played.UnionWith(repaired.Where(t => t && t.GetComponent<Animator>().state == "Take 001 Backwards"));
            return animator.state == "EtapLeft";
        }));
        // The player's states follow the solutions of the three rows, Tunnel, Road and Bridge,
        // then the etap at the level's end.
        Assert.Equal(new[] { "Tunnel", "Road", "Bridge", "EtapLeft" }, states);
        Assert.Equal(new[] { "Bridge", "Road", "Tunnel" }, sounds.OrderBy(s => s));
        Assert.Equal(3, played.Count);
        Assert.Equal(3, OptionButtons().Count(b => b.interactable));
        var exit = GameObject.Find("Player").GetComponent<PlayerManager>().Target;
        Assert.Contains(Tiles(), t => t.CurrentRow == 0 && t.transform.position.z > exit.z);
        Assert.True(GameObject.Find("Camera").transform.position.z > 5);

        Assert.True(WaitFor(() => Find<HDAdditionalLightData>("Light1").intensity > 1000, 5));
        Assert.Equal(3500, Find<HDAdditionalLightData>("Light2").intensity);
        Assert.Equal(1.02f, Find<Transform>("Visual").localScale.x, 4);
        // The shader float rises above the value of 1 that it is reset to on restart.
        Assert.True(Find<Renderer>("Visual").material.GetFloat("Vector1_4279E2E5") > 1);

        RepairAll();
        // Each repaired level moves the stage on by one, to 3 and then 4, without the player
        // dying.
        Assert.True(WaitFor(() => Stage() == 3));
        RepairAll();
        Assert.True(WaitFor(() => Stage() == 4));
        Assert.NotEqual("Death", animator.state);
    }

    [Fact]
    public void AnUnrepairedRowKillsThePlayerAndRestartStartsTheNextRound()
    {
        Play("Ann", 1);
        Assert.True(WaitFor(() => Find<Animator>("Player").state == "Death"));
        Assert.True(Find<AudioSource>("DeathSound").isPlaying);
        Assert.False(Find<AudioSource>("LifeNoise").isPlaying);
        Assert.True(Find<CameraManager>("Camera").Stop);
        Assert.True(WaitFor(() => GameObject.Find("PauseUI") != null));
        Assert.True(Find<Image>("Fade").color.a > 0.99f);
        Assert.Equal("Restart", Find<Image>("ResumeRestart").sprite.name);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(126000, Find<HDAdditionalLightData>("Light1").intensity);

        Do("click ResumeRestart");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        // Play stored 2; Restart loads Game afresh and counts again, giving 3, with time running.
        Assert.Equal(3, PlayerPrefs.GetInt("Ann-currentRoundCount"));
        Assert.Equal(1, Time.timeScale);
        var disort = Find<Renderer>("Visual").material;
        Assert.Equal(1, disort.GetFloat("Vector1_4279E2E5"));
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), disort.GetColor("Color_B5F50273"));
    }

    [Fact]
    public void TilesAndPickupsBehindTheCameraAreDestroyed()
    {
        Play("Ann", 0);
        var firstRow = Tiles().Where(t => t.CurrentRow == 0).ToArray();
        var pickups = Object.FindObjectsOfType<LevelUp>();
        RepairAll();
        // Destroyed entries test false, so this waits until every first-row tile is gone.
        Assert.True(WaitFor(() => !firstRow.Any(t => t)));
        Assert.True(GameObject.Find("Camera").transform.position.z > firstRow[0].transform.position.z);
        RepairAll();
        Assert.True(WaitFor(() => !pickups.Any(p => p) && Stage() == 3));

        // A level drawn at the start point lies behind the camera now: its tiles go, and leave RepairManager.
        Do("key Space", "wait 0.1");
        Assert.DoesNotContain(Tiles(), t => t.transform.position.z < 10);
        Assert.Empty(LevelTiles());
    }

    [Fact]
    public void DebugKeysDrawALevelAndAddARow()
    {
        Play("Ann", 0);
        // The private _options array is read once here; its entries are checked again after the
        // keys.
        var options = Field<OptionButton[]>(Object.FindObjectsOfType<InGameUI>()[0], "_options");
        Do("key Space", "wait 0.1");
        // Space draws a new level: stage 2 and 16 tiles in all, of which RepairManager holds the
        // new 8, with three live options.
        Assert.Equal(2, Stage());
        Assert.Equal(16, Tiles().Length);
        Assert.Equal(8, LevelTiles().Count);
        Assert.Equal(3, options.Count(o => o.IsActive));

        Do("key Return", "wait 0.1", "key Space", "wait 0.1");
        // Return adds a row, so the next level drawn by Space has 10 tiles, two more, and four
        // live options.
        Assert.Equal(10, LevelTiles().Count);
        Assert.Equal(4, options.Count(o => o.IsActive));
    }
}
