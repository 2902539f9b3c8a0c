/*
 * Writes _value into the material's named float property every frame, so animating _value drives
 * the material.
 */
using UnityEngine;

public class AnimationModifyMaterialFloat : MonoBehaviour
{
    [SerializeField] private Material _material;
    [SerializeField] private string _property;
    [SerializeField] private float _value;

    void Update()
    {
        _material.SetFloat(_property, _value);
    }
}
