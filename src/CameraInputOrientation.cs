using UnityEngine;

public class CameraInputOrientation : MonoBehaviour
{
    private Vector2 initalPosition;
    private Vector2 delta;
    public float scaleInfluence = 25f;
    public int limit = 500;

    private Quaternion input = Quaternion.identity;

    private void LateUpdate()
    {
        //Check touch input
        if (Input.touches.Length > 0)
        {
            switch (Input.GetTouch(0).phase)
            {
                case TouchPhase.Began:
                    initalPosition = Input.GetTouch(0).position;
                    break;
                case TouchPhase.Moved:
                    // Delta is measured from where the touch began, not from the last frame, so a
                    // held finger keeps the same delta.
                    delta = Input.GetTouch(0).position - initalPosition;
                    break;
                case TouchPhase.Ended:
                    delta = Vector2.zero;
                    break;
            }
        }

        //We need to limit updates to this function and only do it when necessary.
        if (delta.x > float.Epsilon || delta.x < -float.Epsilon || delta.y > float.Epsilon || delta.y < -float.Epsilon)
        {
            //There is input, so do our update
            if (delta.x > float.Epsilon || delta.x < -float.Epsilon || delta.y > float.Epsilon || delta.y < -float.Epsilon)
            {
                //Use quaternion lerp for smoother relocation
                input = Quaternion.Lerp(input, Quaternion.AngleAxis(delta.y * scaleInfluence, Vector3.left) * Quaternion.AngleAxis(delta.x * scaleInfluence, Vector3.up), Time.deltaTime);
            }
        }
        else
        {
            //No Input, lets try and return as smoothly as possible
            input = Quaternion.Lerp(input, Quaternion.identity, Time.deltaTime);
        }

        //Update only if the calculated values are valid
        if (!float.IsNaN(input.x) && !float.IsNaN(input.y) && !float.IsNaN(input.z) && !float.IsNaN(input.w))
        {
            // input is applied on top of the current rotation every frame, so it acts as a rate:
            // easing it to identity stops the turn rather than undoing it.
            transform.localRotation = transform.localRotation * input;
        }
    }
}
