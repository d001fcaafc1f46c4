/*
 * Adds a free-flying screenshot camera. The Screenshot key freezes time, hands the MainCamera tag
 * from the current main camera to screenshotCamera and flips the listed objects and components;
 * pressing it again undoes all of this. While the mode is on, Update moves and turns the
 * screenshot camera from keys and mouse, toggles the UI, and asks ScreenshotTaker on that camera
 * to capture at the screen's size. The mode flag lives on GameManager, and mainCamera and
 * originalTimeScale are captured on entry for ExitScreenshotMode to restore.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerScreenshot : MonoBehaviour
{
    [Header("Settings")]
    public GameObject screenshotCamera;
    [Space]
    public GameObject screenshotCanvas;

    [Header("Game Objects to handle")]
    public List<GameObject> objectsToHandle = new List<GameObject>();
    [Space]
    public List<MonoBehaviour> componentsToHandle = new List<MonoBehaviour>();

    /// <summary>
    /// Distances are in units per frame, not per second, because time is frozen in this mode and
    /// Time.deltaTime would be zero.
    /// </summary>
    private float fastMoveSpeed = 0.25f;
    private float normalMoveSpeed = 0.1f;
    private float slowMoveSpeed = 0.02f;
    private float speedH = 2f;
    private float speedV = 2f;
    public TMPro.TextMeshProUGUI cameraEffectText;

    /// <summary>
    /// UI objects hidden by HideAllCanvas, kept so that a second press or leaving the mode turns
    /// those same objects back on.
    /// </summary>
    private List<GameObject> hiddenUIs = new List<GameObject>();

    private GameObject mainCamera;

    private float originalTimeScale;

    private int profileIndex;
    private float moveSpeed;
    private float yaw;
    private float pitch;

    private void Start ()
    {
        screenshotCanvas.SetActive(false);
    }

    private void Update ()
    {
        cameraEffectText.text = "Screenshot taker";

        if (bl_Input.GetKeyDown("Screenshot"))
        {
            if (GameManager.Instance.screenshotMode)
            {
                GameManager.Instance.screenshotMode = false;
                ExitScreenshotMode();
            }
            else
            {
                // Captured before entering so that leaving can give the tag back to this camera
                // and restore the time scale, e.g. 0.05 if the mode is entered on the win screen.
                mainCamera = Camera.main.gameObject;
                GameManager.Instance.screenshotMode = true;
                originalTimeScale = Time.timeScale;
                EnterScreenshotMode();
            }
        }

        if (GameManager.Instance.screenshotMode)
        {
            if (bl_Input.GetKey("Run"))
            {
                moveSpeed = fastMoveSpeed;
            }
            else if (bl_Input.GetKey("Crouch"))
            {
                moveSpeed = slowMoveSpeed;
            }
            else
            {
                moveSpeed = normalMoveSpeed;
            }

            // This block and the next both react to the same press: this one flips the screenshot
            // canvas, and the next hides or restores the UI.
            if (bl_Input.GetKeyDown("HideAllCanvas"))
            {
                screenshotCanvas.SetActive(!screenshotCanvas.active);
            }
            if (bl_Input.GetKeyDown("HideAllCanvas"))
            {
                if (hiddenUIs.Count == 0)
                {
                    // Layer 5 is Unity's built-in UI layer; every object on it is hidden and
                    // remembered.
                    List<GameObject> allUIObjects = GameManager.Instance.FindGameObjectsWithLayer(5);

                    foreach (GameObject obj in allUIObjects)
                    {
                        hiddenUIs.Add(obj);
                        obj.SetActive(false);
                    }
                }
                else
                {
                    foreach (GameObject obj in hiddenUIs)
                    {
                        obj.SetActive(true);
                    }
                    hiddenUIs.Clear();
                }
            }
            if (bl_Input.GetKeyDown("TakeScreenshot"))
            {
                screenshotCamera.GetComponent<ScreenshotTaker>().TakeScreenshot(Screen.width, Screen.height);
            }

            // Raw mouse axes are not scaled by time, so looking around works at time scale 0; each
            // unit of movement turns two degrees.
            yaw += speedH * Input.GetAxisRaw("Mouse X");
            pitch -= speedV * Input.GetAxisRaw("Mouse Y");
            screenshotCamera.transform.eulerAngles = new Vector3(pitch, yaw, 0.0f);

            // Arrow keys move along the camera's own up axis, while the Up, Down, Left and Right
            // bindings below move along its forward and right axes.
            if (Input.GetKey(KeyCode.UpArrow))
            {
                screenshotCamera.transform.position += screenshotCamera.transform.up * moveSpeed;
            }
            if (Input.GetKey(KeyCode.DownArrow))
            {
                screenshotCamera.transform.position += screenshotCamera.transform.up * -moveSpeed;
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                PreviousPostProfile();
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                NextPostProfile();
            }

            if (bl_Input.GetKey("Up"))
            {
                screenshotCamera.transform.position += screenshotCamera.transform.forward * moveSpeed;
            }
            if (bl_Input.GetKey("Down"))
            {
                screenshotCamera.transform.position += screenshotCamera.transform.forward * -moveSpeed;
            }
            if (bl_Input.GetKey("Right"))
            {
                screenshotCamera.transform.position += screenshotCamera.transform.right * moveSpeed;
            }
            if (bl_Input.GetKey("Left"))
            {
                screenshotCamera.transform.position += screenshotCamera.transform.right * -moveSpeed;
            }
        }
    }

    private void NextPostProfile()
    {

    }

    private void PreviousPostProfile()
    {

    }

    private void EnterScreenshotMode()
    {
        // Time stops for the frozen scene, which is why the camera movement avoids deltaTime.
        Time.timeScale = 0;
        mainCamera.tag = "Untagged";
        screenshotCamera.SetActive(true);

        screenshotCanvas.SetActive(true);
        screenshotCamera.tag = "MainCamera";

        // Objects and components are flipped rather than set, so leaving the mode restores them
        // only if nothing else changed them in between.
        foreach (GameObject obj in objectsToHandle)
        {
            obj.SetActive(!obj.active);
        }

        foreach (MonoBehaviour component in componentsToHandle)
        {
            component.enabled = !component.enabled;
        }
    }

    private void ExitScreenshotMode()
    {
        Time.timeScale = originalTimeScale;
        screenshotCamera.SetActive(false);
        screenshotCanvas.SetActive(false);
        screenshotCamera.tag = "Untagged";
        mainCamera.tag = "MainCamera";

        // UI hidden in this mode is shown again before the handled objects flip back.
        foreach (GameObject obj in hiddenUIs)
        {
            obj.SetActive(true);
        }
        hiddenUIs.Clear();

        foreach (GameObject obj in objectsToHandle)
        {
            obj.SetActive(!obj.active);
        }

        foreach (MonoBehaviour component in componentsToHandle)
        {
            component.enabled = !component.enabled;
        }
    }

}
