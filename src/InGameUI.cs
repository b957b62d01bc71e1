/*
 * Runs the in-game interface. It fills shuffled repair option buttons with road types, reveals
 * them, and sends clicks to RepairManager. It also handles pause, resume, restart and return to
 * menu. Tutorial flags change the reveal timing: after ShowTutorialUI, the next ShowButtons waits
 * 3.5 s, then shows the buttons and a tutorial page. Pausing sets Time.timeScale to 0, and every
 * exit path sets it back to 1.
 */
using UnityEngine;
using System.Linq;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InGameUI : MonoBehaviour
{
    [SerializeField]
    private OptionButton[] _options;

    [SerializeField]
    private RepairManager _repairManager;

    [SerializeField]
    private String _menuSceneName;

    [SerializeField]
    private GameObject _gameUI;

    [SerializeField]
    private GameObject _pauseUI;

    [SerializeField]
    private Image _resumeRestartImage;

    [SerializeField]
    private Sprite _resumeSprite;

    [SerializeField]
    private Sprite _restartSprite;

    [SerializeField]
    private Sprite _tunnel;

    [SerializeField]
    private Sprite _road;

    [SerializeField]
    private Sprite _bridge;

    [SerializeField]
    private TutorialUI _tutorialUI;

    private System.Random _rnd = new System.Random();

    private bool _isPlayerDied;

    private bool _showButtonsFirstWait = true;

    private bool _showTutorialAfterButtonsAppear = false;

    private bool _inTutorial = false;

    public void AddNewOption(RoadType option, bool tutorial = false)
    {
        // A random sort key reshuffles the buttons, so the first free button and the screen order
        // both change each time. First throws when every button already holds an option.
        _options = _options.OrderBy(x => _rnd.Next()).ToArray();
        _options.First(x => !x.IsActive)
            .SetButton(
                option,
                this,
                option == RoadType.Bridge ? _bridge : option == RoadType.Road ? _road : _tunnel, 
                tutorial? _tutorialUI : null);
        // Sibling indices follow the shuffled array, so the layout matches the new order.
        for (int i = 0; i < _options.Length; i++)
        {
            _options[i].SetPosition(i);
        }
    }

    public void ShowTutorialUI()
    {
        _inTutorial = _showTutorialAfterButtonsAppear = true;
    }

    public void ShowButtonsDelayed(float seconds)
    {
        // Clearing the flag here lets the delayed ShowButtons call skip the extra tutorial wait
        // and reveal the buttons.
        _showButtonsFirstWait = false;
        Invoke("ShowButtons", seconds);
    }

    public void ShowButtons()
    {
        // On the first call of a tutorial round, the reveal is postponed by 3.5 s and nothing is
        // shown yet.
        if (_showTutorialAfterButtonsAppear && _showButtonsFirstWait)
        {
            ShowButtonsDelayed(3.5f);
            _showButtonsFirstWait = false;
            return;
        }
        for (int i = 0; i < _options.Length; i++)
        {
            _options[i].ActivateButton();
        }
        // The tutorial page opens after the buttons are active; both flags are then reset for the
        // next round.
        if (_showTutorialAfterButtonsAppear)
        {
            _tutorialUI.ShowUI();
            _showTutorialAfterButtonsAppear = false;
            _showButtonsFirstWait = true;
            return;
        }
        // The next plain reveal after a tutorial round ends tutorial mode.
        if (_inTutorial)
        {
            _inTutorial = false;
        }
    }

    public void ClearOptions()
    {
        for (int i = 0; i < _options.Length; i++)
        {
            _options[i].ResetButton();
        }
    }

    public void RepairButtonClick(RoadType type)
    {
        _repairManager.Repair(type);
    }

    public void PauseGame(bool isPlayerDied)
    {
        Time.timeScale = 0;
        _isPlayerDied = isPlayerDied;
        _gameUI.SetActive(false);
        _pauseUI.SetActive(true);
        _resumeRestartImage.sprite = isPlayerDied ? _restartSprite : _resumeSprite;
        // A death during the tutorial removes this player's saved round count, with a key such as
        // "Ann-currentRoundCount".
        if (_isPlayerDied && _inTutorial)
        {
            PlayerPrefs.DeleteKey(PlayerPrefs.GetString("PlayerName") + "-currentRoundCount");
        }
    }

    public void RestartResumeGame()
    {
        Time.timeScale = 1;
        // After a death the active scene is reloaded; otherwise the pause panel is swapped back
        // for the game UI.
        if (_isPlayerDied)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        else
        {
            _pauseUI.SetActive(false);
            _gameUI.SetActive(true);
        }

    }

    public void BackToMenu()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(_menuSceneName);
    }
}
