/*
 * Lets the player flip through the mask and model objects nested under the player and spin the
 * player with the mouse. Each frame Update rotates first. On a frame where the mask list is empty
 * it fills both lists from the children of the "Masks" and "Models" objects under
 * PlayerScript.Instance. On later frames it hides every entry and shows only the ones at maskIndex
 * and modelIndex. The four button methods only move those indices, so the visible change appears
 * on the next Update.
 */
using CoverShooter;
using System.Collections.Generic;
using UnityEngine;

public class CharacterSelection : MonoBehaviour
{
    public List<GameObject> masks = new List<GameObject>();
    public List<GameObject> models = new List<GameObject>();
    [HideInInspector]
    public int maskIndex;
    [HideInInspector]
    public int modelIndex;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Rotate();

        // Only the mask count decides whether the lists get filled. If "Masks" has no children,
        // the lookup runs again every frame.
        if (masks.Count == 0)
        {
            Transform masksParent = PlayerScript.Instance.transform.FindDeepChild("Masks");
            Transform modelsParent = PlayerScript.Instance.transform.FindDeepChild("Models");

            foreach (Transform mask in masksParent)
            {
                masks.Add(mask.gameObject);
            }

            foreach (Transform model in modelsParent)
            {
                models.Add(model.gameObject);
            }
        }else
        {
            foreach (GameObject item in masks)
            {
                item.SetActive(false);
            }

            foreach (GameObject item in models)
            {
                item.SetActive(false);
            }

            // Every entry is switched off first, so exactly one mask and one model stay visible
            // after each frame.
            masks[maskIndex].SetActive(true);
            models[modelIndex].SetActive(true);
        }
    }

    public void NextMaskPressed()
    {
        // The index wraps at both ends. With 3 masks, Next from 2 goes to 0 and Previous from 0
        // goes to 2.
        if(maskIndex >= masks.Count - 1)
        {
            maskIndex = 0;
        }else
        {
            maskIndex += 1;
        }
    }

    public void PreviousMaskPressed()
    {
        if (maskIndex <= 0)
        {
            maskIndex = masks.Count - 1;
        }
        else
        {
            maskIndex -= 1;
        }
    }

    public void NextModelPressed()
    {
        if (modelIndex >= models.Count - 1)
        {
            modelIndex = 0;
        }
        else
        {
            modelIndex += 1;
        }
    }

    public void PreviousModelPressed()
    {
        if (modelIndex <= 0)
        {
            modelIndex = models.Count - 1;
        }
        else
        {
            modelIndex -= 1;
        }
    }

    /// <summary>
    /// While the left button is held, horizontal mouse movement times 10 moves this angle.
    /// Otherwise it drops by 50 per second. The yaw is set to its negation, so 2 seconds without
    /// dragging turns the player 100 degrees.
    /// </summary>
    private float turnAngle;
    private void Rotate()
    {
        if (Input.GetMouseButton(0))
        {
            turnAngle += Input.GetAxis("Mouse X") * 10;
        }else
        {
            turnAngle -= Time.deltaTime * 50;
        }
        PlayerScript.Instance.transform.eulerAngles = new Vector3(0, -turnAngle, 0);

    }
}
