// Replacements for the standard-asset first-person controller scripts MouseLook and
// CharacterMotor: the fields the game sets and reads; the host moves the player itself.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
	public float minimumX = -360, maximumX = 360, minimumY = -60;
}

public class CharacterMotor : MonoBehaviour
{
	public bool canControl = true;
	public bool grounded = true;
	public CharacterMotorMovement movement = new CharacterMotorMovement();
}

public class CharacterMotorMovement
{
	public float gravity = 10;
}
