/*
 * Drives the main menu. It disables the persistent player on Start, opens the settings menu on
 * Escape and starts level loads. It also glides the main camera between this object's position and
 * a partner-selection point. Button handlers only set a flag, and Update turns each flag into one
 * SmoothStepToTarget coroutine and then clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public GameObject cameraPartnerSelectionPostion;
    private Camera menuCamera;
    private float duration = 1.5f;

    private Vector3 originalPosition;
    private bool MoveToOriginalPosition;
    private bool MoveToPartnerSelection;

    private bl_AllOptionsPro AllSettings;

    private void Start ()
    {
        // The home position is this object's own position, not the camera's, so the return glide
        // ends wherever this component sits.
        originalPosition = transform.position;
        AllSettings = FindObjectOfType<bl_AllOptionsPro>();

        PlayerScript.Instance.SetAsUnplayable();

        menuCamera = Camera.main;
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            SettingsPressed();
        }

        if(MoveToPartnerSelection)
        {
            StartCoroutine(SmoothStepToTarget(cameraPartnerSelectionPostion.transform.position));

            MoveToPartnerSelection = false;
        }

        if(MoveToOriginalPosition)
        {
            StartCoroutine(SmoothStepToTarget(originalPosition));

            MoveToOriginalPosition = false;
        }
    }

    public void PlayHardPressed()
    {
        // The menu camera is destroyed before the player is re-enabled and the level is loaded.
        Destroy(menuCamera.gameObject);

        PlayerScript.Instance.SetAsPlayable();
        bl_SceneLoaderUtils.GetLoader.LoadLevel("Level1Hard");
    }

    public void PlayPressed()
    {
        Destroy(menuCamera.gameObject);

        PlayerScript.Instance.SetAsPlayable();
        bl_SceneLoaderUtils.GetLoader.LoadLevel("Level1");
    }

    public void TutorialPressed()
    {
        Destroy(menuCamera.gameObject);

        PlayerScript.Instance.SetAsPlayable();
        bl_SceneLoaderUtils.GetLoader.LoadLevel("Tutorial");
    }

    public void SettingsPressed()
    {
        AllSettings.ShowMenu();
    }

    public void GoToPartnerSelection()
    {
        MoveToPartnerSelection = true;
    }

    public void GoToOriginalPostiion()
    {
        MoveToOriginalPosition = true;
    }

    IEnumerator SmoothStepToTarget(Vector3 targetPosition)
    {
        Vector3 startPosition = menuCamera.transform.position;
        float lerp = 0.0f;
        float curveLerp = 0.0f;
        float elapsedTime = 0.0f;

        // Progress is elapsed time over duration, eased by SmoothStep. With duration 1.5, after
        // 0.375 s lerp is 0.25 and the camera is about 15.6% of the way there; after 0.75 s it is
        // exactly halfway.
        while (lerp < 1.0f  &&  duration > 0.0f)
        {
            lerp = Mathf.Lerp(0.0f, 1.0f, elapsedTime / duration);
            curveLerp = Mathf.SmoothStep(0.0f, 1.0f, lerp);

            menuCamera.transform.position = Vector3.Lerp(startPosition, targetPosition, curveLerp);

            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Setting the target again covers the case where duration is zero and the loop body never
        // ran.
        menuCamera.transform.position = targetPosition;
    }
}
