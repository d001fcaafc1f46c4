/*
 * Declares a component whose Start and Update are empty, so attaching it adds no behaviour.
 */
using UnityEngine;

public class MaskSO : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
