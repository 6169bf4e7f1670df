using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Simple script to trigger an animation using a trigger response. 
/// Used incase, you add as trigger when that trigger is not defined in the animator.
/// </summary>
public class TriggerAnimator : MonoBehaviour
{
    #region Serialize Private
    /// <summary>
    /// For if you contain one animator.
    /// </summary>
    public bool multipleAnimations;

    /// <summary>
    /// Please define the animator, w/ parameters that will be used inside of the TriggerAnimation Method.
    /// </summary>
    public Animator animator;

    /// <summary>
    /// For definiting multiple animators. Please hit multipleAnimator bool.
    /// </summary>
    public Animator[] animators;

    /// <summary>
    /// Trigger name to trigger. Hit the TriggerAnimation method to test.
    /// </summary>
    public string trigger;
    #endregion

    #region Public Members
    /// <summary>
    /// Sets the control mode to single animator.
    /// </summary>
    public void SingleAnimator()
    {
        multipleAnimations = false;
    }

    /// <summary>
    /// Change to multi animator control mode.
    /// </summary>
    public void MultipleAnimator()
    {
        multipleAnimations = true;
    }

    /// <summary>
    /// Trigger the animation.
    /// </summary>
    public void TriggerAnimation()
    {
        // In multiple mode only the animators array is used, and the single animator field is
        // ignored.
        if (multipleAnimations)
        {
            // A null entry in the array throws and stops triggering of the animators after it.
            foreach (Animator animator in animators)
            {
                animator.SetTrigger(trigger);
            }
        }
        else
        {
            animator.SetTrigger(trigger);
        }
    }

    /// <summary>
    /// Trigger an animation. The trigger name can be defined in code as a UnityEvent.
    /// </summary>
    public void TriggerAnimationParam(string _trigger)
    {
        // Same selection as TriggerAnimation, but the trigger name comes from the caller, so one
        // component can fire different triggers from UnityEvents.
        if (multipleAnimations)
        {
            foreach (Animator animator in animators)
            {
                animator.SetTrigger(_trigger);
            }
        }
        else
        {
            animator.SetTrigger(_trigger);
        }
    }

    /// <summary>
    /// Setting an animator bool, to false.
    /// Please drag / drop something inside of the animator thats of bool type,
    /// and name it what you're gonna name the _bool to pass in in code.
    /// </summary>
    public void AnimationBoolFalse(string _bool)
    {
        // The parameter must exist as a bool on each animator; otherwise Unity logs a warning and
        // nothing changes.
        if (multipleAnimations)
        {
            foreach (Animator animator in animators)
            {
                animator.SetBool(_bool, false);
            }
        }
        else
        {
            animator.SetBool(_bool, false);
        }
    }

    /// <summary>
    /// Please drag / drop a bool inside of the animator thats of bool type.
    /// And name it what you will refer to it in code.
    /// </summary>
    public void AnimationBoolTrue(string _bool)
    {
        // Mirrors AnimationBoolFalse; the mode chosen by SingleAnimator or MultipleAnimator
        // decides which animators receive the value.
        if (multipleAnimations)
        {
            foreach (Animator animator in animators)
            {
                animator.SetBool(_bool, true);
            }
        }
        else
        {
            animator.SetBool(_bool, true);
        }
    }
    #endregion
}
