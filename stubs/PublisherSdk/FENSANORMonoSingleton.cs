// Stand-in for the publisher SDK's FENSANORMonoSingleton<T>: T.instance is the one live T. It is
// found among the scene's objects, or else made on a new GameObject named after T; a destroyed
// instance is looked up or made again.
using UnityEngine;

public class FENSANORMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_instance;

    public static T instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = Object.FindObjectOfType<T>();
                if (s_instance == null)
                {
                    s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return s_instance;
        }
    }
}
