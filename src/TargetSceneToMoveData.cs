using System;
using RoomManagement;
using UnityEngine;

/// <summary>
/// Serialized description of where a scene change leads: a scene name, gate and room, chosen
/// according to targetType.
/// </summary>
[Serializable]
public class TargetSceneToMoveData
{
	public TargetSceneToMoveType targetType;

	public string sceneName;

	public GateReference moveToGate;

	public RoomReference moveToRoom;
}
