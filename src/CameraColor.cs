/*
 * Sets the main camera's background to the chosen color every frame, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraColor : MonoBehaviour 
{
    public Color color = Color.black;

    private void Update()
    {
        if (Camera.main.backgroundColor != color)
        {
            Camera.main.backgroundColor = color;
        }
    }
}
