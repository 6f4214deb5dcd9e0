using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using HighlightPlus;
using UnityEngine;
using QFramework;

public class HighLightFlashItem : MonoBehaviour
{
    private HighlightEffect high;
    private TweenerCore<float, float,FloatOptions> dotw;

    public void Init(float time,int count=-1,string finishedEvent=null)
    {
        high = GetComponent<HighlightEffect>();
        high.outline = 0.01f;
        // Tweens the outline from 0.01 up to 1; a count of -1 loops forever, so OnComplete never
        // fires in that case. A tween from an earlier Init is killed first.
        if (dotw != null) dotw.Kill(false);
        dotw = DOTween.To(() => high.outline, (v) => high.outline = v, 1, time)
            .SetEase(Ease.OutFlash).SetLoops(count,LoopType.Yoyo).OnComplete(() =>
            {
                if(!string.IsNullOrEmpty(finishedEvent))StringEventSystem.Global.Send(finishedEvent);
                Stop();
            });


    }

    public void Stop()
    {
        if (dotw!=null)
        {
            // Kill(false) skips OnComplete, so the finished event is never sent on a manual stop.
            dotw.Kill(false);
            dotw = null;
        }

        high.highlighted = false;
    }

   
}
