/*
 * Outside the Initializer scene, before the game has initialized, this hides every root object and
 * after 0.1 s moves to Initializer with no fade. MoveScene records this scene as previous, so the
 * Initializer later returns here.
 */
using UnityEngine;

namespace com.alvaren.asftu{
	public class InitializerChecker : MonoBehaviour{
		private void Awake(){
			var activeScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
			if(activeScene.name != "Initializer" && !AsftuMainManager.HasInitialized){
				foreach(var rootObject in activeScene.GetRootGameObjects()){
					rootObject.gameObject.SetActive(false);
				}
				Invoke("MoveScene", 0.1f);
			}
		}

		private void MoveScene(){
			SceneLoad.MoveScene(new SceneLoadSetting(){sceneName = "Initializer", fadeType = SceneLoad.SceneLoadFadeType.None});
		}
	}
}
