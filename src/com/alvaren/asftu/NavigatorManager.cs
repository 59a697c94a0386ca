/*
 * Persistent manager that finds a route between map rooms and shows one of six companion
 * navigators. The current room and the target room are set separately, and once both are known
 * UpdatePath runs a breadth-first search over connected, unblocked gate knobs and tells the active
 * navigator to call UpdateTarget. The target reference and object name are also written to session
 * data, as is the type of the navigator shown. Only one navigator is active at a time. Update
 * forwards a per-frame call to it, and RemoveNavigator parks it back under this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.Events;
using NodeEditorFramework;
using NodeEditorFramework.Standard;
using FMODUnity;
using UnitySceneReference;

namespace com.alvaren.asftu
{
	public class NavigatorManager : MonoBehaviour
	{
		/// <summary>
		/// Awake assigns this with no check for an existing instance, so the most recently awoken
		/// manager replaces any earlier one.
		/// </summary>
		private static NavigatorManager instance;
		private static bool hasInitiated = false;

		public enum NavigatorType
		{
			Bosque,
			Raya,
			Admiral,
			Lulu,
			Marin,
			Nirmala,
			None
		}

		/// <summary>
		/// Null whenever no navigator is shown; only ShowNavigator sets it and only RemoveNavigator
		/// clears it.
		/// </summary>
		private CharacterNavigator currentNavigator = null;

		[SerializeField] private CatNavigator bosqueNavigator = null;
		[SerializeField] private HumanNavigator rayaNavigator = null;
		[SerializeField] private CatNavigator admiralNavigator = null;
		[SerializeField] private HumanNavigator luluNavigator = null;
		[SerializeField] private HumanNavigator marinNavigator = null;
		[SerializeField] private HumanNavigator nirmalaNavigator = null;
		
		private RoomNode currentRoom = null;
		private RoomNode targetRoom = null;
		/// <summary>
		/// Gates in order from currentRoom to targetRoom. It is null before the first UpdatePath
		/// and empty when no route exists or both rooms are the same.
		/// </summary>
		private List<GateConnectionKnob> path = null;

		#region Property Accessors

		public static NavigatorManager Instance
		{
			get { return instance; }
		}

		public static bool HasInitiated
		{
			get { return hasInitiated; }
		}

		public CharacterNavigator CurrentNavigator
		{
			get { return currentNavigator; }
		}
		
		public RoomNode TargetRoom
		{
			get { return targetRoom; }
		}
		
		/// <summary>
		/// Read from session data rather than a field, so it returns whatever SetTargetRoom stored
		/// most recently.
		/// </summary>
		public string TargetObject
		{
			get { return AsftuMainManager.CurrentSessionData.currentNavigatorTargetObject; }
		}

		#endregion
		
		#region Main Functions
		
		private void Awake()
		{
			instance = this;
			hasInitiated = true;

			// Any navigator parked under this object by RemoveNavigator survives scene loads along
			// with it.
			DontDestroyOnLoad(gameObject);
			
			// All six navigators are initialised up front whichever one is shown later, so every
			// serialized reference must be assigned.
			bosqueNavigator.Init();
			rayaNavigator.Init();
			admiralNavigator.Init();
			luluNavigator.Init();
			marinNavigator.Init();
			nirmalaNavigator.Init();
		}
		
		private void Update()
		{
			if (currentNavigator != null)
			{
				currentNavigator.UpdateDefault();
			}
		}
		
		#endregion

		#region Methods
		
		public void SetCurrentRoom(RoomReference roomRef)
		{
			SetCurrentRoom(MapNodeCanvas.GetRoom(roomRef));
		}

		/// <summary>
		/// Recomputes the route only if a target exists; otherwise SetTargetRoomInternal computes
		/// it later once a target is set.
		/// </summary>
		public void SetCurrentRoom(RoomNode room)
		{
			currentRoom = room;
			if (targetRoom != null)
			{
				UpdatePath();
			}
		}

		/// <summary>
		/// Writes to session data before resolving the room, so RemoveNavigator's
		/// SetTargetRoom(null, "") clears the stored target as well.
		/// </summary>
		public void SetTargetRoom(RoomReference roomRef, string targetObject)
		{
			AsftuMainManager.CurrentSessionData.currentNavigatorTargetRoom = roomRef;
			AsftuMainManager.CurrentSessionData.currentNavigatorTargetObject = targetObject;
			SetTargetRoomInternal(MapNodeCanvas.GetRoom(roomRef));
		}

		private void SetTargetRoomInternal(RoomNode room)
		{
			targetRoom = room;
			if (currentRoom != null)
			{
				UpdatePath();
			}
		}

		public void UpdatePath()
		{
			path = GetShortestPath(currentRoom, targetRoom);
			if (currentNavigator != null)
			{
				currentNavigator.UpdateTarget();
			}
		}
		
		/// <summary>
		/// Returns false in the target room itself, because the path there is empty.
		/// </summary>
		public bool CheckIfPathExist()
		{
			return currentRoom != null && targetRoom != null && path != null && path.Count > 0;
		}

		/// <summary>
		/// Caller must first check CheckIfPathExist; a null or empty path throws here.
		/// </summary>
		public GateConnectionKnob GetForemostGate()
		{
			return path[0];
		}

		/// <summary>
		/// Breadth-first search. prev maps each discovered room to the knob used to enter it, which
		/// marks the room visited and lets the route be rebuilt backwards. Rooms are reached in
		/// order of gate count, so the first time target is dequeued gives a route with the fewest
		/// gates.
		/// </summary>
		public List<GateConnectionKnob> GetShortestPath(RoomNode start, RoomNode target)
		{
			List<GateConnectionKnob> path = new List<GateConnectionKnob>();
			Queue<RoomNode> queue = new Queue<RoomNode>();
			Dictionary<RoomNode, GateConnectionKnob> prev = new Dictionary<RoomNode, GateConnectionKnob>();
			queue.Enqueue(start);
			bool found = false;
			while (queue.Count > 0)
			{
				RoomNode current = queue.Dequeue();
				if (current == target)
				{
					found = true;
					break;
				}
				// Only knobs that are connected and not Blocked are followed, and
				// connection(0).body is treated as the room on the far side.
				foreach (GateConnectionKnob knob in current.dynamicConnectionPorts)
				{
					if (knob.connected() && !knob.Blocked)
					{
						RoomNode connectedNode = (RoomNode)knob.connection(0).body;
						if (!prev.ContainsKey(connectedNode))
						{
							prev[connectedNode] = knob;
							queue.Enqueue(connectedNode);
						}
					}
				}
			}

			// Walks back from target through knob.body, the room each knob belongs to. Example: A
			// -g1-> B -g2-> C with target C collects [g2, g1], which Reverse turns into [g1, g2].
			if (found)
			{
				RoomNode currentNode = target;
				while (currentNode != start)
				{
					GateConnectionKnob knob = prev[currentNode];
					path.Add(knob);
					currentNode = (RoomNode)knob.body;
				}
				path.Reverse();
			}
			// Returns an empty list, never null, when the target is unreachable.
			return path;
		}
		
		public void ShowNavigator(NavigatorType type, Transform parent, Vector3 pos, bool addDefaultRelativePos = false)
		{
			// Nothing is shown when no target room is set or CheckOnDestination already reports
			// arrival.
			if (!CheckOnDestination() && targetRoom != null)
			{
				RemoveNavigator();
				currentNavigator = GetNavigator(type);
				if (addDefaultRelativePos)
				{
					// Adds the navigator's own offset, so pos can be the player's position.
					pos = pos + currentNavigator.DefaultRelativePosToPlayer;
				}
				currentNavigator.transform.parent = parent;
				currentNavigator.transform.position = pos;
				currentNavigator.Spawn();
				AsftuMainManager.CurrentSessionData.currentNavigator = type;
			}
		}
		
		public bool CheckOnDestination()
		{
			// A pending target object means the player never counts as arrived, even inside the
			// target room.
			if (AsftuMainManager.CurrentSessionData.currentNavigatorTargetObject != "")
			{
				return false;
			}
			return currentRoom == targetRoom;
		}

		public void RemoveNavigator(bool setCurrentNavigatorNull = false, bool clearTargetRoom = false)
		{
			if (currentNavigator != null)
			{
				// The navigator is re-parented to the persistent manager before it is hidden, so
				// it is not destroyed along with a scene object it was attached to.
				currentNavigator.transform.parent = transform;
				currentNavigator.gameObject.SetActive(false);
				currentNavigator = null;
			}

			if (setCurrentNavigatorNull)
			{
				AsftuMainManager.CurrentSessionData.currentNavigator = null;
			}
			if (clearTargetRoom)
			{
				// Clears both the session target and the resolved targetRoom.
				SetTargetRoom(null, "");
			}
		}
		
		public CharacterNavigator GetNavigator(NavigatorType navigatorType)
		{
			switch (navigatorType)
			{
				case NavigatorType.Admiral:
					return admiralNavigator;
				case NavigatorType.Bosque:
					return bosqueNavigator;
				case NavigatorType.Raya:
					return rayaNavigator;
				case NavigatorType.Lulu:
					return luluNavigator;
				case NavigatorType.Marin:
					return marinNavigator;
				case NavigatorType.Nirmala:
					return nirmalaNavigator;
				default:
					return null;
			}
		}

		/// <summary>
		/// Returns a Type, not an instance; None and any unlisted value give null.
		/// </summary>
		public static System.Type GetAnimationState(NavigatorType navigatorType)
		{
			switch (navigatorType)
			{
				case NavigatorType.Admiral:
					return typeof(AnimationStateAdmiral);
				case NavigatorType.Bosque:
					return typeof(AnimationStateAdmiral);
				case NavigatorType.Raya:
					return typeof(AnimationStateRaya);
				case NavigatorType.Lulu:
					return typeof(AnimationStateLulu);
				case NavigatorType.Marin:
					return typeof(AnimationStateMarin);
				case NavigatorType.Nirmala:
					return typeof(AnimationStateNirmala);
				default:
					return null;
			}
		}

		public void Reset()
		{
			// Hides the navigator and clears the session's navigator type and target together.
			RemoveNavigator(true, true);
		}
		
		#endregion
	}
}
