/*
 * Component that declares a private PlayerAnimation field and no other members.
 */
using UnityEngine;

[AddComponentMenu("Project/Player/Animation/Animation Event Handler")]
public class AnimationEventHandleScript : MonoBehaviour {

	PlayerAnimation playerAnimation;

	
}
