// Stand-in for DOTween Pro: DOTweenAnimation (counts restarts of its tween).
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        // Host: how often the tween was restarted.
        public int restartCount { get; private set; }

        public void DORestart()
        {
            restartCount++;
        }
    }
}
