/*
 * Controls one reel symbol through bool parameters on an Animator found in its children. Awake
 * caches the transform and the Animator and marks the symbol empty when no Animator exists. Every
 * animation call is skipped for empty symbols, and every one except isPlaying is also skipped when
 * the object is inactive in the hierarchy. PlayEffects, PlaySplitAnimation and StopEffects also
 * hide the optional TransparentSprite.
 */
using UnityEngine;

public class SymbolScript : MonoBehaviour {

	public enum SymbolType {
		Normal,
		Expanding,
		Nudge,
		Split,
		Random,
		Stacked,
		Sticky
	}

	public bool emptySymbol;
	public int symbolNumber;
	public Transform thisTransform;
	public string symbolName;

    public Animator _animator { get; private set; }
    public GameObject TransparentSprite = null;
	public SymbolType symbolType;

	/* Use this for initialization */
	void Awake () {

		this.thisTransform = this.transform;
        this._animator = GetComponentInChildren<Animator>();

		// With no Animator in the children, later calls skip animation instead of using a null
		// reference.
		if(this._animator == null) {
			this.emptySymbol = true;	
		}
	}
    public void DeactiveSprite()
    {
        if (TransparentSprite!= null)
            TransparentSprite.SetActive(false);
    }
    public void ActiveSprite()
    {
        if(TransparentSprite!=null)
        TransparentSprite.SetActive(true);
    }
     /* Play the symbol's win animation */
    public void PlayEffects() {
		if(this.emptySymbol == false && this.gameObject.activeInHierarchy) {
			this._animator.SetBool("PlayWinAnim", true);
		}
        // The sprite is hidden even for empty or inactive symbols, since this call sits outside
        // the guard.
        DeactiveSprite();
	}

    public void PlaySplitAnimation()
    {
        if (this.emptySymbol == false && this.gameObject.activeInHierarchy)
        {
            this._animator.SetBool("PlaySplitAnim", true);
        }
        DeactiveSprite();
    }

    public void StopSplitAnimation()
    {
        if (this.emptySymbol == false && this.gameObject.activeInHierarchy)
        {
            this._animator.SetBool("PlaySplitAnim", false);
        }
    }

     /* Stop the symbol's win animation */
    public void StopEffects() {
		if(this.emptySymbol == false && this.gameObject.activeInHierarchy) {
			this._animator.SetBool("PlayWinAnim", false);
            this._animator.SetBool("PlaySplitAnim", false);
        }
        DeactiveSprite();
	}

	public void PlayRandomWildAnimation(){
		if(this.emptySymbol == false && this.gameObject.activeInHierarchy) {
			this._animator.SetBool("ShowWild", true);
		}
	}

	public void StopRandomWildAnimation(){
		if(this.emptySymbol == false && this.gameObject.activeInHierarchy) {
			this._animator.SetBool("ShowWild", false);
		}
	}
	
	public void ShowOnReelBonusTransition(){
		if(this.emptySymbol == false && this.gameObject.activeInHierarchy) {
			this._animator.SetBool("ShowTransitionToBonus", true);
		}
	}

	public void HideOnReelBonusTransition(){
		if(this.emptySymbol == false && this.gameObject.activeInHierarchy) {
			this._animator.SetBool("ShowTransitionToBonus", false);
		}
	}

	public void ShowFlashScatter(){
		if(this.emptySymbol == false && this.gameObject.activeInHierarchy) {
            // Each call flips the anticipation flag, so calls must come in pairs to start and then
            // stop it.
            if (!this._animator.GetBool("Play_BonusAnticipationAnim"))
            {
                this._animator.SetBool("Play_BonusAnticipationAnim", true);
            }
            else
            {
                this._animator.SetBool("Play_BonusAnticipationAnim", false);
            }
		}
	}
	
	public void ShowExpandingWild() {
		if(this.emptySymbol == false && this.gameObject.activeInHierarchy && this._animator.GetBool("Expand") == false) {
			this._animator.SetBool("Expand", true);
		}
	}

	public void HideExpandingWild() {
		if(this.emptySymbol == false && this.gameObject.activeInHierarchy) {
			this._animator.SetBool("Expand", false);
		}
	}
	
	/// <summary>
	/// Reports the win animation parameter, not the Animator's playing state; an empty symbol
	/// returns false, while an inactive one still reads the parameter.
	/// </summary>
	public bool isPlaying() {
        if (this.emptySymbol == true)
        {
            return false;
        }
        else
        {
            return this._animator.GetBool("PlayWinAnim");
        }

	}
}
