using UnityEngine;

namespace com.alvaren.asftu
{
    /// <summary>
    /// Makes a group of birds fly away when interacted. Hidden when the weather is not clear
    /// </summary>
    public class BirdInterractController : InteractableObject
    {
        public BirdBehavior[] birds;

        public override void Interact()
        {
            foreach (BirdBehavior bird in birds)
            {
                bird.IdleToFly();
            }
        }

        /// <summary>
        /// Checked each time the object is enabled: any weather level above zero disables the whole
        /// group, so birds only appear in clear weather.
        /// </summary>
        private void OnEnable()
        {
            if (WeatherManager.GetWeatherLevel() > WeatherManager.WEATHER_LEVEL_SUNNY)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
