// Stand-in for DOTween Pro: DOTweenAnimation (there is no tween to play here).
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public void DORestart()
        {
        }
    }
}
