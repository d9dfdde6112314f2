// The start: the scene table. For each scene the game loads, the objects that carry the game's components, with the
// fields a scene file would set and the buttons wired as the scene would wire them. Nothing is drawn.
using System;
using UnityEngine;
using static SlotHost.Builder;

namespace SlotHost
{
	public static partial class SceneTable
	{
		public static readonly string[] Names = { "Init", "Lobby", "GamePlay" };

		public static void Build(string scene)
		{
			GameObject root;
			switch (scene)
			{
			case "Init":
				root = Init();
				break;
			case "Lobby":
				root = Lobby();
				break;
			case "GamePlay":
				root = GamePlay();
				break;
			default:
				throw new ArgumentException("no scene " + scene);
			}
			root.SetActive(true);
		}

		static GameObject Init()
		{
			GameObject root = Obj("UI Root");
			GameObject splash = Obj("SplashScreen", root);
			UISlider slider = Add<UISlider>(Obj("Slider", splash, false));
			GameObject signingIn = Obj("SigningIn", splash);
			Label("Label", signingIn);
			SplashScreen screen = Add<SplashScreen>(splash, "slider", slider, "SigningIn", signingIn);
			screen.loginButton = Button("LoginButton", splash, screen);
			screen.laterButton = Button("LaterButton", splash, screen);
			return root;
		}
	}
}
