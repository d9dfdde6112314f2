/*
 * Fades every child SpriteRenderer in or out, linearly over a given time. StartFadeIn and
 * StartFadeOut set the state, and Update moves it on each frame until alpha reaches exactly 0 or
 * 1. Colours are set to white with that alpha, which replaces any tint.
 */
using UnityEngine;

public class FadeEffectInSpriteRender : MonoBehaviour
{

	SpriteRenderer[] sprites;

	int spriteCount;
	float fadeValue;
	float currentTime;
	float timeItTakesToFade;
	bool isFading;

	string fadeType;


	// Use this for initialization
	void Start ()
	{
		// Children are collected once here, so sprites added later are not faded.
		spriteCount = GetComponentsInChildren<SpriteRenderer>().Length;
		if (spriteCount > 0) {
			sprites = GetComponentsInChildren<SpriteRenderer>();
		}
	}

	public void StartFadeOut(float howLong)
	{
		fadeValue = 1.0f;
		currentTime = 0.0f;
		timeItTakesToFade = howLong;
		isFading = true;
		fadeType = "FadeOut";
	}

	public void StartFadeIn(float howLong)
	{
		fadeValue = 0.0f;
		currentTime = 0.0f;
		timeItTakesToFade = howLong;
		isFading = true;
		fadeType = "FadeIn";
	}

	void FadeOutEffect()
	{
		currentTime += Time.deltaTime;
		if (currentTime <= timeItTakesToFade) {
			// For example, with a 2 s fade, alpha after 0.5 s is 1 − 0.5/2 = 0.75.
			fadeValue = 1.0f - currentTime / timeItTakesToFade;
			for (int sprite = 0; sprite < sprites.Length; sprite++) {
				sprites [sprite].color = new Color (1.0f, 1.0f, 1.0f, fadeValue);
			}
		} else {
			for (int sprite = 0; sprite < sprites.Length; sprite++) {
				sprites [sprite].color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
			}
			isFading = false;
		}
	}

	void FadeInEffect()
	{
		currentTime += Time.deltaTime;
		// With a duration of 0, the first frame's positive deltaTime skips straight to the final
		// alpha.
		if (currentTime <= timeItTakesToFade) {
			fadeValue = currentTime / timeItTakesToFade;
			for (int sprite = 0; sprite < sprites.Length; sprite++) {
				sprites [sprite].color = new Color (1.0f, 1.0f, 1.0f, fadeValue);
			}
		} else {
			for (int sprite = 0; sprite < sprites.Length; sprite++) {
				sprites [sprite].color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			}
			isFading = false;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (isFading) {
			if (fadeType == "FadeOut") {
				FadeOutEffect ();
			} else if (fadeType == "FadeIn") {
				FadeInEffect ();
			}
		}
	}
}
