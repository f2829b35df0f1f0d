/*
 * Gives its transform a 0.3 second scale punch on every signal, first finishing any punch still
 * running.
 */
using UnityEngine;
using DG.Tweening;

namespace MiniGames.Karaoke
{
    public class SingingSimpleReactor : Reactor
    {
        public override Coroutine React(string signal)
        {
            transform.DOComplete();
            transform.DOPunchScale(Vector3.one, 0.3f);

            return null;
        }
    }
}
