/*
 * Keeps one instance: any later copy destroys its own GameObject in Start, and the first one stays
 * registered.
 */
using UnityEngine;

public class Singleton : MonoBehaviour
{
    public static Singleton instance;
    void Start()
    {
        SingleTon_Function();
    }

    void SingleTon_Function()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }
}
