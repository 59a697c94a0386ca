/*
 * A Fungus command that swaps scenes. It additively loads either the fixed unbound-mode scene or
 * the configured return scene, then makes that scene active. Next it unloads the scene that was
 * active when the command began, and only then lets the flowchart continue. The old scene's name
 * is captured in OnEnter before the coroutine starts, and the coroutine polls each async operation
 * once per frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Fungus
{

    [CommandInfo("Space Singleton",
        "Unbound Mode",
        "Manage unbound mode")]
    public class FungusUnbound : Command
    {
        [SerializeField] private bool isEnteringUnbound;
        [SerializeField] private string scene;
        private const string unboundArea = "UnboundMode";
        
        private string currentScene;
    
        public override void OnEnter()
        {
            currentScene = SceneManager.GetActiveScene().name;
            
            if (isEnteringUnbound)
            {
                StartCoroutine(LoadNewScene(unboundArea));
            }
            else
            {
                StartCoroutine(LoadNewScene(scene));
            }
        }

        private IEnumerator LoadNewScene(string newArea)
        {
            AsyncOperation newAreaLoading = SceneManager.LoadSceneAsync(newArea, LoadSceneMode.Additive);
            while (!newAreaLoading.isDone)
            {
                yield return null;
            }

            // The new scene is made active while the old one is still loaded, so an active scene
            // is already in place when the old one is unloaded.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(newArea));
            
            AsyncOperation previousRoomAreaUnload = SceneManager.UnloadSceneAsync(currentScene);
            while (!previousRoomAreaUnload.isDone)
            {
                yield return null;
            }

            // Continue runs only after both the load and the unload finish, so the next command
            // runs with the new scene in place.
            Continue();
        }

        public override string GetSummary()
        {
            if (isEnteringUnbound)
            {
                return "Unbound Mode";
            }

            return "Return to " + scene;
        }

        public override Color GetButtonColor()
        {
            return Color.magenta;
        }
    }
}
