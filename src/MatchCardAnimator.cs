/*
 * Covers and reveals the match-card faces for MatchCard. FadeCard fades the clicked card out,
 * ShowCard swaps in the face sprite and scales it back in with its prize label, and ResetAnim ends
 * the transition and checks for four equal faces. inTransition stays true from FadeCard until
 * ResetAnim, which is how MatchCard ignores clicks in the meantime. Initialize must run before any
 * reveal, because it builds the cached sprite and label arrays.
 */
using System.Collections.Generic;
using System.Linq;
using Extensions;
using UnityEngine;

[System.Serializable]
public class MatchCardAnimator
{
    public GameObject entryDialogBox;
    public GameObject exitDialogBox;
    public UILabel dialogWinLabel;

    public Transform[] cards;
    [HideInInspector] public UISprite[] cardsSprite;
    UISprite[] cardsBase;
    UILabel[] cardsPrize;
    /// <summary>
    /// FadeCard sets the face sprite here and ShowCard applies it later; one shared field is enough
    /// because inTransition blocks a second FadeCard until the first reveal ends.
    /// </summary>
    string spriteName = string.Empty;
    
    /// <summary>
    /// Card positions already revealed; MatchCard skips clicks on them and Reset restores them.
    /// </summary>
    [HideInInspector] public List<int> inactiveIndex;
    [HideInInspector] public int winningPrize;

    float fadeTime = 0.3f;
    float showTime = 0.3f;
    
    [HideInInspector]
    public List<int> cardsIndex;
    public bool inTransition;
    public bool isFinished;
    [HideInInspector]
    public EventDelegate delOnWin;

    public void Initialize()
    {
        inactiveIndex = new List<int>();
        cardsIndex = new List<int>();
        cardsSprite = new UISprite[cards.Length];
        cardsBase = new UISprite[cards.Length];
        cardsPrize = new UILabel[cards.Length];

        for (int i = 0; i < cards.Length; i++)
        {
            // Transform.Find returns null for a missing child, and GetComponent on that null then
            // throws NullReferenceException, so each card needs these exact child paths.
            cardsSprite[i] = cards[i].Find("CardSprite").GetComponent<UISprite>();
            cardsBase[i] = cards[i].Find("Prize").Find("WinAmntBase").GetComponent<UISprite>();
            cardsPrize[i] = cards[i].Find("Prize").Find("WinAmntLabel").GetComponent<UILabel>();
        }
    }

    public void FadeCard(int index,int cardIndex, string amnt)
    {
        inactiveIndex.Add(index);
        cardsIndex.Add(cardIndex);
        inTransition = true;
        spriteName = GetSpriteName(cardIndex);
        cardsPrize[index].text = amnt;

        EventDelegate del = new EventDelegate(delegate
        {
            ShowCard(index);
        });

        cardsSprite[index].cachedGameObject.SetTween(TweenType.TweenAlpha, PlayStyle.Once, fadeTime, 0, Vector3.zero,
            Vector3.zero, 100, 100, 1, 0, null, new List<EventDelegate>() {del});
    }

    void ShowCard(int index)
    {
        EventDelegate del = new EventDelegate(delegate
        {
            ResetAnim();
        });
        
        cardsBase[index].cachedTransform.parent.gameObject.SetActive(true);
        cardsBase[index].cachedGameObject.SetTween(TweenType.TweenAlpha, PlayStyle.Once,showTime, 0, Vector3.zero,
            Vector3.zero, 100, 100, 0, 1, null, null);
        cardsSprite[index].spriteName = spriteName;
        // Restores full opacity after the fade-out so the face can come back through the scale
        // tween.
        cardsSprite[index].alpha = 1;
        cardsSprite[index].cachedGameObject.SetTween(TweenType.TweenScale, PlayStyle.Once, showTime, 0, Vector3.zero,
            Vector3.one, 100, 100, 1, 0, null,new List<EventDelegate>() {del});
    }

    void ResetAnim()
    {
        inTransition = false;
        // Example: faces 1,3,1,2,1,1 make 1 the most repeated, with four copies, so the game
        // finishes.
        int mostRepeatedindex = cardsIndex.GroupBy(t => t).OrderByDescending(t => t.Count()).First().Key;
        if (cardsIndex.Where(t => t == mostRepeatedindex).Count() == 4)
        {
            isFinished = true;
            delOnWin.Execute();
        }
    }

    public string GetSpriteName(int cardIndex = -1)
    {
        // Values 1 to 4 map to face sprites; -1 (the default) and any other value give the card
        // back.
        if (cardIndex != -1)
        {
            switch (cardIndex)
            {
                case 1:
                    return "Casino_BS_CardAce";
                case 2:
                    return "Casino_BS_CardKing";
                case 3:
                    return "Casino_BS_CardQueen";
                case 4:
                    return "Casino_BS_CardJack";
            }
        }
        return "Casino_BS_Card";
    }

    public void Reset()
    {
        isFinished = false;
        // inactiveIndex is not cleared here; Initialize replaces it on the next start.
        foreach (var i in inactiveIndex)
        {
            cardsBase[i].cachedTransform.parent.gameObject.SetActive(false);
            cardsSprite[i].spriteName = GetSpriteName();
        }
    }
}
