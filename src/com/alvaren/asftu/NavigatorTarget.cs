using System.Collections.Generic;
using UnityEngine;

namespace com.alvaren.asftu{
	/// <summary>
	/// An object the navigator companion can walk to. It offers one or more stand points, as offsets
	/// from its position; the navigator takes the nearest.
	/// </summary>
	public class NavigatorTarget : MonoBehaviour{
		public List<Vector2> navigatorPosition = new List<Vector2>();
	}
}
