/*
 * Keeps the first instance's whole hierarchy alive across scene loads and destroys the object of
 * any later copy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneIndependent : MonoBehaviour
{
    public static SceneIndependent Instance { get; private set; }

    protected void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // The root is preserved because DontDestroyOnLoad applies to root objects.
            DontDestroyOnLoad(transform.root.gameObject);
        }else
            Destroy(gameObject);
    }
}
