/*
 * Marks a button as a guide target. Init puts the "GuideController" prefab from Resources under
 * this object and hooks the button's click to OnButtonClickEvent. If there is no Button, it tears
 * itself down. OnEnable and OnDisable pass through to the optional callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class GuideController : MonoBehaviour
{
    private GameObject prefab;

    public UnityAction OnEnableEvent;

    public UnityAction OnDisableEvent;

    public Action OnButtonClickEvent;

    private void OnEnable()
    {
        if (OnEnableEvent != null)
        {
            OnEnableEvent();
        }
    }

    private void OnDisable()
    {
        if (OnDisableEvent != null)
        {
            OnDisableEvent();
        }
    }

    private void OnButtonClick()
    {
        OnButtonClickEvent();
    }

    public bool SetButtonEvent()
    {
        UnityEngine.UI.Button button = gameObject.GetComponent<UnityEngine.UI.Button>();
        if (button == null)
        {
            return false;
        }
        // Removing the listener first keeps repeat calls from adding the same click handler twice.
        button.onClick.RemoveListener(OnButtonClick);
        button.onClick.AddListener(OnButtonClick);
        return true;
    }

    public void Init()
    {
        prefab = GameObject.Instantiate(Resources.Load<GameObject>("GuideController"));
        prefab.transform.SetParent(transform, false);

        if (!SetButtonEvent())
        {
            Destroy();
        }
    }

    /// <summary>
    /// Removes the prefab, the click hook and this component, but leaves the button's GameObject in
    /// place.
    /// </summary>
    public void Destroy()
    {
        if (prefab != null)
        {
            GameObject.Destroy(prefab);
        }
        UnityEngine.UI.Button button = gameObject.GetComponent<UnityEngine.UI.Button>();
        if (button != null)
        {
            button.onClick.RemoveListener(OnButtonClick);
        }
        GameObject.Destroy(this);
    }
}
