// Stand-in for Camera Filter Pack (not rebuilt): the camera effects src switches on and off. Nothing is drawn.
using UnityEngine;

public class CameraFilterPack_FX_Glitch1 : MonoBehaviour { }
public class CameraFilterPack_Color_Sepia : MonoBehaviour { }
