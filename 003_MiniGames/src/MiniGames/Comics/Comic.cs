/*
 * Plays a comic scene as a sequence of page prefabs. The first page is spawned at once; once the
 * scene manager is initialized, the subclass hook runs and the page is initialized. Update turns A
 * or B presses into NextPage, which sets nextPage only when the current page's Poke allows it, and
 * the Start coroutine consumes that flag to advance. Between pages transitionImage fades in to the
 * next page's colour, the old page is swapped for the new one and the overlay fades out. EndScene
 * runs after the last page.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGames.Comics
{
    public abstract class Comic : SceneRunner
    {
        [Header("Assets")]
        public ComicPage[] pagePrefabs;
        
        [Header("References")]
        public SpriteRenderer transitionImage;
        public Transform pageHolder;
        
        protected ComicPage _currentPage;
        protected int _currentPageIndex;
        /// <summary>
        /// Set by NextPage from the page's Poke result and cleared by Start each time it consumes a
        /// turn.
        /// </summary>
        protected bool nextPage;
        
        protected abstract void AfterFadeIn();

        protected virtual IEnumerator Start()
        {
            _currentPage = InstantiatePage(_currentPageIndex);
            
            yield return new WaitUntil(() => MySceneManager.instance.isInitialized);
            AfterFadeIn();

            _currentPage.Initialize();
            
            yield return new WaitUntil(() => nextPage);
            nextPage = false;

            // Starts after _currentPageIndex, so with three prefabs and index 0 the loop
            // transitions to pages 1 and 2.
            for (var i = _currentPageIndex + 1; i < pagePrefabs.Length; i++)
            {
                var nextPagePrefab = pagePrefabs[i];

                // Alpha 0 makes the fade-in run from invisible to the next page's colour.
                transitionImage.color = new Color(nextPagePrefab.transitionToColor.r, nextPagePrefab.transitionToColor.g,
                    nextPagePrefab.transitionToColor.b, 0);
                
                // Stops a fade-out still running from the previous transition so it cannot fight
                // this fade-in.
                transitionImage.DOKill();
                yield return transitionImage.DOFade(1, nextPagePrefab.transitionToFadeInTime).SetEase(nextPagePrefab.transitionToFadeInCurve).WaitForCompletion();
                // A press during the fade-in must not turn the page that has not been shown yet.
                nextPage = false;
            
                Destroy(_currentPage.gameObject);
                
                _currentPageIndex = i;
                _currentPage = InstantiatePage(_currentPageIndex);
                _currentPage.Initialize();
            
                // Not awaited, so the player can turn the page before the overlay has cleared.
                transitionImage.DOFade(0, _currentPage.transitionToFadeOutTime).SetEase(_currentPage.transitionToFadeOutCurve);

                yield return new WaitUntil(() => nextPage);
                nextPage = false;
            }

            EndScene();
        }

        protected virtual void NextPage()
        {
            nextPage = _currentPage.Poke();
        }

        protected override void Update()
        {
            // While the NoUI lock is held, A/B presses are ignored and pages turn only through
            // direct NextPage calls.
            if (!LockManager.CheckLock(LockManager.LockType.NoUI))
            {
                if (ReInput.players.GetPlayer(0).GetButtonDown("A") ||
                    ReInput.players.GetPlayer(0).GetButtonDown("B"))
                {
                    NextPage();
                }
            }
            
            base.Update();
        }

        protected ComicPage InstantiatePage(int index)
        {
            return Instantiate(pagePrefabs[index].gameObject, pageHolder).GetComponent<ComicPage>();
        }
    }
}
