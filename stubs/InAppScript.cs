// Stand-in for in-app billing: no store is reachable, so every purchase answers unpaid and no
// reward is given. The black-out covers the screen while a purchase is asked for.
using UnityEngine;

public class InAppScript : MonoBehaviour
{
	public GameObject blackOut;

	public void ButtonCashIAP(int product)
	{
		blackOut.SetActive(true);
		Debug.Log("billing: product " + product + " unpaid, nothing given");
	}

	public void giveReward_UNLOCKS(int reward) => Debug.Log("billing: unlock reward " + reward + " unpaid, nothing given");
}
