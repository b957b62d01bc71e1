/*
 * Checks the tutorial that a name with no stored round count gets, and checks pausing. Three
 * tutorial levels of one, two and three rows each stop time after a while and show a page, then
 * resume on the right option. Dying during them starts the tutorial over without storing a round
 * count. Pausing freezes the player until Resume, and Menu leaves with time running again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : Game
{
    /// <summary>
    /// Writes each row as its left type, a bar, then its right type, in row order.
    /// </summary>
    private static string RowTypes() => string.Join(" ", Rows().Select(r => $"{r.LeftType}|{r.RightType}"));

    private static int FramesUntilTimeStops()
    {
        int frames = 0;
        // Counts 1/60 s frames until something sets timeScale to 0, giving up after 600 frames,
        // about 10 s.
        for (; Time.timeScale > 0 && frames < 600; frames++)
        {
            Do("wait 0.0167");
        }
        return frames;
    }

    private static bool AtEtap() => WaitFor(() => Find<Animator>("Player").state.StartsWith("Etap"));

    [Fact]
    public void ANewNamePlaysThreeTutorialLevels()
    {
        Play("Zoe");
        Assert.Equal("Road|Bridge", RowTypes());
        // About 2 s of play, 119 frames of 0.0167 s, pass before the first page stops time.
        Assert.InRange(FramesUntilTimeStops(), 118, 120);
        Assert.Equal("Page1", Find<Image>("Tutorial").sprite.name);
        Do("click " + Options(RoadType.Road).Single());
        Assert.Null(Find<Image>("Tutorial").sprite);
        Assert.Equal(1, Time.timeScale);
        Assert.Contains(Tiles(), t => t.CurrentRow == 0 && t.CurrentPosition == Track.Left && t.IsRepaiered);

        Assert.True(WaitFor(() => Rows().Count == 2) && AtEtap());
        Assert.Equal("Tunnel|Road Road|Road", RowTypes());
        // About 3.5 s, 210 frames, pass before the second page.
        Assert.InRange(FramesUntilTimeStops(), 209, 211);
        Assert.Equal("Page2", Find<Image>("Tutorial").sprite.name);
        Do("click " + Options(RoadType.Tunnel).Single(), "click " + Options(RoadType.Road).Single());
        Assert.Equal(2, LevelTiles().Count(t => t.IsRepaiered));

        Assert.True(WaitFor(() => Rows().Count == 3) && AtEtap());
        FramesUntilTimeStops();
        Assert.Equal("Page3", Find<Image>("Tutorial").sprite.name);
        RepairAll();

        Assert.True(WaitFor(() => Stage() == 4) && AtEtap());
        // The first level after the tutorial keeps three rows and three live options, with no page
        // and time running.
        Assert.Equal(3, Rows().Count);
        Assert.Equal(3, Object.FindObjectsOfType<Button>().Count(b => b.interactable && b.name.StartsWith("Option")));
        Assert.Null(Find<Image>("Tutorial").sprite);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void DyingInTheTutorialStartsItAgain()
    {
        Play("Zoe");
        RepairAll();
        // Level 2 wants Tunnel first: Road first repairs the first row and leaves the second one no match.
        Assert.True(WaitFor(() => Rows().Count == 2));
        FramesUntilTimeStops();
        Do("click " + Options(RoadType.Road).Single(), "click " + Options(RoadType.Tunnel).Single());
        Assert.Equal(new[] { 0 }, LevelTiles().Where(t => t.IsRepaiered).Select(t => t.CurrentRow));
        Assert.True(WaitFor(() => GameObject.Find("PauseUI") != null));
        // Dying in the tutorial stores no round count, so Restart begins the tutorial again at its
        // first level.
        Assert.False(PlayerPrefs.HasKey("Zoe-currentRoundCount"));

        Do("click ResumeRestart");
        Assert.Equal("Road|Bridge", RowTypes());
    }

    [Fact]
    public void PauseFreezesTheGameUntilResumedOrLeft()
    {
        Play("Ann", 0);
        Do("wait 0.5", "click Pause");
        var player = GameObject.Find("Player");
        var position = player.transform.position;
        Assert.Equal(0, Time.timeScale);
        Assert.Null(GameObject.Find("GameUI"));
        Assert.Equal("Resume", Find<Image>("ResumeRestart").sprite.name);
        Do("wait 1");
        // A frozen second leaves the player exactly where it was.
        Assert.Equal(position, player.transform.position);

        Do("click ResumeRestart", "wait 0.5");
        Assert.Null(GameObject.Find("PauseUI"));
        Assert.NotNull(GameObject.Find("GameUI"));
        Assert.Same(player, GameObject.Find("Player"));
        // The same player object carries on forward after Resume.
        Assert.True(player.transform.position.z > position.z);

        Do("click Pause", "click Menu");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
    }
}
