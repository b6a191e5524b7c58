/*
 * Pooled floating text. Each spawn from the pool resets tweens, scale and sorting, and InitText
 * then colors, rotates, scales and raises it before despawning it.
 */
using UnityEngine;
using DG.Tweening;
using EZ_Pooling;

public class _PickCoinText : MonoBehaviour
{
    TextMesh pickText;
    Renderer myRenderer;

    Transform myTransform;

    string SortingLayerName = "Default";
    int SortingOrder = 10;


    void OnSpawned()
    {
        if(myTransform == null)
        {
            myTransform = GetComponent<Transform>();
        }

        // Stops tweens left over from the previous use, so their OnComplete cannot despawn the
        // reused object.
        myTransform.DOKill(false);

        myTransform.localScale = Vector2.one;
        
        if(pickText == null)
        {
            pickText = transform.GetChild(0).GetComponent<TextMesh>();
        }

        if(myRenderer == null)
        {
            myRenderer = pickText.gameObject.transform.GetComponent<MeshRenderer>();
        }

        myRenderer.sortingLayerName = SortingLayerName;
        myRenderer.sortingOrder = SortingOrder;
    }
    
    public void InitText(Color textColor, Quaternion rot, float YOffset, float yDelayTime, Vector2 ScaleOffset, float ScaleScalingTime, int parameter, string Message)
    {
        if(pickText.color != textColor)
        {
            pickText.color = textColor;
        }

        myTransform.rotation = rot;
        // DOMoveY targets the absolute world y YOffset, not an offset from the current position;
        // reaching it returns the object to the pool.
        myTransform.DOMoveY(YOffset, yDelayTime, false).SetEase(Ease.OutSine).OnComplete (() =>
        {
            EZ_PoolManager.Despawn(myTransform);
        });

        myTransform.DOScale(ScaleOffset, ScaleScalingTime);

        // Message is a format string, e.g. "+{0}" with parameter 5 gives +5.
        pickText.text = string.Format(Message, parameter);
    }
}
