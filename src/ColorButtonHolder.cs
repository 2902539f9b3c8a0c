/*
 * A component exposing one public method whose body is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorButtonHolder : MonoBehaviour {

    public void SelectColorButton() {
    }
}
