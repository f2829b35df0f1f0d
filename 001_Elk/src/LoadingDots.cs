/*
 * Cycles a label through zero to three ". " dots, one step each time more than waitBetweenUpdate
 * seconds pass. For example, counter 5 shows one dot.
 */
using TMPro;
using UnityEngine;

public class LoadingDots : MonoBehaviour
{
    public TextMeshProUGUI text;

    public float waitBetweenUpdate = 0.2f;

    float _lastUpdateTime;

    int _counter = 0;
    
    void Update()
    {
        if (Time.time > _lastUpdateTime + waitBetweenUpdate)
        {
            _counter++;
            string dots = "";
            for (int i = 0; i < _counter % 4; i++)
            {
                dots += ". ";
            }

            text.text = dots;
            _lastUpdateTime = Time.time;
        }
    }
}
