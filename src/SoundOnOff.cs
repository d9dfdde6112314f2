/*
 * Keeps one sound button sprite in step with the stored Music and Sfx flags: Start reads them
 * once, and each click sets both flags together and swaps the sprite.
 */
using Game.SlotGame.Server;
using UnityEngine;


/// <summary>
/// Deactivate the sound for the splace screen.
/// </summary>
public class SoundOnOff : MonoBehaviour
{
    public const string offImage = "Sound_Off";
    public const string onImage = "Sound_On";

    /// <summary>
    /// The On-Off sound sprite/
    /// </summary>
    UISprite soundButton;

    void Start ()
    {
        // The sprite comes from the second child and is only assigned here, so a click before
        // Start would find it unset.
        soundButton = transform.GetChild(1).GetComponent<UISprite>();
        if (PlayerLocalData.Music || PlayerLocalData.Sfx)
            soundButton.spriteName = onImage;
        else
            soundButton.spriteName = offImage;
    }
	

    /// <summary>
    /// Switch On-Off the Sound.
    /// </summary>
    public void OnButtonClick ()
    {
        // Either flag counts as on, so with Music true and Sfx false, one click turns both off.
        if(Game.SlotGame.Server.PlayerLocalData.Music || Game.SlotGame.Server.PlayerLocalData.Sfx)
        {
            Game.SlotGame.Server.PlayerLocalData.Music = false;
            Game.SlotGame.Server.PlayerLocalData.Sfx = false;
            soundButton.spriteName = offImage;
        }
        else
        {
            Game.SlotGame.Server.PlayerLocalData.Music = true;
            Game.SlotGame.Server.PlayerLocalData.Sfx = true;
            soundButton.spriteName = onImage;
        }
    }
}
