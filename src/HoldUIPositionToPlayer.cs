/*
 * Each frame moves a UI element to anchorPosition's world x and y plus offsetX and offsetY. It
 * then shifts anchoredPosition3D by the same offsets and sets z to zero.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class HoldUIPositionToPlayer : MonoBehaviour
{
    private RectTransform myRect;
    public Transform anchorPosition;
    public float offsetY;
    public float offsetX;

    void OnEnable()
    {
        if (myRect == null)
        {
            myRect = GetComponent<RectTransform>();
        }
    }

    void Update()
    {
        myRect.transform.position = new Vector2(anchorPosition.position.x + offsetX, anchorPosition.position.y + offsetY);
        // This step adds the offsets to the position that the line above has just set.
        myRect.anchoredPosition3D = new Vector3(myRect.anchoredPosition3D.x + offsetX, myRect.anchoredPosition3D.y + offsetY, 0);
    }
}
