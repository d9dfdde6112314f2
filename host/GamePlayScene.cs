// The start: the GamePlay scene of the scene table: the cameras a machine is built under, the view controller that
// places the machine's UI, the store, the tournament and jackpot panels, the main camera's reel taps (switched off
// while a bonus game plays) and the bonus-game controller.
using UnityEngine;
using static SlotHost.Builder;

namespace SlotHost
{
	public static partial class SceneTable
	{
		static GameObject GamePlay()
		{
			GameObject root = Obj("UI Root");
			GameObject uiCamera = Obj("Camera", root);
			Add<Camera>(uiCamera).cullingMask = 1 << 5;
			Sprite("TransparentBgView", uiCamera);
			Store(uiCamera);
			TournamentObjects(uiCamera, "GamePlay");
			GameObject effects = Obj("EffectsCamera", root);
			Add<Camera>(effects);
			Add<ViewControllerScript>(Obj("ViewController", root), "UICameraObj", uiCamera, "EffectsCameraObj", effects);

			GameObject main = Obj("Main Camera");
			main.tag = "MainCamera";
			Add<Camera>(main);
			Add<ReelCollider>(main);
			Add<DisableMainGameCameras>(main);
			main.SetActive(true);
			GameObject miniGames = Obj("MiniGameController");
			Add<MiniGameController>(miniGames);
			miniGames.SetActive(true);
			return root;
		}
	}
}
