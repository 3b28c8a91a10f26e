/*
 * Keeps one object alive across scene loads: the first to wake becomes the shared instance, and
 * any later copy destroys itself.
 */
using UnityEngine;

public class DontDestroyObject : MonoBehaviour {

    static DontDestroyObject instance = null;

    public static DontDestroyObject Instance 
    {
        get
        {
            return instance;
        }
    }

    void Awake ()
    {
        if (instance != null && instance != this) {
            Destroy(this.gameObject);
            // The return keeps the duplicate from being marked to survive loads.
            return;
        } else {
            instance = this;
        }
        DontDestroyOnLoad(this.gameObject);
    }
}
