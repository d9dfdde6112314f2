using System.Collections.Generic;
using Extensions;
using UnityEngine;

[System.Serializable]
public class MatchTwoAnimator
{
    public GameObject entryDialogBox;
    public GameObject exitDialogBox;
    
    public Transform[] items;
    [HideInInspector]public UISprite[] itemsBase;
    UILabel[] itemsPrize;


    float fadeTime = 0.3f;
    public bool inTransition;
    [HideInInspector]
    public bool isFinished;
    [HideInInspector]
    public EventDelegate delOnWin;

    float cardShowTime = 0.1f;
    float showTime = 0.3f;

    public UISprite[] matchingSprites;
    public UILabel dialogWinLabel;

    public void Initialize()
    {
        itemsBase = new UISprite[items.Length];
        itemsPrize = new UILabel[items.Length];

        for (int i = 0; i < items.Length; i++)
        {
            itemsBase[i] = items[i].Find("Bet").Find("BetFG").GetComponent<UISprite>();
            itemsPrize[i] = items[i].Find("Bet").Find("Bet1030").GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// Hides the base before the tween so it fades in from transparent.
    /// </summary>
    public void ShineItem(int index,string text,bool isActive)
    {
        itemsBase[index].alpha = 0;
        ShowWinItem(index,text,isActive);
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

        // Finishes only when every matching sprite has the same sprite name; with fewer than two
        // sprites it never finishes.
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

    public void Reset()
    {
        isFinished = false;
        foreach (var i in itemsBase)
        {
            i.cachedTransform.parent.gameObject.SetActive(false);
        }
    }
}
