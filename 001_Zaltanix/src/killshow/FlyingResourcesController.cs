/*
 * Launches short particle effects that fly from a given transform to the matching UI target. Gold
 * and gems fly to their bar in TopWidgetBar, and dusk flies to the SideWidgetBar arsenal button.
 * Configured entries are indexed by type on injection. Each launch clones the tween prefab with
 * its two particle systems, sets start, end, duration and index, and queues it. When a tween
 * reports its finish index, queued tweens up to that index are destroyed.
 */
namespace zaltanix.killshow
{

using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Zaltanix.Killshow.UI.Tweens;
using Zenject;

public class FlyingResourcesController : MonoBehaviour
{
    [System.Serializable]
    public class FlyingResource
    {
        public FLYING_RESOURCES_TYPE _type;
        public string resourceID;
        public ParticleSystem fx, endFx;

    }

    public enum FLYING_RESOURCES_TYPE {
        GOLD,
        GEMS,
        DUSK
    }
    [Inject] zaltanix.ui.MenuProvider menuProvider;
    public List<FlyingResource> resourceFxList;
    private FLYING_RESOURCES_TYPE currentType;
    private Transform initialPosition;
    public KillshowFlyingResourceTween tween;
    /// <summary>
    /// Filled in OnInject; two entries with the same type make Dictionary.Add throw.
    /// </summary>
    private Dictionary<FLYING_RESOURCES_TYPE, FlyingResource> data;
    /// <summary>
    /// Tweens in launch order; each tween's index is the queue count at the moment it was enqueued.
    /// </summary>
    private Queue<KillshowFlyingResourceTween> quque;
    [Inject]
    public void OnInject()
    {
        data = new Dictionary<FLYING_RESOURCES_TYPE, FlyingResource>();
        foreach (var res in resourceFxList)
        {
            data.Add(res._type, res);
        }
        quque = new Queue<KillshowFlyingResourceTween>();
    }

    private FlyingResource GetFlyingResource(FLYING_RESOURCES_TYPE _type)
    {
        // Types missing from resourceFxList give null.
        if (!data.ContainsKey(_type)) return null;
        var fx = data[_type];
        return fx;
    }

    /// <summary>
    /// Returns null when the type is not configured, or when the top bar has no resource bar for
    /// its resourceID.
    /// </summary>
    private Transform GetFinalPos(FLYING_RESOURCES_TYPE _type)
    {
        FlyingResource fx = GetFlyingResource(_type);
        if (fx == null) return null;
        switch (_type) {
            case FLYING_RESOURCES_TYPE.GOLD:
            case FLYING_RESOURCES_TYPE.GEMS:
                var bar = menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
                var balance = bar.GetResourceBar(fx.resourceID);
                if (balance != null)
                {
                    return balance.transform;
                }
                break;
            case FLYING_RESOURCES_TYPE.DUSK:
                var side = menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
                return side.arsenalButton.transform;
        }
        return null;
    }

    /// <summary>
    /// Dequeues from the front until a dequeued tween's index reaches index. With indices 0, 1, 2
    /// queued and index 1, tweens 0 and 1 are destroyed and 2 stays. A null entry ends the loop.
    /// </summary>
    private void TweenFinished(int index)
    {
        int i = -1;
        while (i < index)
        {
            var tween = quque.Dequeue();
            if (tween == null)
            {
                i = index;
                continue;
            }
            
            i = tween.index;
            Destroy(tween.gameObject);
        }


    }

    /// <summary>
    /// Matches the string against each entry's resourceID and launches once per match; no match
    /// launches nothing.
    /// </summary>
    public void ActiveIcons(string _type, Transform _initialPos)
    {


        for (int i = 0; i < resourceFxList.Count; i++) {
            if(resourceFxList[i].resourceID.Equals(_type)) {
                ActiveIcons(resourceFxList[i]._type, _initialPos);

            }
        }

    }
    public void ActiveIcons(FLYING_RESOURCES_TYPE _type, Transform _initialPos)
    {
        // SetUpTween reads these two fields, so they must be set before it runs.
        currentType = _type;
        initialPosition = _initialPos;
        FlyingResource fx = GetFlyingResource(_type);
        if (fx != null)
        {
            KillshowFlyingResourceTween currentTween = Instantiate<KillshowFlyingResourceTween>(tween);
            // Both particle systems are parented at the tween's origin, so they move and are
            // destroyed with it.
            var particle = Instantiate<ParticleSystem>(fx.fx, currentTween.transform);
            particle.transform.localPosition = Vector3.zero;
            var endFx = Instantiate<ParticleSystem>(fx.endFx, currentTween.transform);
            endFx.transform.localPosition = Vector3.zero;
            SetUpTween(currentTween, particle, endFx);
            currentTween.Play();
        }
    }

    private void SetUpTween(KillshowFlyingResourceTween currentTween, ParticleSystem _fx, ParticleSystem _endFx)
    {
        Transform finalPos = GetFinalPos(currentType);
        // With no target, the tween keeps its defaults and is not queued.
        if (finalPos == null)
            return;
        currentTween.fx = _fx;
        currentTween.endFx = _endFx;
        currentTween.startPosition = initialPosition.position;
        currentTween.index = quque.Count;
        quque.Enqueue(currentTween);
        currentTween.finishIndexCallback = TweenFinished;
        // Flight lasts 0.3 seconds.
        currentTween.duration = 0.3f;
        currentTween.endPosition = finalPos.position;
    }
}
}
