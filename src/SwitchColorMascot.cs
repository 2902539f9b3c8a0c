/*
 * Declares a callback that takes a single float value when a slider changes.
 */
using UnityEngine;
using UnityEngine.UI;

public delegate void SliderValueChange(float f);
