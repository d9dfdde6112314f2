// The start: the prefab table. For each prefab the game loads by name, the objects and the game's components it holds,
// with the fields the prefab would set. The engine keeps what is built here as an asset; Instantiate makes live copies.
using System;
using Game.SlotGame.Server;
using UnityEngine;
using static SlotHost.Builder;

namespace SlotHost
{
	public static partial class PrefabTable
	{
		public static UnityEngine.Object Load(string path)
		{
			switch (path)
			{
			case "DontDestroyOnLoad":
				return DontDestroyOnLoad();
			default:
				return LobbyPrefab(path) ?? MachinePrefab(path) ?? TournamentPrefab(path) ?? FeaturePrefab(path);
			}
		}

		/// <summary>The objects that live through every scene: the server connection, Facebook, sound and the popups.</summary>
		static GameObject DontDestroyOnLoad()
		{
			GameObject root = new GameObject("DontDestroyOnLoad");
			GameObject camera = Obj("Camera", Obj("UI Root", root));
			Add<API>(root);
			Add<EventProcessor>(root);
			Add<CoroutineStarter>(root);
			Add<FacebookAPI>(root);
			Add<AndroidUtility>(root);
			Add<EconomyManager>(root);
			Add<Audiomanager>(root, "_sfxitems", Array.ConvertAll((SFX[])Enum.GetValues(typeof(SFX)), sfx => new SFXItem { _sfx = sfx, _audioClip = new AudioClip() }),
				"_musicItems", Array.ConvertAll((Music[])Enum.GetValues(typeof(Music)), music => new MusicItem { _music = music, _audioMusic = new AudioClip() }),
				"_sfxAudioSource", Add<AudioSource>(Obj("Sfx", root)),
				"_musicAudioSource", Add<AudioSource>(Obj("Music", root)),
				"_sfxLoudVolAudioSource", Add<AudioSource>(Obj("SfxLoud", root)));
			GeneralPopUps(camera);
			LoadingScreen(camera);
			SceneTable.TournamentObjects(camera, "DontDestroyOnLoad");
			GameObject spinner = Obj("MachineLoading", camera);
			Add<MachineLoading>(spinner, "parentGO", Obj("Spinner", spinner), "up", Obj("Up", camera).transform, "btm", Obj("Bottom", camera).transform);
			foreach (int id in new[] { 1, 3, 5, 10 })
				Add<LoadingIcon>(Obj("LoadingIcon" + id, Obj("LoadingPanel" + id, camera)), "id", id, "waitTime", 10f);
			GameObject lost = Obj("ConnectionLostPopUp", camera);
			ConnectionLostPopUp lostPopUp = Add<ConnectionLostPopUp>(lost);
			Label("Title", lost, "Connection lost");
			foreach (string button in new[] { "TryAgain", "Support", "Offline" })
				Button(button, lost, lostPopUp);
			return root;
		}

		static void GeneralPopUps(GameObject parent)
		{
			GameObject two = Obj("GeneralPopUp", parent);
			GeneralPopUp popUp = Add<GeneralPopUp>(two);
			PopUpStrings[] twoButtons = { PopUpConstants.DELETE_MACHINE, PopUpConstants.EXIT_LOBBY, PopUpConstants.EXIT,
				PopUpConstants.NO_INTERNET_RETRY_SPLASH, PopUpConstants.CONNECTION_LOST, PopUpConstants.MAINTAINENANCE };
			popUp.popUps = Array.ConvertAll(twoButtons, texts => Panel(two, texts, popUp, true));
			popUp.deletePopUpSprite = Sprite("MachineTitle", popUp.popUps[0]);

			GameObject one = Obj("GeneralPopUpSingle", parent);
			GeneralPopUpSingle single = Add<GeneralPopUpSingle>(one, "title", Label("Title", one), "okLbl", Label("OkLabel", one));
			PopUpStrings[] oneButton = { PopUpConstants.CONNECTION_LOST, PopUpConstants.NO_INTERNET, PopUpConstants.DOWNLOAD_FAIL_NET,
				PopUpConstants.NO_NET_COINS_SAVED, PopUpConstants.MULTI_LOGIN, PopUpConstants.DOWNLOAD_FAIL_SPACE,
				PopUpConstants.MAINTAINENANCE, PopUpConstants.PRE_MAINTAINENANCE, PopUpConstants.NEW_UPDATE };
			single.popUps = Array.ConvertAll(oneButton, texts => Panel(one, texts, single, false));
		}

		/// <summary>One panel of a popup: its text and its buttons, hidden until the popup picks it.</summary>
		static GameObject Panel(GameObject popUp, PopUpStrings texts, Component owner, bool withCancel)
		{
			GameObject panel = Obj("Panel", popUp, false);
			if (withCancel)
				Label("Message", panel, texts.title);
			Label("OkLabel", Button("OkButton", panel, owner), withCancel ? texts.ok : "");
			if (withCancel)
				Button("CancelButton", panel, owner);
			return panel;
		}
	}
}
