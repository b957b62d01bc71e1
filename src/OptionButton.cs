/*
 * Wraps one UI Button as a repair option. SetButton stores the road type and sprite and adds the
 * click listener, but the button stays invisible until ActivateButton applies the sprite. A click
 * hides any tutorial page, requests the repair through InGameUI, then resets the button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class OptionButton
{
    [SerializeField]
    private Button _button;

    [HideInInspector]
    public RoadType Type;

    private Sprite _buttonSprite;

    private Image _image;

    private InGameUI _ui;

    /// <summary>
    /// A button counts as taken once a sprite is assigned, even before it is shown.
    /// </summary>
    public bool IsActive => _buttonSprite != null;

    public void ResetButton()
    {
        _button.interactable = false;
        if (!_image)
        {
            _image = _button.GetComponent<Image>();
        }
        _image.sprite = _buttonSprite = null;
        _image.color = Color.clear;
        // Removing listeners here means a reset button keeps only the listener from its next
        // SetButton.
        _button.onClick.RemoveAllListeners();
    }

    public void SetButton(RoadType type, InGameUI ui, Sprite image, TutorialUI tutorial = null)
    {
        Type = type;
        if (!_image)
        {
            _image = _button.GetComponentInChildren<Image>();
        }
        _buttonSprite = image;
        _ui = ui;
        // The tutorial is closed first so time resumes before the repair runs.
        _button.onClick.AddListener(delegate { if (tutorial) tutorial.HideUIAndContinue(); _ui.RepairButtonClick(type); ResetButton(); });
    }

    public void ActivateButton()
    {
        // Buttons with no assigned option stay hidden and non-interactable.
        if (_buttonSprite == null)
            return;
        _image.sprite = _buttonSprite;
        _image.color = Color.white;
        _button.interactable = true;
    }

    public void SetPosition(int position)
    {
        _button.transform.SetSiblingIndex(position);
    }
}
