/*
 * Spins every child of this object each frame. Through GameManager's hurdle-collider delegates,
 * which Start subscribes to, it also switches all the children's colliders off and on.
 */
using UnityEngine;

public class Rotater : MonoBehaviour {

	[Header("Object To Rotate")]
	public Vector3 rotate_Direction;
	public Vector3 reset_Rotation;
	public float rotation_Speed;
	Collider[] child_Collider;

	void Start () 
	{
		child_Collider = new Collider[transform.childCount];

		for (int i = 0; i < transform.childCount; i++) {
			child_Collider [i] = transform.GetChild (i).GetComponent<Collider> ();
		}
		GameManager.instance.enableHurdle_Collider += new GameManager.Disabel_Enable_Hurdle_Collider (Enable_Collider);
		GameManager.instance.disabelHurdle_Collider += new GameManager.Disabel_Enable_Hurdle_Collider (Disable_Collider);
	}

	// Update is called once per frame
	void Update () 
	{
		for (int i = 0; i < transform.childCount; i++) {
			// The step is rotate_Direction * rotation_Speed degrees per second, scaled by
			// Time.deltaTime. Direction (0,1,0) at speed 90 turns each child 90 degrees a second
			// about its local Y axis.
			transform.GetChild (i).transform.localRotation *= Quaternion.Euler (rotate_Direction * rotation_Speed * Time.deltaTime);
		}
	}

	void Disable_Collider ()
	{
		for (int i = 0; i < child_Collider.Length; i++) {
			child_Collider [i].enabled = false;
		}
	}

	void Enable_Collider()
	{
		for (int i = 0; i < child_Collider.Length; i++) {
			child_Collider [i].enabled = true;
		}
	}
}
