/*
 * Sets a slope label's text and color together.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisitorSelectionSlope : MonoBehaviour
{
    [SerializeField]
    private Text Content;

    public void Inflate(string a_text, Color a_color)
    {
        Content.text = a_text;
        Content.color = a_color;
    }
}
