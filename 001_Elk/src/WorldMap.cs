/*
 * Toggles a world-map overlay. Y opens it when no dialogue lock is held, and A, B or Y close it.
 * Opening sets a dialogue-type lock keyed on a private object, so code that checks that lock type
 * treats the open map as blocking, and closing removes the lock. DisableMap hides everything and
 * stops input handling until EnableMap. Enabling the component resets the map to closed.
 */
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class WorldMap : MonoBehaviour
{
    public GameObject map;
    public Image mapUnderlayImage;
    public Image buttonImage;
    /// <summary>
    /// A private object used as the lock key, so only this component's SetLock and Unlock calls
    /// match it.
    /// </summary>
    object _mapLock = new();
    bool _isMapDisabled;
    bool _isMapOpen;

    void OnEnable()
    {
        if (EasyBuild.CustomBuildParameters.GetCurrent<ElkBuildParameter>().removeMapUI)
        {
            buttonImage.color = Color.clear;
            buttonImage.transform.GetChild(0).GetComponent<Image>().color = Color.clear;
        }
        map.SetActive(false);
        buttonImage.gameObject.SetActive(true);
        // A map left open when the object was disabled is closed here, so its lock goes too.
        LockManager.Unlock(_mapLock);
        _isMapOpen = false;
    }

    void Update()
    { 
        if (_isMapDisabled)
        {
            return;
        }

        // The open state is handled first because the map's own dialogue lock would make the
        // closed branch treat the map as blocked.
        if (_isMapOpen)
        {
            // Since opening happens only in the else branch, the Y press that opens the map cannot
            // also close it in the same frame.
            if (ReInput.players.GetPlayer(0).GetButtonDown("A")
                || ReInput.players.GetPlayer(0).GetButtonDown("B")
                || ReInput.players.GetPlayer(0).GetButtonDown("Y"))
            {
                CloseMap();
            }
        }
        else
        {
            if (!LockManager.CheckLock(LockManager.LockType.dialogue))
            {
                buttonImage.gameObject.SetActive(true);

                if (ReInput.players.GetPlayer(0).GetButtonDown("Y"))
                {
                    OpenMap();
                }
            }
            else
            {
                buttonImage.gameObject.SetActive(false);
            }
        }
    }

    public void OpenMap()
    {
        LockManager.SetLock(_mapLock, LockManager.LockType.dialogue);
        map.transform.DOKill();
        // The scale is reset before the punch, so a map caught partway through its close shrink
        // reappears at full size.
        map.transform.localScale = Vector3.one;
        map.transform.DOPunchScale(Vector3.one * 0.04f, 0.2f, vibrato: 1, elasticity: 0.5f);
        map.gameObject.SetActive(true);
        buttonImage.gameObject.SetActive(false);
        mapUnderlayImage.DOFade(0.2f, 0.2f);
        Audio.Event("walking_home_look_map");
        _isMapOpen = true;
    }


    void CloseMap()
    {
        LockManager.Unlock(_mapLock);
        map.transform.DOKill();
        // The map is deactivated only when the shrink finishes. DOKill in OpenMap cancels that
        // callback if the map is reopened first.
        map.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(()=> map.gameObject.SetActive(false));
        buttonImage.gameObject.SetActive(true);
        mapUnderlayImage.DOFade(0,0.2f);
        Audio.Event("walking_home_map_away");
        _isMapOpen = false;
    }

    public void DisableMap()
    {
        mapUnderlayImage.DOFade(0, 0.2f);
        buttonImage.gameObject.SetActive(false);
        map.gameObject.SetActive(false);
        // _isMapOpen is left unchanged. EnableMap reads it to decide whether to show the button
        // again.
        _isMapDisabled = true;
    }

    public void EnableMap()
    {
        if (!_isMapOpen)
        {
            buttonImage.gameObject.SetActive(true);
        }
        _isMapDisabled = false;
    }
}
