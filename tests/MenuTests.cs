/*
 * Checks the menu scene: the panel buttons, the volume sliders with their mixer levels and saved
 * values, the rule that play needs a name, quitting a run, and the single music object that
 * outlives scene loads.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game
{
    [Fact]
    public void MainMenuButtonsSwitchPanels()
    {
        Assert.NotNull(GameObject.Find("MainMenu"));
        Assert.Null(GameObject.Find("SettingsMenu"));
        Assert.Null(GameObject.Find("PlayPanel"));
        Do("click Settings");
        Assert.NotNull(GameObject.Find("SettingsMenu"));
        Assert.Null(GameObject.Find("MainMenu"));
        Do("click BackSettings", "click PlayMenu");
        Assert.NotNull(GameObject.Find("PlayPanel"));
        Assert.Null(GameObject.Find("MainMenu"));
        Do("click BackPlay");
        Assert.NotNull(GameObject.Find("MainMenu"));
        Assert.Null(GameObject.Find("PlayPanel"));
    }

    [Fact]
    public void VolumeSlidersSetTheMixerAndAreKept()
    {
        Do("click Settings");
        Assert.Equal(100, Find<Slider>("MusicVolume").value);
        Assert.Equal(100, Find<Slider>("SoundVolume").value);
        // Both mixer groups start at 0 while the sliders show 100.
        Assert.Contains("Mixer Music 0 Sound 0", Do("show"));
        Do("slide MusicVolume 40", "slide SoundVolume 70");
        Assert.Equal(40, PlayerPrefs.GetInt("Music"));
        Assert.Equal(70, PlayerPrefs.GetInt("Sound"));
        Scenes.Mixer.GetFloat("Music", out var music);
        Scenes.Mixer.GetFloat("Sound", out var sound);
        // The points 100 to 0, 70 to -9 and 40 to -18 lie on one line of 0.3 per slider step; the
        // last argument is the number of decimal places compared.
        Assert.Equal(-18, music, 3);
        Assert.Equal(-9, sound, 3);

        // Starting again without clearing prefs must read the saved 40 and 70 back into the
        // sliders.
        Program.Start();
        Do("click Settings");
        Assert.Equal(40, Find<Slider>("MusicVolume").value);
        Assert.Equal(70, Find<Slider>("SoundVolume").value);
    }

    [Fact]
    public void PlayNeedsANameAndKeepsIt()
    {
        // An empty name leaves the menu scene in place and saves no name.
        Play("");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.False(PlayerPrefs.HasKey("PlayerName"));
        Do("type Ann", "click Play");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("Ann", PlayerPrefs.GetString("PlayerName"));
        Do("click Pause", "click Menu", "click PlayMenu");
        Assert.Equal("Ann", Find<InputField>("Name").text);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        var output = new StringWriter();
        // Nothing is written at all, so the show command after Quit produces no output.
        Program.Run(new StringReader("click Quit\nshow\n"), output);
        Assert.Equal("", output.ToString());
    }

    [Fact]
    public void OneMusicLivesAcrossSceneLoads()
    {
        var music = Object.FindObjectsOfType<DontDestroy>().Single();
        Play("Ann");
        // The music object is the same instance after loading Game and then Menu, and it is still
        // playing.
        Assert.Same(music, Object.FindObjectsOfType<DontDestroy>().Single());
        Do("click Pause", "click Menu");
        Assert.Same(music, Object.FindObjectsOfType<DontDestroy>().Single());
        Assert.True(music.GetComponent<AudioSource>().isPlaying);
    }
}
