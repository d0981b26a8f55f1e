/*
 * Displays download progress: Set writes the status text and slider value, and enabling shows the
 * build version when both the label and Root exist.
 */
using UnityEngine;

public class UIDownloadState : MonoBehaviour
{
    public UISlider slider;
    public UILabel text;
    public UILabel labelVersion;

    public void Set( string str, float value )
    {
        text.text = str;
        slider.sliderValue = value;
    }

    void OnEnable()
    {
        if( labelVersion != null && Root.Instance != null )
        {
            labelVersion.text = Root.Instance.GetBuildVersionString();
        }
    }
}
