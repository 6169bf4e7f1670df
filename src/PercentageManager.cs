/*
 * Displays the grid's fill percentage in a bubble next to a corner and scales the bubble in and
 * out. Awake stores the authored scale, collapses the bubble to zero and listens for
 * "expandBubble" and "shrinkBubble". Each LateUpdate rewrites the text as three digits plus "%".
 * SetScorePosition and SetScorePivot choose one of four quadrants from the signs of scale: the
 * first offsets the bubble beyond that corner, and the second sets the bubble's pivot and flips
 * its pointer to match. Both use the same sign tests.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PercentageManager : MonoBehaviour
{

    public Vector2 distanceFromCorner;
    
    public RectTransform pointer;
    public Text percentageText;
    
    private Vector3 originalScale;

    private void Awake()
    {
        originalScale = transform.localScale;
        transform.localScale = Vector3.zero;
        
        EventManager.StartListening("expandBubble", StartExpandCoroutine);
        EventManager.StartListening("shrinkBubble", StartShrinkCoroutine);
    }

    private void LateUpdate()
    {
        SetPercentageValueText();
    }

    public void SetScorePosition(Vector3 position, Vector3 scale)
    {
        // position + scale reaches the corner that scale points to, and Vector3.back * 2 moves 2
        // units toward negative z. With position 0, scale (1,-1,0) and distance (0.5,0.5), the
        // result is (1.5,-1.5,-2).
        transform.position = position + scale + Vector3.back * 2;
        // Zero components match the first branch only when the other sign is not negative; for
        // example, scale (0,-1) fails all three tests and ends in the last branch.
        if (scale.x >= 0 && scale.y >= 0)
        {
            transform.position += new Vector3(distanceFromCorner.x, distanceFromCorner.y, 0);
        }
        else if (scale.x < 0 && scale.y > 0)
        {
            transform.position += new Vector3(-distanceFromCorner.x, distanceFromCorner.y, 0);
        }
        else if (scale.x > 0 && scale.y < 0)
        {
            transform.position += new Vector3(distanceFromCorner.x, -distanceFromCorner.y, 0);
        }
        else
        {
            transform.position += new Vector3(-distanceFromCorner.x, -distanceFromCorner.y, 0);
        }
    }

    public void SetScorePivot(Vector3 scale)
    {
        if (scale.x >= 0 && scale.y >= 0)
        {
            // Vector2.right is (1,0), the bottom-right pivot; the pointer is anchored at the
            // middle of the right edge.
            transform.GetRectTransform().pivot = Vector2.right;
            pointer.anchorMax = new Vector2(1, 0.5f);
            pointer.anchorMin = new Vector2(1, 0.5f);
            pointer.pivot = new Vector2(1, 0.5f);
            pointer.localScale = new Vector2(1, 1);
            pointer.anchoredPosition = new Vector2(0, -2.5f);
            
        }
        else if (scale.x < 0 && scale.y > 0)
        {
            transform.GetRectTransform().pivot = Vector2.zero;
            pointer.anchorMax = new Vector2(0, 0.5f);
            pointer.anchorMin = new Vector2(0, 0.5f);
            pointer.pivot = new Vector2(0, 0.5f);
            // A negative localScale mirrors the pointer instead of using a second graphic.
            pointer.localScale = new Vector2(-1, 1);
            pointer.anchoredPosition = new Vector2(2, -2.5f);
            
        }
        else if (scale.x > 0 && scale.y < 0)
        {
            transform.GetRectTransform().pivot = Vector2.one;
            pointer.anchorMax = new Vector2(1, 0.5f);
            pointer.anchorMin = new Vector2(1, 0.5f);
            pointer.pivot = new Vector2(1, 0.5f);
            pointer.localScale = new Vector2(1, -1);
            pointer.anchoredPosition = new Vector2(0, 2.5f);
            
        }
        else
        {
            // Vector3.up converts to the pivot (0,1), top-left.
            transform.GetRectTransform().pivot = Vector3.up;
            pointer.anchorMax = new Vector2(0, 0.5f);
            pointer.anchorMin = new Vector2(0, 0.5f);
            pointer.pivot = new Vector2(0, 0.5f);
            pointer.localScale = new Vector2(-1, -1);
            pointer.anchoredPosition = new Vector2(2, 2.5f);
        }
    }

    public void SetPercentageValueText()
    {
        // The cast truncates, so 99.9 shows as 99; the clamp keeps the value between 0 and 100.
        int percentage = (int)GridManager.GetInstance().FillPercentage();
        
        percentage = Mathf.Clamp(percentage, 0, 100);

        string displayedPercent = percentage.ToString();
        
        // Pads to three digits: 7 becomes "007", 42 becomes "042", and 100 stays "100".
        if (percentage < 10)
        {
            displayedPercent = "00" + displayedPercent;
        }
        else if (percentage < 100)
        {
            displayedPercent = "0" + displayedPercent;
        }
        
        percentageText.text = displayedPercent + "%";
    }

    public void StartShrinkCoroutine()
    {
        StartCoroutine(ShrinkCoroutine());
    }
    
    public void StartExpandCoroutine()
    {
        StartCoroutine(ExpandCoroutine());
    }

    private IEnumerator ShrinkCoroutine()
    {
        float elapsedTime = 0;
        float duration = 0.25f;

        // The tween always starts from originalScale, so an already collapsed bubble would flash
        // to full size; this check skips it instead.
        if (transform.localScale.sqrMagnitude < 0.001)
        {
            yield break;
        }
            

        while (elapsedTime < duration)
        {
            transform.localScale = Tweening.TweenVector(elapsedTime, originalScale, Vector3.zero, duration,
                Tween.QUADRATIC, Ease.INOUT);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        transform.localScale = Vector3.zero;
    }

    private IEnumerator ExpandCoroutine()
    {
        float elapsedTime = 0;
        float duration = 0.5f;
        
        // Always grows from zero, so expanding an already open bubble first snaps it to nothing.
        while (elapsedTime < duration)
        {
            transform.localScale = Tweening.TweenVector(elapsedTime, Vector3.zero, originalScale, duration,
                Tween.QUADRATIC, Ease.INOUT);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Sets the exact authored scale, since the last tween sample is taken before duration.
        transform.localScale = originalScale;
    }
    
    
}
