/*
 * Drives the main menu. Start writes default volumes of 100 when none are saved, loads them into
 * the sliders and the mixer, and fills in the saved player name. The slider handlers save and
 * apply volume. The panel buttons switch between the main, settings and play panels. The play
 * button stores the name and loads the play scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Audio;

public class MenuUI : MonoBehaviour
{
    [SerializeField]
    private String _playSceneName;

    [SerializeField]
    private GameObject _mainMenu;

    [SerializeField]
    private GameObject _settingsMenu;

    [SerializeField]
    private GameObject _playMenu;

    [SerializeField]
    private Slider _musicSlider;

    [SerializeField]
    private Slider _soundSlider;

    [SerializeField]
    private AudioMixer _audioMixer;

    [SerializeField]
    private InputField _inputField;

    void Start()
    {
        // Turns on SRP batching for the scriptable render pipeline when the menu starts.
        UnityEngine.Rendering.GraphicsSettings.useScriptableRenderPipelineBatching = true;
        if (!PlayerPrefs.HasKey("Music"))
        {
            PlayerPrefs.SetInt("Music", 100);
        }
        if (!PlayerPrefs.HasKey("Sound"))
        {
            PlayerPrefs.SetInt("Sound", 100);
        }

        _musicSlider.value = PlayerPrefs.GetInt("Music");
        _soundSlider.value = PlayerPrefs.GetInt("Sound");
        // Slider 0–100 maps linearly to −30…0 dB; 100 gives 0 dB, 50 gives −15 dB, 0 gives −30 dB.
        // The mixer must expose parameters named "Music" and "Sound".
        _audioMixer.SetFloat("Music", Mathf.Lerp(-30, 0, _musicSlider.value / 100));
        _audioMixer.SetFloat("Sound", Mathf.Lerp(-30, 0, _soundSlider.value / 100));

        if (PlayerPrefs.HasKey("PlayerName"))
        {
            _inputField.text = PlayerPrefs.GetString("PlayerName");
        }
    }

    public void ChangeMusicVolume()
    {
        // The slider value is cast to int, so fractional slider values are truncated before
        // saving.
        PlayerPrefs.SetInt("Music", (int)_musicSlider.value);
        _audioMixer.SetFloat("Music", Mathf.Lerp(-30, 0, _musicSlider.value/100));
    }

    public void ChangeSoundVolume()
    {
        PlayerPrefs.SetInt("Sound", (int)_soundSlider.value);
        _audioMixer.SetFloat("Sound", Mathf.Lerp(-30, 0, _soundSlider.value / 100));
    }

    public void PlayMenuButton()
    {
        _mainMenu.SetActive(false);
        _playMenu.SetActive(true);
    }

    public void PlayButton()
    {
        // With an empty name the play scene does not load.
        if (string.IsNullOrEmpty(_inputField.text))
            return;

        // The name is saved before loading because the game scene builds per-player keys from
        // "PlayerName".
        PlayerPrefs.SetString("PlayerName", _inputField.text);
        SceneManager.LoadScene(_playSceneName);
    }

    public void SettingsMenuButton()
    {
        _mainMenu.SetActive(false);
        _settingsMenu.SetActive(true);
    }

    public void BackSettingsMenuButton()
    {
        _settingsMenu.SetActive(false);
        _mainMenu.SetActive(true);
    }

    public void BackPlayMenuButton()
    {
        _playMenu.SetActive(false);
        _mainMenu.SetActive(true);
    }

    public void QuitButton()
    {
        Application.Quit();
    }
}
