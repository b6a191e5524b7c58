/*
 * Holds inspector settings for moving a UI element in and out: eases, delays, and default and
 * moved x and y for each direction. On enable it only caches its RectTransform and, where present,
 * its Image and Button; it runs no tween itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using EZ_Pooling;

public class UIMoveSetting : MonoBehaviour
{
    public Ease myEase;

    public RectTransform myRect;
    public Image myImage;
    public Button myButton;

    public float StartDelay;
    [Header("About X")]
    public float DefaultX;
    public float MovedX;
    [Header("About Y")]
    public float DefaultY;
    public float MovedY;



    public Ease myOutEase;

    public float OutDelay;
    [Header("About out X")]
    public float OUT_DefaultX;
    public float OUT_MovedX;
    [Header("About out Y")]
    public float OUT_DefaultY;
    public float OUT_MovedY;

    public bool isSpecial;

    public bool isPurchaseItem;

    void OnEnable()
    {
        myRect = GetComponent<RectTransform>();


        // Checked first so that an inspector-assigned reference survives when the component is
        // missing.
        if (this.GetComponent<Image>() != null)
        {
            myImage = GetComponent<Image>();
        }

        if (this.GetComponent<Button>() != null)
        {
            myButton = GetComponent<Button>();
        }

    }
}
