/*
 * Each frame, on a finger press over UI while an object is selected, spawns the animation prefab
 * as a child centered on that object, unless the object's layer is in doNotAnimate. It also plays
 * a "buttonTap" sound with its pitch shifted by a random amount up to 0.05 either way.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OnButtonTapAction : MonoBehaviour
{
    public GameObject animationObject;
    public LayerMask doNotAnimate;
    // Update is called once per frame
    void Update ()
    {
		if(Utilities.GetFingerInputDown() && Utilities.IsPointerOverUIObject() && EventSystem.current.currentSelectedGameObject != null)
        {
            RectTransform currentButtonTransform = EventSystem.current.currentSelectedGameObject.transform as RectTransform;
            
            // Layer 5 gives bit 32, so the animation is skipped only when doNotAnimate has bit 32
            // set.
            if ((doNotAnimate & (1 << currentButtonTransform.gameObject.layer)) != (1 << currentButtonTransform.gameObject.layer))
            {
                GameObject animation = GameObject.Instantiate(animationObject, currentButtonTransform.position, Quaternion.identity);
                animation.transform.SetParent(currentButtonTransform);
                animation.transform.GetRectTransform().anchoredPosition = Vector3.zero;
            }

            // Plays outside the mask test, so masked buttons still make the sound.
            SoundManager.SpawnSfxAudioBomb("buttonTap", true).AudioSource.pitch += UnityEngine.Random.Range(-0.05f, 0.05f);
        }
	}
    

}
