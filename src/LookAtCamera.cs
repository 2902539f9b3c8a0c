/*
 * Just before a camera renders this object, turns the target transform (or this one, if none is
 * set) toward that camera, then applies the offset rotation.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    [SerializeField]
    private Transform _targetTransform;
    [SerializeField]
    private Vector3 _offsetRotation;

    /// <summary>
    /// Camera begins rendering
    /// </summary>
    private void OnWillRenderObject()
    {
        var t = _targetTransform != null ? _targetTransform : transform;
        t.LookAt(Camera.current.transform, Camera.current.transform.up);
        t.Rotate(_offsetRotation);
    }
}
