/*
 * Zooms the main camera in when the scene starts. The field of view jumps to outFOV, then on each
 * frame it moves a fraction rate*deltaTime of the remaining gap back toward its starting value.
 */
using UnityEngine;
using System.Collections;

public class FOVZoom : MonoBehaviour 
{
    #region fields
    float startFOV;
    [SerializeField] float outFOV = 90;
    [SerializeField] float rate = 1f;
    #endregion

    #region methods
    void Start () 
	{
        startFOV = Camera.main.fieldOfView;

        Camera.main.fieldOfView = outFOV;
        StartCoroutine(ZoomIn());
    }

    IEnumerator ZoomIn()
    {
        float epsilon = 0.1f;
        // The lerp only approaches startFOV, so the loop stops within 0.1 degrees of it and snaps
        // the rest.
        while (Camera.main.fieldOfView > startFOV + epsilon)
        {
            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, startFOV, Time.deltaTime * rate);
            yield return null;
        }
        Camera.main.fieldOfView = startFOV;
    }
    #endregion
}
