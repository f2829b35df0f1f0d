/*
 * Creates orders with target foam and beer fractions and shows them as scaled UI bars with a
 * draining timer. DeliverBeer compares the delivered fractions with the order, picks a feedback
 * key and an audio event through fixed thresholds, and publishes both through the static
 * OnDeliver. The timer uses unscaled time, so changes to the time scale do not affect it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGames.Beer
{
    public class OrderMachine : MonoBehaviour
    {
        [Header("Properties")]
        public float orderTimeFast = 15;
        public float orderTimeNormal = 30;
        /// <summary>
        /// Tolerances in fractions of the glass: within .02 counts as perfect, and beyond .075
        /// counts as a failure.
        /// </summary>
        public float orderDescrepancyLow = .02f;
        public float orderDescrepancyNormal = .075f;
        private static readonly bool DEBUG = false;
        /// <summary>
        /// Static, so handlers receive the order and rating from every instance on each delivery.
        /// </summary>
        public static System.Action<Order, Rating> OnDeliver;



        [Header("References")]
        public Image thoughtBubble;
        public Image beer;
        public Image foam;
        public Image timeIndicator;
        public Text matchIndicator;
        public Canvas cupCanvas;
        private bool _isOrderingState;
        private Order _currentOrder;
        public struct Order
        {
            public bool isTimed;
            public float beerAmount;
            public float foamAmount;
            public float timeStarted;
        }

        public struct Rating
        {
            public float accuracy;
            public float timeRating;
            public string comment;
            public string audioEvent;
        }

        void Update()
        {
            if (_isOrderingState && _currentOrder.isTimed)
            {
                float timeSpent = Time.unscaledTime - _currentOrder.timeStarted;
                timeIndicator.color = TimeToColor(timeSpent);
                if (timeSpent > orderTimeNormal)
                {
                    timeIndicator.fillAmount = 1;
                }
                else
                {
                    // The fill drains from 1 to 0 over orderTimeNormal, for example 0.5 at 15
                    // seconds, and goes back to full once that time is exceeded.
                    timeIndicator.fillAmount = 1 - (timeSpent) / orderTimeNormal;
                }
            }
        }

        Color TimeToColor(float timeSpent)
        {
            if (timeSpent > orderTimeNormal) return Color.red;
            if (timeSpent > orderTimeFast) return Color.blue;
            return Color.green;
        }

        /// <summary>
        /// Checks run in order, and the first match wins. Only a beer shortfall beyond the normal
        /// band fails on beer, and any surplus falls through to the later branches. For example, an
        /// order of 0.7 beer met with 0.6 gives -0.1 and "Feedback_Small".
        /// </summary>
        Rating HappinessRating(float foamDescrepancy, float beerDescrepancy)
        {
            Rating rating;
            rating = new Rating();
            if (beerDescrepancy < -orderDescrepancyNormal)
            {
                rating.comment = "Feedback_Small";
                rating.audioEvent = "bar_beer_game_non_succes";
            }
            else if (foamDescrepancy > orderDescrepancyNormal)
            {
                rating.comment = "Feedback_Much_Foam";
                rating.audioEvent = "bar_beer_game_non_succes";
            }
            else if (foamDescrepancy < -orderDescrepancyNormal)
            {
                rating.comment = "Feedback_Little_Foam";
                rating.audioEvent = "bar_beer_game_non_succes";
            }
            else if (Mathf.Abs(foamDescrepancy) < orderDescrepancyLow && Mathf.Abs(beerDescrepancy) < orderDescrepancyLow)
            {
                rating.comment = "Feedback_Perfect";
                rating.audioEvent = "bar_beer_game_succes";
            }
            else if (Mathf.Abs(foamDescrepancy) < orderDescrepancyLow)
            {
                rating.comment = "Feedback_Perfect_Foam";
                rating.audioEvent = "bar_beer_game_succes";
            }
            else if (Mathf.Abs(beerDescrepancy) < orderDescrepancyLow)
            {
                rating.comment = "Feedback_Perfect_Beer";
                rating.audioEvent = "bar_beer_game_succes";
            }
            else
            {
                rating.comment = "Feedback_Default";
                rating.audioEvent = "bar_beer_game_succes";
            }

            return rating;
        }

        public void NewOrder()
        {
            // Foam is 0 to 0.5 and beer fills the rest minus a gap of 0.02 to 0.1, so the order
            // totals 0.9 to 0.98 of the glass. For example, foam 0.3 with a gap of 0.05 gives beer
            // 0.65.
            float foamAmount = Random.Range(0f, .5f);
            float beerAmount = 1 - foamAmount - Random.Range(.02f, .1f);
            NewOrder(foamAmount, beerAmount);
        }

        public void NewOrder(float foamAmount, float beerAmount, bool isTimed = true)
        {

            thoughtBubble.enabled = true;
            _isOrderingState = true;
            cupCanvas.enabled = true;
            _currentOrder = new Order
            {
                beerAmount = beerAmount,
                foamAmount = foamAmount,
                timeStarted = Time.unscaledTime,
                isTimed = isTimed
            };



            beer.transform.localScale = new Vector3(1, beerAmount, 1);
            // The foam bar is scaled to foam + beer, so it shows above the beer bar.
            foam.transform.localScale = new Vector3(1, foamAmount + beerAmount, 1);
        }

        public void DeliverBeer(float foamAmount, float beerAmount)
        {
            thoughtBubble.enabled = false;
            if (DEBUG)
                Debug.LogFormat("Delivered foam:{0} Delivered beer:{1}", foamAmount, beerAmount);
            // Positive values mean too much was delivered, and negative values too little.
            float foamDescrepancy = foamAmount - _currentOrder.foamAmount;
            float beerDescrepancy = beerAmount - _currentOrder.beerAmount;
            if (DEBUG)
                Debug.LogFormat("Descrepancy foam:{0} Descrepancy beer:{1}", foamDescrepancy, beerDescrepancy);
            timeIndicator.fillAmount = 1;
            cupCanvas.enabled = false;
            _isOrderingState = false;

            Rating rating = HappinessRating(foamDescrepancy, beerDescrepancy);

            OnDeliver?.Invoke(_currentOrder, rating);
        }

    }
}
