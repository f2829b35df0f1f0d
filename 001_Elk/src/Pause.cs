/*
 * Singleton pause menu driven by the Start and BUI inputs. DoPause switches the pause state and
 * applies all its effects: canvas visibility, Time.timeScale 0 or 1, a cursor-and-pause lock,
 * audio events, the OnPause and OnUnpause events, and the SubMenu. Lock and LockForUnpause change
 * only the canvas and, for Lock, the paused flag and time scale. OnApplicationPause picks its
 * audio events by whether the menu is open.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Pause : MonoBehaviour 
{
	public static Pause instance;
	public static event System.Action OnPause;
	public static event System.Action OnUnpause;
	
	[Header("References")]
	public Button topButton;
	public GameObject menuArea;

	private Canvas _canvas;
	private SubMenu _submenu;
	public bool isPaused { get; private set; }
	readonly string cursorLock = "pauseCursorLock";

	private void Awake()
	{
		instance = this;
		// The menu area stays active and only the Canvas is toggled, so showing or hiding is just
		// _canvas.enabled.
		this.menuArea.SetActive(true);
		_canvas = GetComponent<Canvas>();
		_canvas.enabled = false;
		_submenu = GetComponent<SubMenu>();
	}
	
	void Update()
	{
		if (ReInput.players.GetPlayer(0).GetButtonDown("Start") && !isPaused)
		{
			this.DoPause(true);
		}
		else if ((ReInput.players.GetPlayer(0).GetButtonDown("Start") || ReInput.players.GetPlayer(0).GetButtonDown("BUI")) && isPaused)
		{
			Audio.Event("menu_music_stop");
			this.DoPause(false);
		}
		else
		{
			if (this.isPaused && InputModifier.GetAnyUiInput())
			{
				// When UI input arrives with nothing selected, the top button is selected again so
				// navigation has a starting point.
				if ((EventSystem.current && !EventSystem.current.currentSelectedGameObject && !EventSystem.current.alreadySelecting))
				{
					this.topButton.Select();
				}
			}
		}
	}

	public void DoPause(bool doPause)
	{
		// Does nothing until the scene manager exists and is initialised.
		if (!MySceneManager.instance || !MySceneManager.instance.isInitialized)
		{
			return;
		}

		// Prevents double pausing and unpausing
		if (isPaused == doPause)
		{
			return;
		}

		isPaused = doPause;
		_canvas.enabled = isPaused;

		// At 0, scaled-time waits stall, which is why menu code waits in realtime.
		Time.timeScale = isPaused ? 0 : 1;
		
		if (isPaused)
		{
			LockManager.SetLock(cursorLock, LockManager.LockType.cursor | LockManager.LockType.pause);

			this.topButton.Select();

			// Turn on Audio bus
			Audio.Event("pause_all");
			Audio.Event("menu_music_start");

			if (OnPause != null)
				OnPause.Invoke();

			this._submenu.TurnOn(null);
		}
		else
		{
			LockManager.Unlock(cursorLock);
			// Turn off Audio bus
			Audio.Event("resume_all");

			if (OnUnpause != null)
				OnUnpause.Invoke();

			// Clears the selection so the next pause starts from topButton.
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);

			this._submenu.TurnOff();
		}
	}

    public void LockForUnpause()
    {
	    _canvas.enabled = false;
    }

    public void Lock()
	{
		// Clears the paused flag directly, so a later DoPause(true) passes its guard; no events or
		// audio are sent.
		isPaused = false;
		Time.timeScale = 1;
		this._canvas.enabled = false;
	}


    /// <summary>
    /// Unity calls this with true when the app is suspended. With the menu open only music and
    /// ambience pause, otherwise all audio.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
	    if (isPaused)
	    {
		    if (pauseStatus)
		    {
			    Audio.Event("menu_ms_and_amb_pause");
		    }
		    else
		    {
			    Audio.Event("menu_ms_and_amb_resume");
		    }
	    }
	    else
	    {
		    if (pauseStatus)
		    {
			    Audio.Event("pause_all");
		    }
		    else
		    {
			    Audio.Event("resume_all");
		    }
	    }
    }
}
