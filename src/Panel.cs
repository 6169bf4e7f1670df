/*
 * Slides a UI panel on or off screen by one full main-canvas width or height along direction,
 * tweening anchoredPosition over duration. A toggle starts the tween with the current direction,
 * then negates direction and flips visible, so the next toggle moves it back. Toggles made while
 * moving are ignored, except TogglePanelAlreadyToggled, which waits. ShowPanel and HidePanel act
 * only when visibility differs; they can play a sound and, with their action flags, invoke an
 * event and report progress from 0 to 1. With autoHide, a panel that has just become visible
 * slides back after showDuration, unless another toggle sets stopHide first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Component = UnityEngine.Component;

[System.Serializable]
public class FloatEvent : UnityEvent<float> { }
	
public class Panel : MonoBehaviour
{
    public bool autoHide;
    public bool hideAtRun;

    public bool showActionOn;
    [SerializeField]
    public FloatEvent onShowingAction;
    public UnityEvent onShow;

    public bool hideActionOn;
    [SerializeField]
    public FloatEvent onHidingAction;
    public UnityEvent onHide;

    public Ease ease = Ease.INOUT;
    public Tween tween = Tween.QUADRATIC;
    /// <summary>
    /// The vector for the next movement; every toggle negates it, so after moving right it points
    /// left.
    /// </summary>
    public Vector3 direction = Vector3.up;
    public float duration = 1;
    [ConditionalHide("autoHide")]
    public float showDuration = 4;

    [Header("Panel sound")] 
    [Tooltip("Select this to play sound when the panel is showing (once soundOnShow is true the string showSfxKey will be editable)")]
    public bool soundOnShow;
    
    [ConditionalHide("soundOnShow")]
    public string showSfxKey;
    
    [Tooltip("Select this to play sound when the panel is hiding (once soundOnHide is true the string hideSfxKey will be editable)")]
    public bool soundOnHide;
    
    [ConditionalHide("soundOnHide")]
    public string hideSfxKey;




    /// <summary>
    /// Starts true, so the panel's scene position counts as on screen; hideAtRun moves it off in
    /// Start.
    /// </summary>
    private bool visible = true; // inside the screen or not
    public bool StopHide { set { stopHide = value; } }
    private bool moving;
    public bool Moving { get { return moving; } }
    /// <summary>
    /// Set by every toggle to cancel a pending auto-hide; AutoHideCoroutine clears it again.
    /// </summary>
    private bool stopHide;
    
    private RectTransform rectTransform;
    /// <summary>
    /// Target of the most recent tween; ResetMovement snaps back to it.
    /// </summary>
    private Vector3 endPosition;

    public void SetDirection(string _direction)
    {
        // Only takes effect while visible, so a hidden panel returns along the path it left by;
        // unknown strings keep the current direction.
        if(visible)
        {
            switch (_direction)
            {
                case "up":
                    direction = Vector3.up;
                    break;
                case "down":
                    direction = Vector3.down;
                    break;
                case "left":
                    direction = Vector3.left;
                    break;
                case "right":
                    direction = Vector3.right;
                    break;
                default:
                    break;
            }
        }
    }

    public void SetDirection(Vector3 _direction)
    {
        direction = _direction;

    }

    public bool Visible {
        get{return visible;}
        set{visible = value;}
    }


    private void Start()
    {        
        rectTransform = GetComponent<RectTransform>();
		if (hideAtRun) {
			MoveHide ();
		}
    }
    
    
	public void MoveHide()
	{
        if (visible)
        {
            MovePanel();
        }
	}

    /// <summary>
    /// When hidden: jump back on screen, take the new direction (allowed now that visible is true),
    /// jump off along it, then tween in from that side.
    /// </summary>
    public void ToggleInNewDirectionFuckedUp(string _direction)
    {
        if (visible == false)
        {
            MovePanel();
            SetDirection(_direction);
            MovePanel();
            TogglePanel();
        }
        else
        {
            ToggleInNewDirection(_direction);
        }

    }
    
    public void ToggleInNewDirection(string _direction)
    {
        SetDirection(_direction);
        TogglePanel();
    }

    public void ToggleInNewDirection(Vector3 _direction)
    {
        SetDirection(_direction);
        TogglePanel();
    }

    public void TogglePanel()
    {
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }
        
        // A toggle during a tween is dropped, not queued.
        if(moving == false)
        {
            // StartCoroutine runs the tween up to its first yield right away, so moving and
            // endPosition are set from the direction before it is negated.
            StartTweenPanel();
            direction = -direction;
            visible = !visible;
            stopHide = true;
        }
    }
    
    public void TogglePanel(FloatEvent action)
    {
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }
        
        if(moving == false)
        {
            StartTweenPanel(action);
            direction = -direction;
            visible = !visible;
            stopHide = true;
        }
    }

    public void ShowInNewDirection(string _direction)
    {
        SetDirection(_direction);
        ShowPanel();
    }
    
    public void ShowInNewDirection(Vector3 _direction)
    {
        SetDirection(_direction);
        ShowPanel();
    }
    
    public void HideInNewDirection(string _direction)
    {
        SetDirection(_direction);
        HidePanel();
    }
    
    public void HideInNewDirection(Vector3 _direction)
    {
        SetDirection(_direction);
        HidePanel();
    }
    
    public void ShowPanel ()
    {
        if (Visible == false)
        {
            if (soundOnShow)
            {
                SoundManager.SpawnSfxAudioBomb(showSfxKey).transform.SetParent(transform);
            }
            
            if (showActionOn)
            {
                // onShow fires before the tween starts, not after it ends.
                onShow.Invoke();
                TogglePanel(onShowingAction);
            }
            else
            {
                TogglePanel();
            }
        }
	}
    
    public void HidePanel ()
    {
        if (Visible == true)
        {
            if (soundOnHide)
            {
                SoundManager.SpawnSfxAudioBomb(hideSfxKey).transform.SetParent(transform);
            }
            
            if (hideActionOn)
            {
                onHide.Invoke();
                TogglePanel(onHidingAction);
            }
            else
            {
                TogglePanel();
            }
        }
    }

    public void TogglePanelAlreadyToggled()
    {
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }
        
        if(moving == false)
        {
            StartTweenPanel();
            direction = -direction;
            visible = !visible;
            stopHide = true;
        }
        else
        {
            // While a tween runs, polls each frame until it ends and then toggles.
            StartCoroutine(WaitForToggle());
        }
    }

    public IEnumerator WaitForToggle()
    {
        while (moving)
        {
            Debug.Log("here");
            yield return null;
        }
        TogglePanel();
    }

    public void MovePanel()
    {
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }
        
        if(moving == false)
        {
            // Jumps without tweening: with direction (1,0) and a canvas 1080 wide, x grows by
            // 1080.
            rectTransform.anchoredPosition += new Vector2(GameManager.MainCanvas.transform.GetRectTransform().sizeDelta.x * direction.x, GameManager.MainCanvas.transform.GetRectTransform().sizeDelta.y * direction.y);
            direction = -direction;
            visible = !visible;
        }
    }
    
    public void ResetMovement()
    {
        // Also stops a pending auto-hide; the panel snaps to the last target and then jumps one
        // more step.
        StopAllCoroutines();
        moving = false;
        rectTransform.anchoredPosition = endPosition;
        MovePanel();
    }

    private void StartTweenPanel()
    {
        StartCoroutine(TweenPanel());
    }

    private void StartTweenPanel(FloatEvent action)
    {
        StartCoroutine(TweenPanel(action));
    }

    private IEnumerator TweenPanel()
    {
        moving = true;
        float time = 0;
        Vector3 startPosition = rectTransform.anchoredPosition;
        endPosition = startPosition + new Vector3(GameManager.MainCanvas.transform.GetRectTransform().sizeDelta.x * direction.x, GameManager.MainCanvas.transform.GetRectTransform().sizeDelta.y * direction.y);
        
        while (time < duration)
        {
            rectTransform.anchoredPosition = Tweening.TweenVector(time, startPosition, endPosition, duration, tween, ease);
            time += Time.deltaTime;
            yield return null;
        }
        
        // The last sample inside the loop is taken before duration, so the exact end position is
        // set here.
        rectTransform.anchoredPosition = endPosition;
        moving = false;
        // visible was already flipped by the toggle that started this tween, so true means the
        // panel has just come on screen.
        if (visible && autoHide)
        {
            stopHide = false;
            StartCoroutine(AutoHideCoroutine());
        }
    }

    private IEnumerator TweenPanel(FloatEvent action)
    {
        moving = true;
        float time = 0;
        Vector3 startPosition = rectTransform.anchoredPosition;
        endPosition = startPosition + new Vector3(GameManager.MainCanvas.transform.GetRectTransform().sizeDelta.x * direction.x, GameManager.MainCanvas.transform.GetRectTransform().sizeDelta.y * direction.y);

        while (time < duration)
        {
            action.Invoke(time / duration);
            rectTransform.anchoredPosition = Tweening.TweenVector(time, startPosition, endPosition, duration, tween, ease);
            time += Time.deltaTime;
            yield return null;
        }

        action.Invoke(1);
        rectTransform.anchoredPosition = endPosition;
        
        moving = false;
        if (visible && autoHide)
        {
            stopHide = false;
            StartCoroutine(AutoHideCoroutine());
        }
    }

    private IEnumerator AutoHideCoroutine()
    {
        var elapsedTime = 0f;
        // Leaves early as soon as a toggle sets stopHide.
        while (elapsedTime < showDuration && !stopHide)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        
        if (!stopHide)
        {
            // Hides without setting stopHide, unlike a normal toggle.
            StartTweenPanel();
            direction = -direction;
            visible = !visible;
        }
        else
        {
            // stopHide is true here, so this resets it to false, clearing the cancel for the next
            // show.
            stopHide = !stopHide;
        }

    }
}
