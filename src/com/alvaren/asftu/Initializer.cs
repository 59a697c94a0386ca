/*
 * Runs the boot sequence. Awake starts Init, which sets up the story, save, achievement,
 * localization, resolution, inventory and collectible managers, marks the game as initialized and
 * sets vsync and the frame rate. After one frame it loads the input config and either shows the
 * language picker or applies the saved language before starting Loading. Loading resets the game,
 * then either goes to nextScene (through the splash, or directly in expo builds) or returns to the
 * previous scene. Both paths wait for any language download first.
 */
using UnityEngine;

namespace com.alvaren.asftu{
	public class Initializer : MonoBehaviour{
		public SplashScreen splashScreen;
		public string nextScene;
		public ChooseLanguageScreen chooseLanguageScreen;
		public NirmalaStoryLibrary nirmalaStoryLibrary;

		public void Awake(){
			StartCoroutine(Init());
		}

		public System.Collections.IEnumerator Init(){
			Cursor.visible = false;
			var steamInitialized = SteamManager.Initialized;
			//Init Nirmala
			NirmalaStoryManager.Init(nirmalaStoryLibrary);

			AsftuSaveManager.InitNewInstance();
			AchievementManager.TryToUnlockAllAchievedAchievement();
			Debug.Log(Fungus.FungusManager.Instance);
			//Init Fungus Localization
			I2.Loc.LocalizationManager.InitializeIfNeeded();
			LocalizationManager.Init();	
			// Init Resolution
			ResolutionManager.InitResolution();
			//Init InventoryManager
			InventoryManager.Init();
			//Init CollectibleManager
			CollectibleManager.Init();
			//Initialization finished
			AsftuMainManager.SetInitialized();


			var refreshRate = Screen.currentResolution.refreshRate;
			// Example: at 144 Hz, floor(144/45) = 3, so vSyncCount is 3. Rates of 45 Hz or less
			// give 1.
			QualitySettings.vSyncCount = refreshRate > 45 ? Mathf.FloorToInt(refreshRate / 45f) : 1;
			Application.targetFrameRate = 60;

			chooseLanguageScreen.gameObject.SetActive(false);

			yield return null;
			//Load input config
			InputManager.Instance.LoadConfig();
			
			//Check active language
			if(string.IsNullOrEmpty(AsftuSaveManager.Instance.mainData.activeLanguage)){			
				LocalizationManager.SetActiveLanguage(AsftuSaveManager.Instance.mainData.activeLanguage);
				AsftuSaveManager.Instance.SaveMainData();
				chooseLanguageScreen.Show(()=>{
					StartCoroutine(Loading());
				});
			}else{
				LocalizationManager.SetActiveLanguage(AsftuSaveManager.Instance.mainData.activeLanguage);
				StartCoroutine(Loading());
			}			
		}

		private System.Collections.IEnumerator Loading(){
			yield return null;
			IngameTouchControllerManager.Instance.gameObject.SetActive(false);
			AsftuMainManager.ResetGame(true, false);
			// PrevScene holds the active scene name that SceneLoad.MoveScene records on every
			// move. It is empty on a fresh boot and set when another scene, such as one guarded by
			// InitializerChecker, redirected here.
			if(string.IsNullOrEmpty(SceneLoad.PrevScene)){
				if(GlobalVariableLibrary.Instance.general_isExpoBuild.RuntimeValue){
					GoToNextScreen();
				}else{
					splashScreen.StartSplash(GoToNextScreen);
				}
			}else{
				StartCoroutine(GoToPreviousScreenCoroutine());
			}
		}

		void GoToNextScreen(){
			StartCoroutine(GoToNextScreenCoroutine());
		}

		System.Collections.IEnumerator GoToNextScreenCoroutine(){
			// Polls each frame so the next scene does not load while a language is still
			// downloading.
			while(LocalizationManager.IsDownloadingLanguage){
				yield return null;
			}
			SceneLoad.MoveScene(new SceneLoadSetting(){sceneName = nextScene, fadeType = SceneLoad.SceneLoadFadeType.Fade, moveToPosition = new Vector2(0f, -1.02f)});
		}

		System.Collections.IEnumerator GoToPreviousScreenCoroutine(){
			while(LocalizationManager.IsDownloadingLanguage){
				yield return null;
			}
			SceneLoad.MoveScene(new SceneLoadSetting(){sceneName = SceneLoad.PrevScene, fadeType = SceneLoad.SceneLoadFadeType.Fade, moveToPosition = new Vector2(0f, -1.02f), automaticallySelectedPreviousObject = true});
		}
	}
}
