/*
 * Keeps one loading overlay alive across scene loads, hidden at start; Loading and LoadEnd set the
 * flag and show or hide the object together.
 */
using UnityEngine;

public class LoadingManager : MonoBehaviour
{
    public static LoadingManager instance_ = null;

    public bool loading;

    private void Awake()
    {
        instance_ = this;
        gameObject.SetActive(false);
        DontDestroyOnLoad(this);
    }

    public void Loading()
    {
        loading = true;
        gameObject.SetActive(loading);
    }

    public void LoadEnd()
    {
        loading = false;
        gameObject.SetActive(loading);
    }

}
