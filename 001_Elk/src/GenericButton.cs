/*
 * A menu button whose inspector-chosen ButtonType decides what a click does: resume, quit, reload,
 * open or leave submenus, load or clear save files, set the language or load a scene. Awake finds
 * the enclosing SubMenu and hooks UpdateVisible to its onTurnOn, so each time that menu opens the
 * button shows or hides itself by release-build, build-config and new-game or save-slot rules.
 * Update re-runs UpdateVisible on each change of the Button from non-interactable to interactable,
 * and turns BUI presses into clicks for back buttons. Click applies the lock and cooldown checks,
 * then either runs DoThing at once or, when doSave is set, saves first through SaveThenDoThingCr.
 */
using System.Collections;
using DG.Tweening;
using EasyBuild;
using Rewired;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GenericButton : MonoBehaviour, IMoveHandler
{
	public enum ButtonType
	{
		resume,
		exit,
		restart,
		continueGame,
		startFromDebugSnapshot,
		exitToTitle,
		openSubMenu,
		back,
		loadSaveFile,
		language,
		scene,
		startFromSpecificSnapshot,
		eraseAllData,
		clearSaveFile,
		buttonMapping,
	}

	public enum HideOn
	{
		none,
		newGame,
		notNewGame,
		fileNew,
		fileNotNew,
	}

	public ButtonType buttonType;
	/// <summary>
	/// Odin draws each ShowIf field only while buttonType has the named value; DoThing reads
	/// saveFileNum, clearSaveFileNum, language, sceneName and snapshot only in that value's case.
	/// </summary>
	[ShowIfAttribute("buttonType", ButtonType.openSubMenu)]
	public SubMenu subMenuToOpen;
	[ShowIfAttribute("buttonType", ButtonType.loadSaveFile)]
	public int saveFileNum;
	[ShowIfAttribute("buttonType", ButtonType.clearSaveFile)]
	public int clearSaveFileNum;

	[ShowIfAttribute("buttonType", ButtonType.language)]
	public Language language;
	[ShowIfAttribute("buttonType", ButtonType.scene)]
	public string sceneName;
	[ShowIfAttribute("buttonType", ButtonType.startFromSpecificSnapshot)]
	public Snapshot snapshot;

	[ShowIfAttribute("buttonType", ButtonType.buttonMapping)]
	public string buttonMap;

	/// <summary>
	/// Outside developer or editor runs this hides the button, unless showAnywayIfCodeIsUsed is set
	/// and a cheat code was used; either way the later visibility rules are skipped.
	/// </summary>
	public bool removeInReleaseBuild;
	[ShowIfAttribute("removeInReleaseBuild")]
	public bool showAnywayIfCodeIsUsed;
	/// <summary>
	/// Minimum unscaled seconds between accepted clicks. Example: cooldown 0.5 with the last click
	/// at 10.0 means a click at 10.3 is ignored, since 10.3 &lt; 10.5.
	/// </summary>
	public float cooldown;
	public bool doSave;
	public HideOn hideOn;
	/// <summary>
	/// Index into ProgressLoaderSaver.progresses, read only when hideOn matches; it must be a valid
	/// slot index.
	/// </summary>
	[ShowIfAttribute("hideOn", HideOn.fileNew)]
	public int fileNewCheckNew;
	[ShowIfAttribute("hideOn", HideOn.fileNotNew)]
	public int fileNewCheckNotNew;
	public bool disableDuringSaving;

	private SubMenu _subMenu;
	private Button _button;
	/// <summary>
	/// Last interactable state seen by Update, used to detect the moment the Button becomes
	/// interactable again.
	/// </summary>
	private bool _interactable;

	/// <summary>
	/// Starts at 0, so clicks are ignored until cooldown seconds of unscaled time have passed.
	/// </summary>
	private float _lastClickTime;
	private ElkBuildParameter _elkBuildConfig;

	private void Awake()
	{
		// Subscribing in Awake and unsubscribing in OnDestroy keeps the handler alive while the
		// object is inactive, which lets a hidden button be switched back on by a later menu
		// opening.
		_subMenu = GetComponentInParent<SubMenu>();
		if (_subMenu)
		{
			_subMenu.onTurnOn += this.UpdateVisible;
		}

		_button = GetComponent<Button>();
		// Read by UpdateVisible to decide whether exit and restart buttons appear.
		_elkBuildConfig = CustomBuildParameters.GetCurrent<ElkBuildParameter>();
	}

    private void OnDestroy()
    {
		if (_subMenu)
		{
			_subMenu.onTurnOn -= this.UpdateVisible;
		}
    }

    /// <summary>
    /// Rules run in order: release-build, then button-type build flags, then hideOn; the first rule
    /// that hides deactivates the object and returns.
    /// </summary>
    private void UpdateVisible()
	{
		if (this.removeInReleaseBuild && !DebugControls.isDeveloperOrEditor)
		{
			if (!this.showAnywayIfCodeIsUsed || !CheatCodeManager.codeWasUsed)
			{
				this.gameObject.SetActive(false);
			}

			return;
		}

		switch (buttonType)
		{
			case ButtonType.exit:
				if (_elkBuildConfig.removeExitInMenu)
				{
					this.gameObject.SetActive(false);
					return;
				}

				break;
			case ButtonType.restart:
				if (!_elkBuildConfig.showcaseResetInMenu)
				{
					this.gameObject.SetActive(false);
					return;
				}

				break;
		}

		switch (this.hideOn)
		{
			case HideOn.newGame:
				if (ProgressLoaderSaver.isNewGame)
				{
					this.gameObject.SetActive(false);
					return;
				}

				break;
			case HideOn.notNewGame:
				if (!ProgressLoaderSaver.isNewGame)
				{
					this.gameObject.SetActive(false);
					return;
				}

				break;
			case HideOn.fileNew:
				// A fileNew button is hidden when its slot holds no progress yet; fileNotNew below
				// is the reverse.
				if (ProgressLoaderSaver.progresses[this.fileNewCheckNew].isNew)
				{
					this.gameObject.SetActive(false);
					return;
				}

				break;
			case HideOn.fileNotNew:
				if (!ProgressLoaderSaver.progresses[this.fileNewCheckNotNew].isNew)
				{
					this.gameObject.SetActive(false);
					return;
				}

				break;
		}

		// Reached only when no rule hid the button, so one hidden on an earlier opening shows
		// again.
		this.gameObject.SetActive(true);
	}

    private void Update()
	{
		if (this.disableDuringSaving)
		{
			// Re-evaluated every frame, so the button becomes usable as soon as the save icon goes
			// away.
			this._button.interactable = !SaveIcon.instance.IsVisible;
		}

		if (_button.interactable)
		{
			if (!_interactable) 
			{
				this.UpdateVisible();
				_interactable = true;
			}

			// Back buttons also respond to BUI; Click still applies its lock and cooldown checks.
			if (this.buttonType == ButtonType.back && ReInput.players.GetPlayer(0).GetButtonDown("BUI"))
			{
				this.Click();
			}
		}
		else
		{
			if (_interactable)
			{
				_interactable = false;
			}
		}
	}

	public void Click()
	{
		// A menu lock, such as the one SaveThenDoThingCr holds, blocks clicks unless the pause
		// lock is also set, as it is while the game is paused.
		if (LockManager.CheckLock(LockManager.LockType.menu) && !LockManager.CheckLock(LockManager.LockType.pause))
		{
			return;
		}

		if (Time.unscaledTime < _lastClickTime + this.cooldown)
		{
			return;
		}

		// Stamped before the action so repeat clicks during a save fall inside the cooldown.
		_lastClickTime = Time.unscaledTime;

		if (this.doSave)
		{
			this.StartCoroutine(SaveThenDoThingCr());
		}
		else
		{
			this.DoThing();
		}
	}

	private IEnumerator SaveThenDoThingCr()
	{
		// Runs before saving; for resume it hides the pause canvas at once.
		this.DoThingBeforeSave();

		// The key comes from this button's string form, so the same string sets and removes the
		// lock.
		string menuLock = $"{this}" + "menuLock";
		LockManager.SetLock(menuLock, LockManager.LockType.menu);

		if (buttonType == ButtonType.back)
		{
			// Don't wait before transitioning back to runtime game
			PlayerPrefsManager.Save();
		}
		else
		{
			yield return PlayerPrefsManager.Save();
		}
		
		// Realtime wait, so it still ends while Time.timeScale is 0 during pause.
		yield return new WaitForSecondsRealtime(0.01f);
		LockManager.Unlock(menuLock);
		this.DoThing();
	}
	
	private void DoThingBeforeSave()
	{
		switch (this.buttonType)
		{
			case (ButtonType.resume):
				Pause.instance.LockForUnpause();
				break;
		}
	}

	/// <summary>
	/// Every case except buttonMapping plays a menu sound before its action.
	/// </summary>
	private void DoThing()
	{
		switch (this.buttonType)
		{
			case (ButtonType.resume):
			{
				Audio.Event("menu_select");
				Audio.Event("menu_music_stop");
				Pause.instance.DoPause(false);
				break;
			}
			case (ButtonType.exit):
			{
				Audio.Event("menu_back");
				Application.Quit();
				break;
			}
			case (ButtonType.restart):
			{
				Audio.Event("menu_select");
				// Unpauses first so the reload starts at normal time scale.
				Pause.instance.DoPause(false);
				StartManager.instance.ReloadFromDebugSnapshot();
				break;
			}
			case (ButtonType.continueGame):
			{
				Audio.Event("menu_select");
				StartManager.instance.ReloadFromCurrentSaveFile();
				break;
			}
			case (ButtonType.startFromDebugSnapshot):
			{
				Audio.Event("menu_select");
				StartManager.instance.ReloadFromDebugSnapshot();
				break;
			}
			case (ButtonType.exitToTitle):
			{
				Audio.Event("menu_back");
				Audio.Event("amb_and_ms_stop");
				Audio.Event("rtpc_resets");
				// Resets time scale and hides the canvas without raising unpause events or audio
				// before returning to the title.
				Pause.instance.Lock();
				StartManager.instance.ReloadFromMenu(LoadedFrom.random);
				break;
			}
			case (ButtonType.openSubMenu):
			{
				Audio.Event("menu_select");
				this.subMenuToOpen.TurnOn(_subMenu);
				break;
			}
			case (ButtonType.back):
			{
				Audio.Event("menu_back");
				// Needs an enclosing SubMenu; _subMenu is only set from the parent lookup in
				// Awake.
				_subMenu.Back();
				break;
			}
			case (ButtonType.loadSaveFile):
			{
				Audio.Event("menu_select");
				StartManager.instance.ReloadFromSaveFile(saveFileNum);
				break;
			}
			case (ButtonType.language):
			{
				Audio.Event("menu_select");
				SettingsManager.instance.language = this.language;
				break;
			}
			case (ButtonType.scene):
			{
				Audio.Event("menu_select");
				MySceneManager.instance.LoadScene(this.sceneName);
				break;
			}
			case (ButtonType.startFromSpecificSnapshot):
			{
				Audio.Event("menu_select");
				StartManager.instance.ReloadFrom(this.snapshot);
				break;
			}
			case (ButtonType.eraseAllData):
			{
				Audio.Event("menu_select");
				PlayerPrefsManager.DeleteAll();
				// Reloads save-file progress right after the data is deleted, as clearSaveFile
				// also does.
				ProgressLoaderSaver.instance.LoadSaveFileProgress();
				break;
			}
			case (ButtonType.clearSaveFile):
			{
				Audio.Event("menu_select");
				ProgressLoaderSaver.instance.ClearSaveFile(this.clearSaveFileNum);
				ProgressLoaderSaver.instance.LoadSaveFileProgress();
				break;
			}
			case (ButtonType.buttonMapping):
			{
				break;
			}
		}
	}

	/// <summary>
	/// The EventSystem calls this on the selected object when navigation moves, giving a sound per
	/// step.
	/// </summary>
	public void OnMove(AxisEventData eventData)
	{
		Audio.Event("menu_up_down");
	}
}
