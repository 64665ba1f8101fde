/*
 * Plays a window's open and close animations and manages a shared dark backdrop taken from
 * MainScript on the main camera. Enabling shows the backdrop and fires the "Open" trigger if it
 * exists. Close hides the backdrop unless another backdrop-managing window remains, then fires
 * "Close". With the animator disabled, Close instead deactivates the object and runs closeToDo at
 * once. DestroyGO repeats the backdrop check before destroying the window.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Animator))]
public class EventsForAnimator : MonoBehaviour
{
    Animator animator;
    public UnityEvent closeToDo;
    [HideInInspector]
    public GameObject blackBack;
    public bool manageBlackBack = true;

    private void Awake()
    {
        // Throws if there is no main camera or it has no MainScript.
        blackBack = Camera.main.GetComponent<MainScript>().blackBack;
    }

    public void InvokeEvents()
    {
        closeToDo.Invoke();
    }

    private void OnEnable()
    {
        if(manageBlackBack)
            blackBack.SetActive(true);
        animator = GetComponent<Animator>();
        // Checking first avoids the Animator warning for a missing trigger parameter.
        if (IsParametrExist("Open"))
        {
            animator.SetTrigger("Open");
        }
    }

    public bool IsParametrExist(string pName)
    {
        if (animator == null) return false;
        for (int i = 0; i < animator.parameterCount; i++)
            if (animator.parameters[i].name == pName)
                return true;
        return false;
    }

    public void Opened()
    {

    }

    public void DestroyGO()
    {
        if (manageBlackBack && !CheckOtherWindowsOpened(false))
            blackBack.SetActive(false);
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns true if any other EventsForAnimator is found. With ignoreManageBlackBack false, only
    /// others that manage the backdrop count. FindObjectsOfType skips inactive objects, so hidden
    /// windows don't keep the backdrop up.
    /// </summary>
    public bool CheckOtherWindowsOpened(bool ignoreManageBlackBack = true)
    {
        EventsForAnimator[] ev = FindObjectsOfType<EventsForAnimator>();
        for(int i = 0; i < ev.Length;i++)
        {
            if(ev[i] != this)
            {
                if (ignoreManageBlackBack)
                    return true;
                if (ev[i].manageBlackBack)
                    return true;
            }
        }
        return false;
    }

    public void Close()
    {
        Debug.Log("EventForAnimator start close window");
        if (manageBlackBack && !CheckOtherWindowsOpened(false))
            blackBack.SetActive(false);
        animator = GetComponent<Animator>();
        // A disabled animator cannot play a close animation, so the window is hidden and closeToDo
        // runs immediately.
        if(!animator.enabled)
        {
            gameObject.SetActive(false);
            InvokeEvents();
        }

        if (IsParametrExist("Close") && animator.enabled)
        {
            animator.SetTrigger("Close");
        }
    }
}
