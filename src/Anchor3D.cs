/*
 * Every render pass, even in the editor, places the object at the target camera's viewport point,
 * with z as the depth from that camera.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Anchor3D : MonoBehaviour
{
    public Camera target;
    public Vector3 anchoredPosition = Vector3.zero;
    
    void OnRenderObject()
    {
        if(target)
        {
            transform.position = target.ViewportToWorldPoint(anchoredPosition);
        }
    }
}
