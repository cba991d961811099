using UnityEngine;

/// <summary>
/// Shows text made by filling its format with parameters.
/// </summary>
public class TextFormatter : MonoBehaviour
{
    public string format = "{0}";

    public void SetTextByParams(params object[] args)
    {
        GetComponent<TextMesh>().text = string.Format(format, args);
    }
}
