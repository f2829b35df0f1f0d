/*
 * Controls one menu screen. Turning it on enables its canvas, its first child, an optional
 * background and an optional ControlMapper, makes its Selectables interactable, and selects either
 * the top Selectable or the one selected last time. A submenu opened from another turns that
 * parent off and remembers it, so Back turns this one off and reopens the parent with its earlier
 * selection. While the menu is on, any UI input made with nothing selected selects the top
 * Selectable again.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using System;
using UnityEngine.EventSystems;
using Rewired.UI.ControlMapper;

public class SubMenu : MonoBehaviour
{
    public MenuBackground background;
    public bool controlControlMapper;

    bool _isOn;
    /// <summary>
    /// The menu that opened this one. Back clears it, so a second Back does not reopen the parent.
    /// </summary>
    SubMenu _superMenu;
    Canvas _canvas;
    Selectable[] _selectables;
    Selectable _lastSelected;
    ControlMapper _controlMapper;

    public event System.Action onTurnOn, onTurnOnLate, onTurnOff;

    Selectable topSelectable
    {
        get
        {
            // GetComponentInChildren returns the first active Selectable in hierarchy order,
            // including one on this object.
            return GetComponentInChildren<Selectable>();
        }
    }

    void Awake()
    {
        _canvas = GetComponent<Canvas>();
        _selectables = GetComponentsInChildren<Selectable>();

        if (controlControlMapper)
        {
            _controlMapper = FindObjectOfType<ControlMapper>();
            // Closing the ControlMapper screen acts the same as calling Back.
            _controlMapper.onScreenClosed += _controlMapper_onScreenClosed;
        }

        // Every submenu starts hidden and shows only once TurnOn is called.
        TurnOff();
    }

    void Return()
    {
        // Passing false makes the parent select its last selected item again instead of its top
        // one.
        TurnOn(_superMenu, false);
    }

    public void TurnOn(SubMenu superMenu = null, bool selectTopSelectable = true)
    {
        // Inactive children are included because the first child is still inactive from TurnOff.
        // This lets the Selectables under it be made interactable below.
        _selectables = GetComponentsInChildren<Selectable>(true);
        _superMenu = superMenu;

        if (_superMenu)
        {
            // The parent is turned off before anything here changes the selection, so its TurnOff
            // records what was selected in it.
            _superMenu.TurnOff();
        }

        transform.GetChild(0).gameObject.SetActive(true);

        onTurnOn?.Invoke();

        foreach (Selectable selectable in _selectables)
        {
            selectable.interactable = true;
        }

        if (background)
        {
            background.gameObject.SetActive(true);
        }

        if (controlControlMapper)
        {
            _controlMapper.Open();
        }

        _canvas.enabled = true;

        // Select top selectable
        if (selectTopSelectable || !_lastSelected || !_lastSelected.gameObject.activeSelf)
        {
            Selectable topSelectable = this.topSelectable;

            if (topSelectable)
            {
                topSelectable.Select();
            }
        }
        else
        {
            _lastSelected.Select();
        }

        _isOn = true;
        // onTurnOnLate fires after the selection is made. onTurnOn fires earlier, before the
        // Selectables are made interactable.
        onTurnOnLate?.Invoke();
    }

    public void Back()
    {
        TurnOff();

        if (_superMenu)
        {
            _superMenu.Return();
            _superMenu = null;
        }
    }

    public void TurnOff()
    {
        // Save last selected 'Selectable'
        if (EventSystem.current && EventSystem.current.currentSelectedGameObject)
        {
            // The stored value is null when the selected object has no Selectable on itself.
            _lastSelected = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
        }

        if (background)
        {
            background.gameObject.SetActive(false);
        }

        if (controlControlMapper)
        {
            _controlMapper.Close(true);
        }

        _canvas.enabled = false;
        _isOn = false;

        foreach (Selectable selectable in _selectables)
        {
            // The null check skips Selectables destroyed since they were collected.
            if (selectable)
            {
                selectable.interactable = false;
            }
        }

        onTurnOff?.Invoke();

        // The first child is deactivated last, after onTurnOff listeners have run.
        transform.GetChild(0).gameObject.SetActive(false);
    }

    void Update()
    {
        if (!_isOn)
        {
            return;
        }

        // The alreadySelecting check avoids calling Select while the EventSystem is already
        // changing selection.
        if (EventSystem.current && !EventSystem.current.currentSelectedGameObject && !EventSystem.current.alreadySelecting && InputModifier.GetAnyUiInput())
        {
            Selectable topSelectable = this.topSelectable;
            if (topSelectable)
            {
                topSelectable.Select();
            }
        }
    }

    void _controlMapper_onScreenClosed()
    {
        Back();
    }
}
