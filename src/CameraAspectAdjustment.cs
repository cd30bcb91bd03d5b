/*
 * Each frame maps the screen aspect ratio linearly onto the camera's field of view, without
 * clamping. An aspect of 1.333 gives 26 and 1.7785 gives 20, so wider screens fall below 20, for
 * example 2.0 gives about 17.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraAspectAdjustment : MonoBehaviour
{
    public float aspect;
    private float minAspect = 1.333333f;
    private float maxAspect = 1.778533f;
    private float minFOV = 26f;
    private float maxFOV = 20f;

    Camera cam;

    // Use this for initialization
    void Start ()
    {
        cam = GetComponent<Camera>();
    }

    public static float Map(float value, float x0, float x1, float y0, float y1)
    {
        double perc = (double)(y1 - y0) / (x1 - x0);

        return (float)(y0 + (value - x0) * perc);
    }
	
	// Update is called once per frame
	void Update ()
    {
        aspect = (float)Screen.width / (float)Screen.height;
        cam.fieldOfView = Map(aspect, minAspect, maxAspect, minFOV, maxFOV);
    }
}
