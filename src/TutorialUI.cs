/*
 * Shows tutorial pages in order, freezing time for each, and unfreezes on dismissal.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialUI : MonoBehaviour
{
    [SerializeField]
    private Image _tutorialImage;

    [SerializeField]
    private Sprite[] _tutorialImages;

    private int _currentPageNumber;

    private void Start()
    {
        _tutorialImage.sprite = null;
        _tutorialImage.color = Color.clear;
    }

    public void ShowUIDelayed(float seconds)
    {
        Invoke("ShowUI", seconds);
    }

    public void ShowUI()
    {
        // Each call advances one page; calls beyond the sprite count throw.
        _tutorialImage.sprite = _tutorialImages[_currentPageNumber++];
        _tutorialImage.color = Color.white;
        Time.timeScale = 0;
    }

    public void HideUIAndContinue()
    {
        // Acts only while the game is frozen, so clicks during normal play leave time untouched.
        if (Time.timeScale > 0.1f)
            return;

        Time.timeScale = 1;
        _tutorialImage.sprite = null;
        _tutorialImage.color = Color.clear;
    }
}
