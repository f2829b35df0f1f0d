/*
 * Punch-scales the transform for 0.3 seconds on any signal. DOComplete first finishes a running
 * punch, so repeated punches don't stack.
 */
using DG.Tweening;
using UnityEngine;

namespace MiniGames.Singing
{
	public class SingingSimpleReactor : Reactor
	{
        public override Coroutine React(string signal)
        {
            transform.DOComplete();
            transform.DOPunchScale(Vector3.one, 0.3f, 10, 1);
            return null;
        }
    }
}
