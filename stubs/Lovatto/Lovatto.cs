// Stand-in for Lovatto's input manager, settings menu and scene loader: named buttons read from the
// engine's input (no key map), a settings window that raises its show and hide events, and a loader
// that loads through SceneManager.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public static class bl_Input
{
    public static bool GetKeyDown(string key) => Input.GetButtonDown(key);

    public static bool GetKey(string key) => Input.GetButton(key);
}

public class bl_AllOptionsPro : MonoBehaviour
{
    public GameObject window;
    public UnityEvent onShow = new UnityEvent();
    public UnityEvent onHide = new UnityEvent();

    public void ShowMenu()
    {
        window.SetActive(true);
        onShow.Invoke();
    }

    public void HideMenu()
    {
        window.SetActive(false);
        onHide.Invoke();
    }
}

public class bl_SceneLoader
{
    public void LoadLevel(string scene) => SceneManager.LoadScene(scene);
}

public static class bl_SceneLoaderUtils
{
    public static bl_SceneLoader GetLoader => new bl_SceneLoader();
}
