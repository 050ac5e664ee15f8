/*
 * Base for popups with start and end hooks. StartPopup shows and centers the object, then fires
 * OnStartComplete at once; EndPopup hides it before firing OnEndComplete, so subclasses assign
 * these actions before opening or closing.
 */
using System;
using UnityEngine;

public class Popup : MonoBehaviour
{
    public Action OnStartComplete; 
    public Action OnEndComplete; 

    public void StartPopup()
    {
        gameObject.SetActive(true);
        transform.localPosition = new Vector3(0, 0, 0);
        StartAnimationComplete();
    }

    public void EndPopup()
    {
        EndAnimationComplete();
    }
    

    void StartAnimationComplete()
    {
        if (OnStartComplete != null)
        {
            OnStartComplete();
        }
    }

    void EndAnimationComplete()
    {
        gameObject.SetActive(false);
        if (OnEndComplete != null)
        {
            OnEndComplete();
        }
    }
}
