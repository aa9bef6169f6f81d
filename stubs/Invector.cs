// Stand-in for the Invector third-person controller store asset: only what the game's scripts use.
using UnityEngine;

namespace Invector
{
	public class vThirdPersonController : MonoBehaviour
	{
		public float currentHealth;
	}
}

namespace Invector.vCharacterController.vActions
{
	public class vTriggerGenericAction : MonoBehaviour { }
}
