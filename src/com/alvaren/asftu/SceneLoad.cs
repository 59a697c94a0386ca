using UnityEngine;
using DG.Tweening;

namespace com.alvaren.asftu{
	public class SceneLoad : MonoBehaviour{
		public enum SceneLoadFadeType{
			None,
			Eye,
			Fade,
			DimensionalRift,
			FadeIn
		}

		public enum SceneLoadTargetType{
			SceneName,
			Gate,
			Room
		}

		public struct SceneName
		{
			public const string Initializer = "Initializer";
			public const string LoadingScene = "LoadingScene";
			public const string MainMenu = "MainMenu";
			public const string BaseCamp = "BaseCamp";
			public const string Classroom = "Classroom";
			public const string ThankYouScene = "ThankYouScene";
		}

		public static SceneLoad Instance{
			get;
			private set;
		}
		public bool IsLoading{
			get{return isLoading;}
		}

		public static Color trpBlack = new Color(0,0,0,0);
		public static Color trpWhite = new Color(1,1,1,0);

		private static string prevScene;
		public static string PrevScene{
			get{return prevScene;}
		}
		public UnityEngine.UI.Image fader;
		public UnityEngine.UI.Image border;
		public UnityEngine.UI.Image borderTop;
		public UnityEngine.UI.Image borderBot;
		[UnityEngine.SerializeField]
		private UnityEngine.UI.Image loadingAnim;
		public Animator animator;
		
		private bool isLoading = false;

		[FMODUnity.EventRefAttribute]
		[SerializeField]
		string riftDiveSFX = default;

		void Awake(){
			if(Instance == null){				
				Instance = this;
				DontDestroyOnLoad (gameObject); 

				GetComponent<Canvas>().worldCamera = AsftuMainCamera.Instance.UICamera;
			}else if(Instance != this){
				Destroy (gameObject);
			}
		}

		public static void MoveScene(SceneLoadSetting sceneLoadSetting, bool autoSave = false){
			MapInfo.CAN_CHANGE_BGM = true;
			MapInfo.CAN_CHANGE_AMBIENCE = true;
			prevScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

			if(DialogBox.mainDialogBox != null){DialogBox.mainDialogBox.ForceHide(true);}

			if(Instance != null){
				Instance.StartCoroutine(Instance.LoadAsync(sceneLoadSetting, autoSave));
			}else{
				UnityEngine.SceneManagement.SceneManager.LoadScene(sceneLoadSetting.sceneName);
			}

			TimeManager.Instance.SetMainTimeScaleMultiplier(1f);
		}

		System.Collections.IEnumerator FadeOut(float timer){
			var oriC = fader.color;
			oriC.a = 0f;
			fader.color = oriC;
			fader.DOFade(1f, timer);
			yield return new WaitForSeconds(timer);
		}

		System.Collections.IEnumerator FadeIn(float timer){
			fader.DOFade(0f, timer);
			yield return new WaitForSeconds(timer);
		}
		

		System.Collections.IEnumerator LoadAsync(SceneLoadSetting setting, bool autoSave = false){
			TimeManager.Instance.Reset();
			isLoading = true;
			PlayerController.Instance.SetControllable(false, setting.setPlayerAnimationToIdle);
			PlayerController.Instance.boxCollider.enabled = false;
			if(setting.fadeType == SceneLoadFadeType.Fade){
				fader.color = setting.fadeColor;
				yield return(StartCoroutine(FadeOut(setting.fadeTimer)));
			}else if(setting.fadeType == SceneLoadFadeType.FadeIn){
				fader.color = setting.fadeColor;
			}else if (setting.fadeType == SceneLoadFadeType.Eye){
				yield return (StartCoroutine(AsftuMainCamera.Instance.CloseEyeTransition(.75f)));
			}else if (setting.fadeType == SceneLoadFadeType.DimensionalRift){
				AudioManager.Instance.PlaySFX(riftDiveSFX);
				
				animator.Play("DimensionalRift");
				yield return new WaitForSeconds(3.85F);
				yield return (StartCoroutine(FadeOut(0f)));
			}else if (setting.fadeType == SceneLoadFadeType.None){
				fader.color = Color.black;
			}

			if(!setting.hideLoadingAnimation){
				loadingAnim.gameObject.SetActive(true);
				loadingAnim.SetAlpha(0f);
				loadingAnim.DOFade(1f, 0.1f);
			}else{
				loadingAnim.gameObject.SetActive(false);
			}

			var startTime = Time.time;

			BookMenuUI.Instance.Reset();// if player still in book menu ui
			AsftuMainCamera.Instance.dialogueFader.SetAlpha(0f);//to prevent dialogue box fade in which make the fading effect weird

			NavigatorManager.Instance.RemoveNavigator(false, false);
			FollowerManager.Instance.RemoveFollower(false);

			AsftuMainCamera.Instance.SetToTrackPlayer();
			while(Time.time - startTime < setting.waitTimer){
				yield return null;
			}
			PauseMenu.enableToOpen = true;

			yield return StartCoroutine(LoadAndUnload("LoadingScene", false , true));

			var player = PlayerController.Instance;
			if(player.getControllable() != setting.playerControl){
				player.toggleControllable();
			}
			player.ResetPlayer();

			var sceneName = setting.GetTargetSceneName();
			yield return StartCoroutine(LoadAndUnload(sceneName));
			player.sr.flipX = setting.isDirectLeft;

			var targetPosition = new Vector3();
			if(setting.targetType == TargetSceneToMoveType.Gate){
				var gates = FindObjectsOfType<Gate>();
				int i = 0;
				for (; i < gates.Length; i++)
				{
					var gate = gates[i];
					if(gate.gateReference == setting.moveToGate){
						targetPosition = gate.transform.position + (player.CurrentDirection == PlayerController.Direction.Left ? (Vector3)gate.spawnPositionLeft : (Vector3)gate.spawnPositionRight);
						break;
					}
				}

				if(i >= gates.Length ){
					throw new System.Exception("Cant Find Gate " +MapNodeCanvas.GetGate(setting.moveToGate).name );
				}
			}else{
				if(setting.moveToObjectName != ""){
					var moveToGameObject = GameObject.Find(setting.moveToObjectName);
					targetPosition = moveToGameObject.transform.position;
				}else{
					targetPosition = setting.moveToPosition;
				}				
			}

			targetPosition.z = -0.001f;
			player.transform.position = targetPosition;
			player.charInteract.clearInteract();			

			//if saving before then load scene set initial position otherwise will saving weird initial position
			setting.onSceneLoadedActionBeforeSave?.Invoke(UnityEngine.SceneManagement.SceneManager.GetActiveScene(), setting.loadSceneMode);

			AsftuMainCamera.Instance.CenterCameraToPlayerImmediately();
			AsftuMainCamera.Instance.ConstraintPosition();

			player.boxCollider.enabled = true;

			Fungus.Parallax.MoveAllParallaxImmediately();
			
			var map = FindObjectOfType<MapInfo>();
			var room = map != null ? MapNodeCanvas.GetRoom(map.room) : null;

			if(room != null && map != null){
				if(AsftuMainManager.CurrentSessionData.currentNavigator.HasValue && map.showNavigator){
					NavigatorManager.Instance.ShowNavigator(AsftuMainManager.CurrentSessionData.currentNavigator.Value, null , targetPosition, true);
				}

				if(AsftuMainManager.CurrentSessionData.currentFollower.HasValue && map.showFollower){
					var targetPos = targetPosition + (player.CurrentDirection == PlayerController.Direction.Right ? new Vector3(-0.2f, 0f, 0f) : new Vector3(0.2f, 0f, 0f)) ;
					FollowerManager.Instance.ShowFollower(AsftuMainManager.CurrentSessionData.currentFollower.Value, null, targetPos, true);
				}
				var savePointName = room.name;
				#if UNITY_EDITOR
				Debug.Log(savePointName);
				#endif
				Fungus.FungusManager.Instance.SaveManager.AddSavePoint(savePointName, GlobalVariableLibrary.Instance.general_chapter.RuntimeValue.ToString());
				
				if(autoSave){
					AsftuSaveManager.Instance.SaveSlot(0);
					AsftuSaveManager.Instance.SaveMainData();
				}
			}

			if(loadingAnim.gameObject.activeInHierarchy){
				loadingAnim.gameObject.SetActive(false);
			}

			if(setting.fadeType == SceneLoadFadeType.Fade || setting.fadeType == SceneLoadFadeType.FadeIn){
				fader.color = setting.fadeColor;
				StartCoroutine(FadeIn(setting.fadeTimer));
			}else if (setting.fadeType == SceneLoadFadeType.Eye){
				StartCoroutine(AsftuMainCamera.Instance.OpenEyeTransition(.75f));
			}else if (setting.fadeType == SceneLoadFadeType.DimensionalRift){
				StartCoroutine(FadeIn(1f));
			}else if (setting.fadeType == SceneLoadFadeType.None){
				fader.color = new Color(0f, 0f, 0f, 0f);
			}
			isLoading = false;

			yield return null;

			
			setting.onSceneLoadedActionAfterSave?.Invoke(UnityEngine.SceneManagement.SceneManager.GetActiveScene(), setting.loadSceneMode);

			if(AsftuMainManager.CurrentSessionData.spacediveData.justEnterSpacedive){
				SpacediveManager.Instance.EnterSpacediveSceneEnd();
			}
			else if(AsftuMainManager.CurrentSessionData.spacediveData.justExitFromSpacedive){
				SpacediveManager.Instance.ExitSpacediveEnd();
			}

			Fungus.Flowchart.BroadcastFungusMessage("EnterFrom_"+prevScene);

			InputManager.Instance.ClearInputState();
		}

		System.Collections.IEnumerator LoadAndUnload(string sceneName, bool checkForChapterObjectContainer = true,  bool waitForUnloading = false){
			var lastScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
			AsyncOperation asyncLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
			Debug.Log(asyncLoad.ToString());
			asyncLoad.allowSceneActivation = true;
			
			while (!asyncLoad.isDone) {
				yield return null;
			}

			if(checkForChapterObjectContainer){
				CheckForChapterObjectContainer();
			}

			asyncLoad = UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(lastScene);
			if(waitForUnloading){
				while (!asyncLoad.isDone) {
					yield return null;
				}
			}

			var sceneToLoad = UnityEngine.SceneManagement.SceneManager.GetSceneByName(sceneName);
			if(string.IsNullOrEmpty(sceneToLoad.name)){
				sceneToLoad =  UnityEngine.SceneManagement.SceneManager.GetSceneByPath(sceneName);
			}
			
			UnityEngine.SceneManagement.SceneManager.SetActiveScene(sceneToLoad);
		}

		private void CheckForChapterObjectContainer(){
			var chapterObjectContainers = Resources.FindObjectsOfTypeAll<ChapterObjectContainer>();

			var containersInScene = new System.Collections.Generic.List<ChapterObjectContainer>();
			for (int i = 0; i < chapterObjectContainers.Length; i++)
			{
				var coc = chapterObjectContainers[i];

				if(coc.hideFlags != HideFlags.NotEditable && coc.hideFlags != HideFlags.HideAndDontSave){
					containersInScene.Add(coc);
				}
			}

			var currChapter = GlobalVariableLibrary.Instance.general_chapter.RuntimeValue;
			for (int i = 0; i < containersInScene.Count; i++)
			{
				var coc = containersInScene[i];
				coc.gameObject.SetActive(coc.chapter == currChapter);
			}

		}
	}
}
