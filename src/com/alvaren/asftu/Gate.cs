/*
 * Gate adds scene-moving interaction components to its colliders at startup and copies its
 * direction, sign direction and target gate reference onto each one. Awake requests a
 * collision-triggered mover for the collision area. It then sets up the optional key area
 * according to the sign direction: the area either shows an icon, becomes a key-triggered mover,
 * or gets nothing. After a move, SceneLoad finds the gate whose gateReference matches and places
 * the player at the gate's position plus spawnPositionLeft or spawnPositionRight. Editor
 * context-menu helpers reshape the colliders and spawn offsets, and use the map node canvas to
 * fill in the target gate id and the object name.
 */
using UnityEngine;

namespace com.alvaren.asftu{
	public class Gate : NavigatorTarget{
		public BoxCollider2D collisionArea;
		public BoxCollider2D keyArea;
		public Vector2 spawnPosition;
		public Vector2 spawnPositionLeft;
		public Vector2 spawnPositionRight;
		public GateReference gateReference;
		public GateReference targetGateReferenceToMove;
		public string suffixSceneName;
		public InteractableObject_MoveScene.Direction setDirection;
		public InteractableObject_MoveScene.SignDirection signDirection;
		public UnityEngine.SceneManagement.LoadSceneMode loadSceneMode;
		
		private void Awake(){ 
			// navigatorPosition falls back to spawnPosition only when nothing was set, so after
			// Awake the list is never empty.
			if(navigatorPosition.Count < 1){
				navigatorPosition.Add(spawnPosition);
			}

			// InitInteraction returns null and adds nothing when the collider is missing.
			InitInteraction(collisionArea, InteractableObject.InteractionTriggerType.Collission);
			if(keyArea != null){
				// With none or signInteraction, the key area only shows an icon, chosen by adding
				// one to the sign direction's numeric value. With signLeft or signRight it becomes
				// a key-triggered mover. Any other sign direction, such as signUp or signDown,
				// adds nothing to the key area.
				switch(signDirection){
					case InteractableObject_MoveScene.SignDirection.none:
					case InteractableObject_MoveScene.SignDirection.signInteraction:{
						keyArea.gameObject.AddComponent<InteractableObject_ShowIcon>().icon = (InteractionBalloon.Icon)((int)signDirection + 1);
						break;
					}
					case InteractableObject_MoveScene.SignDirection.signLeft:
					case InteractableObject_MoveScene.SignDirection.signRight:
					{
						InitInteraction(keyArea, InteractableObject.InteractionTriggerType.Key);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Adds a mover to the collider's object and maps the sign direction to the input key that
		/// triggers it. Sign directions not listed leave inputKeyType at the component's default.
		/// </summary>
		private InteractableObject_MoveScene InitInteraction(BoxCollider2D collider, InteractableObject.InteractionTriggerType triggerType){
			InteractableObject_MoveScene script = null;
			if(collider != null){
				script = collider.gameObject.AddComponent<InteractableObject_MoveScene>();
				script.type = triggerType;
				script.setDirection = setDirection;
				script.signDirection = signDirection;
				script.gateReference = targetGateReferenceToMove;

				switch(signDirection){
					case InteractableObject_MoveScene.SignDirection.signUp:{
						script.inputKeyType = InputKeyType.Up;
						break;
					}
					case InteractableObject_MoveScene.SignDirection.signDown:{
						script.inputKeyType = InputKeyType.Down;
						break;
					}
					case InteractableObject_MoveScene.SignDirection.signRight:{
						script.inputKeyType = InputKeyType.Right;
						break;
					}
					case InteractableObject_MoveScene.SignDirection.signLeft:{
						script.inputKeyType = InputKeyType.Left;
						break;
					}
				}
			}
			
			return script;
		}

		/// <summary>
		/// Narrows the collision area to 0.25 wide at the gate origin and puts a 0.5-wide key area
		/// 0.5 to the right. It sets every spawn x to 1, so an arriving player lands one unit right
		/// of the gate. The y values are kept.
		/// </summary>
		[ContextMenu("MakeLeftGate")]
		private void MakeLeftGate(){
			var colliderSize = collisionArea.size;
			colliderSize.x = 0.25f;
			var localPosition = new Vector3(0f,0f,0f);
			collisionArea.size = colliderSize;
			collisionArea.transform.localPosition = localPosition;

			colliderSize = keyArea.size;
			colliderSize.x = 0.5f;
			localPosition = new Vector3(0.5f,0f,0f);
			keyArea.size = colliderSize;
			keyArea.transform.localPosition = localPosition;

			spawnPosition.x = 1f;
			spawnPositionLeft.x = 1f;
			spawnPositionRight.x = 1f;
		}

		/// <summary>
		/// Mirror of MakeLeftGate: the key area sits at -0.5 and every spawn x is -1, so arrivals
		/// land one unit to the left.
		/// </summary>
		[ContextMenu("MakeRightGate")]
		private void MakeRightGate(){
			var colliderSize = collisionArea.size;
			colliderSize.x = 0.25f;
			var localPosition = new Vector3(0f,0f,0f);
			collisionArea.size = colliderSize;
			collisionArea.transform.localPosition = localPosition;

			colliderSize = keyArea.size;
			colliderSize.x = 0.5f;
			localPosition = new Vector3(-0.5f,0f,0f);
			keyArea.size = colliderSize;
			keyArea.transform.localPosition = localPosition;

			spawnPosition.x = -1f;
			spawnPositionLeft.x = -1f;
			spawnPositionRight.x = -1f;
		}

		/// <summary>
		/// Removes the collision area object, so this gate can only be used through the key area.
		/// The player arrives 0.5 left or right depending on facing. spawnPosition is left
		/// unchanged.
		/// </summary>
		[ContextMenu("MakeCenterGate")]
		private void MakeCenterGate(){
			if(collisionArea != null){
				DestroyImmediate(collisionArea.gameObject);
			}

			var colliderSize = keyArea.size;
			colliderSize.x = 0.3f;
			keyArea.size = colliderSize;
			var localPosition = new Vector3(0f,0f,0f);
			keyArea.transform.localPosition = localPosition;

			spawnPositionLeft.x = -0.5f;
			spawnPositionRight.x = 0.5f;
		}

		[ContextMenu("SetTargetGateToMoveAutomatically")]
		private void SetTargetGateToMoveAutomatically(){
			var moveToGate = MapNodeCanvas.GetGate(gateReference);
			// Takes the CounterId of this gate node's first connection knob as the target's
			// gateCounterId.
			targetGateReferenceToMove.gateCounterId = (moveToGate.connection(0) as NodeEditorFramework.GateConnectionKnob).CounterId;
		}

		[ContextMenu("RenameGate")]
		private void RenameGate(){
			var moveToGate = MapNodeCanvas.GetGate(targetGateReferenceToMove);
			name = "GateTo"+moveToGate.body.name;
		}
	}
}
