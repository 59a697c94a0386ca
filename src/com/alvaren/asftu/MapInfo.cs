/*
 * MapInfo holds per-scene map settings, which are applied on Awake by the SetupMap coroutine.
 * SetupMap registers the room with the navigator if the map canvas knows it and shows or hides the
 * player. When the weather is above sunny it hides the listed objects. It then applies the camera
 * bounds and starting height. Audio is chosen only after SceneLoad exists and has finished
 * loading.
 */
using UnityEngine;

namespace com.alvaren.asftu{
	public class MapInfo : MonoBehaviour{
		public RoomReference room;
		public bool AllowRun;
		public float cameraBoundLeft;
		public float cameraBoundRight;
		public float cameraStartingY;

		public bool showWeather = true;
		public bool showRainFlash = true;
		public bool showDriftingCloud = true;
		public bool showBird = true;
		[SerializeField]
		private FMODUnity.EventReference AmbienceEvent = default;
		[SerializeField]
		private FMODUnity.EventReference BGMEvent = default;
		public float ambienceVolume = 1f;
		public string bgmParameterName;
		public float bgmParameterValue;

		public bool showAtma = true;
		public bool showNavigator = true;
		public bool showFollower = true;
		
		public GameObject[] deactivatedObjectsWhenNotSunny;
		/// <summary>
		/// These static flags let other code keep the current music or ambience across a map
		/// change. SceneLoad.MoveScene sets both back to true on every move.
		/// </summary>
		public static bool CAN_CHANGE_BGM = true;
		public static bool CAN_CHANGE_AMBIENCE = true;

		void Awake(){
			StartCoroutine(SetupMap()); 
		}

		public System.Collections.IEnumerator SetupMap(){
			if(MapNodeCanvas.GetRoom(room) != null)
				NavigatorManager.Instance.SetCurrentRoom(room);
			PlayerController.Instance.SetActive(showAtma);
			var weatherLevel = WeatherManager.GetWeatherLevel();
			if(weatherLevel > WeatherManager.WEATHER_LEVEL_SUNNY){
				for (int i = 0; i < deactivatedObjectsWhenNotSunny.Length; i++)
				{
					deactivatedObjectsWhenNotSunny[i].SetActive(false);
				}
			}
			UpdateCameraBound();
			var camPos = AsftuMainCamera.Instance.transform.position;
			camPos.y = cameraStartingY;
			AsftuMainCamera.Instance.transform.position = camPos;

			// Waiting here keeps audio from switching during the transition. It also covers scenes
			// opened before SceneLoad exists.
			while(SceneLoad.Instance == null || SceneLoad.Instance.IsLoading){
				yield return null;
			}

			// Levels strictly between sunny and cloudy play rain ambience and stop the BGM,
			// skipping this map's own events and the change flags.
			if(weatherLevel > WeatherManager.WEATHER_LEVEL_SUNNY && weatherLevel < WeatherManager.WEATHER_LEVEL_CLOUDY){
				AudioManager.Instance.PlayAmbience(WeatherManager.Instance.RainAmbienceEvent, 1f);
				AudioManager.Instance.StopBGM();
			}else{
				if(CAN_CHANGE_BGM){
					// An unset BGM event stops the current BGM instead of keeping it. BGM plays at
					// ambienceVolume, and its optional parameter is applied only when a name is
					// set.
					if(!BGMEvent.IsNull){						
						AudioManager.Instance.PlayBGM(BGMEvent, ambienceVolume);
						if(!string.IsNullOrEmpty(bgmParameterName)){
							AudioManager.Instance.ChangeBGMParameter(bgmParameterName, bgmParameterValue);
						}
					}else{
						AudioManager.Instance.StopBGM();
					}
				}

				if(CAN_CHANGE_AMBIENCE){
					if(!AmbienceEvent.IsNull){
						AudioManager.Instance.PlayAmbience(AmbienceEvent, ambienceVolume);
					}else{
						AudioManager.Instance.StopAmbience();
					}
				}
			}
		}

		/// <summary>
		/// Pushes the horizontal camera limits to the main camera and refreshes the weather.
		/// SetupMap calls this, and it is public so the bounds can be reapplied later.
		/// </summary>
		public void UpdateCameraBound(){
			AsftuMainCamera.Instance.minX = cameraBoundLeft;
			AsftuMainCamera.Instance.maxX = cameraBoundRight;
			WeatherManager.Instance.UpdateWeather();
		}

	}
}
