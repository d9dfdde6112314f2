/*
 * Animates the reveal of each MatchTwo item as a chain of tween callbacks. ShineItem sets the
 * label, flashes the shine sprites and shakes the item; HideItem hides the shines and fades the
 * perfume; ShowPrize stops the shake and fades in the prize label; ResetAnim ends the chain.
 * inTransition stays true from ShineItem until ResetAnim, and MatchTwo waits on it. Initialize
 * caches the child sprites and labels and must run before any reveal, because Reset clears those
 * arrays.
 */
using System.Collections.Generic;
using Extensions;
using UnityEngine;

[System.Serializable]
public class MatchTwoAnimator
{
    public GameObject entryDialogBox;
    public GameObject exitDialogBox;
    public UILabel dialogWinLabel;
    public Transform[] items;
    public AnimationCurve shineCurve;
    [HideInInspector]
    public UISprite[] itemsBase;

    private UISprite[] itemsBaseShine;

    private UISprite[] perfumes;
    private UISprite[] perfumesShine;

    private UILabel[] itemsPrize;

    private float shineTime = 1;
    private float shakeTime = 0.2f;
    private float fadeTime = 0.5f;
    /// <summary>
    /// Shake range in degrees about the z axis.
    /// </summary>
    private float rotFrom = -10;
    private float rotTo = 10;
    private TweenAlpha tweenAlpha;
    private TweenRotation tweenRot;

    [HideInInspector]
    public List<int> resetIndices = new List<int>();
    public bool inTransition;
    [HideInInspector]
    public bool isFinished;
    [HideInInspector]
    public EventDelegate delOnWin;

    float cardShowTime = 0.1f;
    float showTime = 0.3f;

    /// <summary>
    /// Sprites that CheckWin compares; a win means all of them share one sprite name.
    /// </summary>
    public UISprite[] matchingSprites;

    public void Initialize()
    {
        int itemlength = items.Length;
        itemsBase = new UISprite[itemlength];
        itemsBaseShine = new UISprite[itemlength];
        perfumes = new UISprite[itemlength];
        perfumesShine = new UISprite[itemlength];
        itemsPrize = new UILabel[itemlength];

        for (int i = 0; i < itemlength; i++)
        {
            // Each item needs children named Base, BaseShine, Perfume, PerfumeShine and
            // PrizeLabel; if one is missing, Find returns null and GetComponent throws.
            itemsBase[i] = items[i].Find("Base").GetComponent<UISprite>();
            itemsBaseShine[i] = items[i].Find("BaseShine").GetComponent<UISprite>();
            perfumes[i] = items[i].Find("Perfume").GetComponent<UISprite>();
            perfumesShine[i] = items[i].Find("PerfumeShine").GetComponent<UISprite>();
            itemsPrize[i] = items[i].Find("PrizeLabel").GetComponent<UILabel>();
        }

        resetIndices.Clear();
    }

    public void ShineItem(int index, string prize, bool isHigher)
    {
        inTransition = true;
        resetIndices.Add(index);

        // isHigher here means the prize is the lower round's top prize, which is shown as a HIGHER
        // win instead of an amount; the prize label's first child holds the localized caption.
        if (isHigher)
        {
            itemsPrize[index].text = "HIGHER";
            itemsPrize[index].cachedTransform.GetChild(0).GetComponent<UILabel>().text = AppLocalization.GetLocalizedValue("WIN");
        }
        else
        {
            itemsPrize[index].text = prize;
            itemsPrize[index].cachedTransform.GetChild(0).GetComponent<UILabel>().text = AppLocalization.GetLocalizedValue("COINS");
        }


        EventDelegate onComplete = new EventDelegate(() => { HideItem(index); });
        itemsBaseShine[index].cachedGameObject.SetTween(TweenType.TweenAlpha, PlayStyle.Once, shineTime, 0, Vector3.zero, Vector3.zero, 100, 100, 0, 1, shineCurve);
        // Only the perfume shine's tween carries the callback, so HideItem runs once per reveal;
        // both tweens share shineTime and the curve.
        perfumesShine[index].cachedGameObject.SetTween(TweenType.TweenAlpha, PlayStyle.Once, shineTime, 0, Vector3.zero, Vector3.zero, 100, 100, 0, 1, shineCurve, new List<EventDelegate> { onComplete });

        // The PingPong shake keeps running until ShowPrize disables the TweenRotation component.
        items[index].gameObject.SetTween(TweenType.TweenRotation, PlayStyle.PingPong, shakeTime, 0, new Vector3(0,0,rotFrom), new Vector3(0,0,rotTo), 100, 100, 1, 0);
    }

    void ShowWinItem(int index, string text ,bool isActive)
    {
        // on Animation Complete, Set It visible
        inTransition = true;
        itemsBase[index].cachedTransform.parent.gameObject.SetActive(true);
        itemsBase[index].cachedGameObject.SetTween(TweenType.TweenAlpha, PlayStyle.Once,showTime, 0, Vector3.zero,
            Vector3.zero, 100, 100, 0, 1, null, null);

        itemsPrize[index].text = text;
        itemsBase[index].spriteName = "Casino_LG_Prize_Base";
        // Inactive items get their label's effect colour set to black.
        if(!isActive)
            itemsPrize[index].effectColor = new Color(0, 0, 0, 255f);

        EventDelegate del = new EventDelegate(delegate
        {
            CheckWin();
        });
        
        itemsBase[index].cachedGameObject.SetTween(TweenType.TweenScale, PlayStyle.Once, showTime, 0, Vector3.zero,
            Vector3.one, 100, 100, 1, 0, null,new List<EventDelegate>() {del});
    }

    void CheckWin()
    {
        inTransition = false;

        // Compares each neighbouring pair; if every pair up to the last one has equal names, the
        // win is raised. With fewer than two sprites the loop never runs, so no win fires.
        for (int i = 0; i < matchingSprites.Length - 1; i++)
        {
            if (!matchingSprites[i].spriteName.Equals(matchingSprites[i + 1].spriteName))
                break;
            else if (i + 1 == matchingSprites.Length - 1)
            {
                isFinished = true;
                delOnWin.Execute();
            }
        }
    }

    void HideItem(int index)
    {
        itemsBaseShine[index].cachedGameObject.SetActive(false);
        perfumesShine[index].cachedGameObject.SetActive(false);
        EventDelegate onComplete = new EventDelegate(() => { ShowPrize(index); });
        perfumes[index].cachedGameObject.SetTween(TweenType.TweenAlpha, PlayStyle.Once, fadeTime, 0, Vector3.zero, Vector3.zero, 100, 100, 1, 0, null, new List<EventDelegate> { onComplete });
    }

    void ShowPrize(int index)
    {
        tweenRot = items[index].gameObject.GetComponent<TweenRotation>();
        // Stopping the tween and zeroing the rotation leaves the item upright at whatever point of
        // the shake it had reached.
        if (tweenRot != null) tweenRot.enabled = false;
        items[index].localRotation = Quaternion.identity;

        EventDelegate onComplete = new EventDelegate(ResetAnim);
        itemsPrize[index].cachedGameObject.SetTween(TweenType.TweenAlpha, PlayStyle.Once, fadeTime, 0, Vector3.zero, Vector3.zero, 100, 100, 0, 1, null, new List<EventDelegate>() { onComplete });

    }

    void ResetAnim()
    {
        inTransition = false;
    }


    public void Reset()
    {
        // Items revealed in this round get their perfume back to full opacity and their prize
        // label hidden.
        foreach (int index in resetIndices)
        {
            perfumes[index].alpha = 1;
            itemsPrize[index].cachedGameObject.SetActive(false);
        }
        // Clearing the cached arrays means Initialize must run again before the next ShineItem.
        itemsBase = null;
        itemsBaseShine = null;
        perfumes = null;
        perfumesShine = null;
        itemsPrize = null;

    }

}
