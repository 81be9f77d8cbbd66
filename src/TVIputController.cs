/*
 * Provides D-pad style focus navigation over Unity UI through a lazily created singleton that owns
 * an overlay view (View) and a state model (Model). Each view or dialog show/close event blocks
 * input, marks the model dirty and schedules UpdateSelectable after a short delay. That pass
 * gathers Selectables under the registered roots, rebuilds the navigation nodes and picks one to
 * highlight. Key presses then go through GetKeyDown, which activates the focused control, moves
 * focus by arrow direction (entering and leaving scroll regions), or closes a dialog or asks to
 * quit. Init must run first, because every other member uses View and Model.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Galletor.Hunter;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.View;
using Galletor.Hunter.Util;

public class TVIputController
{
    /// <summary>
    /// Created on the first read of Instance.
    /// </summary>
    private static TVIputController _instance;
    public static TVIputController Instance
    {
        get
        {
            _instance = _instance ?? new TVIputController();
            return _instance;
        }
    }

    public TVInputView View;
    public TVIputModel Model;
    /// <summary>
    /// Delay in seconds between a show/close event and the refresh pass; every event handler uses
    /// it.
    /// </summary>
    private float mOpenWaitTime = 0.4f;

    /// <summary>
    /// Builds the overlay from the Resources prefab under the main canvas, keeping local layout
    /// (worldPositionStays false), and keeps it across scene loads. It then creates the model
    /// before registering handlers, because the handlers write to it.
    /// </summary>
    public  void Init()
    {
        var load = Resources.Load("TVInputView") as GameObject;
        var V = UnityEngine.Object.Instantiate(load) as GameObject;
        V.transform.SetParent(M6Main.Instance.MainCanvas.transform,false);

        View = V.GetComponent<TVInputView>();
        View.Init();
        GameObject.DontDestroyOnLoad(V);

        Model = new TVIputModel();
        // Both view-show events share one handler; the server-data dialog event dispatches by the
        // sender's type.
        EventManager.Instance.RegisterEvent(EventKey.OnViewShowEvent, OnViewShow, EventManager.Priority.low);
        EventManager.Instance.RegisterEvent(EventKey.OnViewShowByServerData, OnViewShow, EventManager.Priority.low);
        EventManager.Instance.RegisterEvent(EventKey.OnViewCloseEvent, OnViewClose, EventManager.Priority.low);
        EventManager.Instance.RegisterEvent(EventKey.OnDialogShowCompleteEvent, OnDialogShowComplete, EventManager.Priority.low);
        EventManager.Instance.RegisterEvent(EventKey.OnDialogShowByServerData, OnDialogShowByServerData, EventManager.Priority.low);
        EventManager.Instance.RegisterEvent(EventKey.OnDialogCloseEvent, OnDialogClose, EventManager.Priority.low);
    }

    /// <summary>
    /// Moves the highlight to node. In scroll mode it first scrolls the list toward the node, but
    /// only when the node has both a ScrollRect and a GridLayoutGroup ancestor.
    /// </summary>
    public void SetEffect(TVIputModel.Node node)
    {
        if (Model.mInToScrollRect)
        {
            var T = node.selectable.gameObject.GetComponentInParent<ScrollRect>();
            var grid = node.selectable.gameObject.GetComponentInParent<GridLayoutGroup>();
            if (T && grid)
            {
                T.CenterOn(node.selectable.transform,grid);
            }
        }

        // This file sets mAllowInput back to true only here, so input stays blocked after a
        // show/close until a refresh reaches SetEffect.
        Model.mAllowInput = true;
        View.SetEffect(node);
    }

    /// <summary>
    /// Read by IsAllowInput; while on, every key is ignored.
    /// </summary>
    public  void SetJumpWaiting(bool isOn)
    {
        Model.mIsJumpWaiting = isOn;
    }

    public void SetNetworkWaiting(bool isOn)
    {
        Model.mNetworkWaiting = isOn;
    }

    /// <summary>
    /// Runs from DelayExecute. The mNeedUpdate guard collapses several events into one pass: two
    /// events 0.1s apart schedule two calls, the first rebuilds and the second returns at once.
    /// </summary>
    private void UpdateSelectable()
    {
        if (!Model.mNeedUpdate)
            return;

        Model.mNeedUpdate = false;
        Model.UpdateType();
        // Leaves any scroll region first, so the rebuild and the choice of node happen at the top
        // level.
        Model.OutToScrollRest();
        if (Model.IsType(TVIputModel.Type.None))
        {
            return;
        }

        // The target list is rebuilt from scratch from every root in mListTargetRoot; roots
        // without selectables add nothing.
        Model.mListTarget.Clear();
        for (int i = 0; i < Model.mListTargetRoot.Count; i++)
        {
            List<Selectable> temp = new List<Selectable>();
            if (TryGetSelectElement(Model.mListTargetRoot[i], out temp))
            {
                Model.mListTarget.AddRange(Model.GetNodeListFromSelectableList(temp));
            }
        }

        TVIputModel.Node newNode = Model.RefreshNode(Model.xAxisList, Model.yAxisList, Model.mListTarget, false);
        TVIputModel.Node targetNode = null;
        // Choice order: the previously selected node if still present, then the default node, then
        // the node RefreshNode returned.
        targetNode = targetNode ?? Model.GetNodeThatPreviousSelectableInAxisList();
        targetNode = targetNode ?? Model.GetDefaultNode();
        targetNode = targetNode?? newNode;
        TVIputModel.Node lastNode = Model.mCurrentNode;
        Model.mCurrentNode = targetNode;
        // mViewNode only follows the new target while the type is Veiw.
        Model.mViewNode = Model.IsType(TVIputModel.Type.Veiw) ? targetNode : Model.mViewNode;

        // If the old focus was a still-active scroll region and the type is Veiw, focus tries to
        // re-enter that region instead of jumping to the chosen target.
        if (lastNode != null && lastNode.selectable != null && lastNode.selectable as SelectableTV && lastNode.selectable.IsActive() && Model.IsType(TVIputModel.Type.Veiw))
        {
            var tempNode = Model.InToScrollRest(lastNode.selectable.gameObject, KeyCode.None);
            if (tempNode != null)
            {
                if (Model.IsType(TVIputModel.Type.Veiw))
                {
                    var nodeThatPreviousSelectableInAxisListScroll = Model.GetNodeThatPreviousSelectableInAxisListScroll();
                    Model.mCurrentScrolNode = nodeThatPreviousSelectableInAxisListScroll ?? tempNode;
                }
                else
                {
                    Model.mCurrentScrolNode = tempNode;
                }

                SetEffect(Model.mCurrentScrolNode);
            }
            else
            {
                // The region yielded no inner node, so focus goes to any neighbour of the old
                // node.
                Model.mCurrentNode = lastNode.GetAnyNode();
                SetEffect(Model.mCurrentNode);
            }
        }
        else if (targetNode.selectable as SelectableTV)
        {
            // The target itself is a scroll region: enter it, preferring the previously selected
            // inner node when the type is Veiw.
            var tempNode = Model.InToScrollRest(targetNode.selectable.gameObject, KeyCode.None);
            if (tempNode != null)
            {
                if (Model.IsType(TVIputModel.Type.Veiw))
                {
                    var nodeThatPreviousSelectableInAxisListScroll = Model.GetNodeThatPreviousSelectableInAxisListScroll();
                    Model.mCurrentScrolNode = nodeThatPreviousSelectableInAxisListScroll ?? tempNode;
                }
                else
                {
                    Model.mCurrentScrolNode = tempNode;
                }

                SetEffect(Model.mCurrentScrolNode);
            }
            else
            {
                Model.mCurrentNode = Model.mCurrentNode.GetAnyNode();
                SetEffect(Model.mCurrentNode);
            }
        }
        else
        {
            // A plain control is highlighted directly.
            SetEffect(Model.mCurrentNode);
        }
    }

    /// <summary>
    /// Input is accepted only when no jump or network wait is on and a refresh has finished.
    /// </summary>
    private bool IsAllowInput()
    {
        return !Model.mIsJumpWaiting && Model.mAllowInput && !Model.mNetworkWaiting;
    }

    /// <summary>
    /// JoystickButton0 confirms on the scroll node when inside a region, otherwise on the current
    /// node. Each control type is tested separately.
    /// </summary>
    public void GetKeyDown(KeyCode code)
    {
        if (!IsAllowInput())
        {
            return;
        }

        if (code == KeyCode.JoystickButton0)
        {
            var node = Model.mInToScrollRect ? Model.mCurrentScrolNode : Model.mCurrentNode;
            var btn = node.selectable as Button;
            if (btn)
            {
                Debug.Log("-----------Button");
                // A button with an EventTriggerListener gets a synthetic click with null event
                // data instead of onClick.Invoke.
                var selectableTv = btn.GetComponent<EventTriggerListener>();
                if (selectableTv)
                {
                    selectableTv.OnPointerClick(null);
                }
                else
                {
                    btn.onClick.Invoke();
                }
            }

            var input = node.selectable as InputField;
            if (input)
            {
                input.Select();
                Debug.Log("-----------InputField");
            }

            var toggle = node.selectable as Toggle;
            if (toggle)
            {
                toggle.isOn = !toggle.isOn;
                Debug.Log("-----------Toggle");
            }
        }

        if (code == KeyCode.UpArrow || code == KeyCode.DownArrow || code == KeyCode.LeftArrow || code == KeyCode.RightArrow)
        {
            GoArrow(code);
        }

        // Escape closes the dialog that owns the current node; the return keeps the game-quit
        // request from also firing.
        if (code == KeyCode.Escape)
        {
            var v = Model.GetMonoViewFormSelectable(Model.mCurrentNode.selectable) as DialogBase;
            if (v != null)
            {
                v.close();
                return;
            }

            M6Main.Instance.TryQuitGame();
        }
    }

    /// <summary>
    /// Recursive move from one node to a neighbour. Inside a region, a missing target means leave
    /// the region and retry from the outer node, in the same direction or to any neighbour.
    /// Outside, a scroll-region target is entered; if it gives no inner node, the move skips past
    /// it in the same direction, or to any neighbour other than from, so focus does not bounce
    /// straight back.
    /// </summary>
    private void GoToNode(TVIputModel.Node from, TVIputModel.Node to, KeyCode keyCode)
    {
        if (Model.mInToScrollRect)
        {
            if (to != null)
            {
                Model.mCurrentScrolNode = to;
                SetEffect(to);
            }
            else
            {
                if (Model.mCurrentNode.GetNode(keyCode) != null)
                {
                    Model.OutToScrollRest();
                    GoToNode(Model.mCurrentNode, Model.mCurrentNode.GetNode(keyCode), keyCode);
                }
                else if (Model.mCurrentNode.GetAnyNode() != null)
                {
                    Model.OutToScrollRest();
                    GoToNode(Model.mCurrentNode, Model.mCurrentNode.GetAnyNode(), keyCode);
                }
            }
        }
        else
        {
            if (to != null && to.selectable as SelectableTV)
            {
                var value = Model.InToScrollRest(to.selectable.gameObject, keyCode);
                if (value == null && to.GetNode(keyCode) != null)
                {
                    GoToNode(to, to.GetNode(keyCode), keyCode);
                }
                else if (value == null && to.GetAnyNode() != null && to.GetAnyNode() != from)
                {
                    Model.OutToScrollRest();
                    GoToNode(to, to.GetAnyNode(), keyCode);
                }
                else if (value != null)
                {
                    // Entering succeeded: the region's node becomes the outer current node, and
                    // the recursion highlights the inner node.
                    Model.mCurrentNode = to;
                    Model.mViewNode = Model.IsType(TVIputModel.Type.Veiw) ? to : Model.mViewNode;
                    Model.mCurrentScrolNode = value;
                    GoToNode(from, Model.mCurrentScrolNode, keyCode);
                }
                else
                {
                    // Nothing is reachable, so focus stays where it is.
                    return;
                }
            }
            else if (to != null)
            {
                Model.mCurrentNode = to;
                Model.mViewNode = Model.IsType(TVIputModel.Type.Veiw) ? to : Model.mViewNode;
                SetEffect(to);
            }
        }
    }

    private void GoArrow(KeyCode keyCode)
    {
        // The direction is followed from the scroll node when inside a region, otherwise from the
        // outer node.
        if (Model.mInToScrollRect)
        {
            GoToNode(Model.mCurrentScrolNode, Model.mCurrentScrolNode.GetNode(keyCode), keyCode);
        }
        else
        {
            GoToNode(Model.mCurrentNode, Model.mCurrentNode.GetNode(keyCode), keyCode);
        }
    }

    /// <summary>
    /// mess[0] is the shown view. A view with no selectable is not added as a root, and a view
    /// already listed is not added again.
    /// </summary>
    private void OnViewShow(params object[] mess)
    {
        var mView = mess[0] as MonoView;
        List<Selectable> temp = new List<Selectable>();

        if (!TryGetSelectElement(mView, out temp))
        {
            return;
        }

        if (!Model.mListViewRoot.Contains(mView))
        {
            Model.mListViewRoot.Add(mView);
        }

        Model.mAllowInput = false;
        Model.mNeedUpdate = true;
        M6Main.Instance.DelayExecute(mOpenWaitTime, UpdateSelectable);
    }

    /// <summary>
    /// The highlight is hidden at once because the focused control may belong to the closed view.
    /// </summary>
    private void OnViewClose(params object[] mess)
    {
        var mView = mess[0] as MonoView;
        if (Model.mListViewRoot.Contains(mView))
        {
            Model.mListViewRoot.Remove(mView);
        }

        Model.mAllowInput = false;
        View.mEffectImage.gameObject.SetActive(false);
        Model.mNeedUpdate = true;
        M6Main.Instance.DelayExecute(mOpenWaitTime, UpdateSelectable);
    }

    /// <summary>
    /// A DialogBase takes the dialog path, a SceneBase the view path; any other sender is ignored.
    /// </summary>
    private  void OnDialogShowByServerData(params object[] mess)
    {
        var dv = mess[0] as DialogBase;
        if(dv!=null)
        {
            OnDialogShowComplete(mess);
            return;
        }

        var sv = mess[0] as SceneBase;
        if(sv!=null)
        {
            OnViewShow(mess);
            return;
        }
    }

    private void OnDialogShowComplete(params object[] mess)
    {
        var mDialog = mess[0] as MonoView;
        List<Selectable> temp = new List<Selectable>();
        if (!TryGetSelectElement(mDialog, out temp))
        {
            return;
        }
        // Only one dialog root is kept: a newly shown dialog replaces any earlier one instead of
        // stacking.
        Model.mListDialogRoot.Clear();
        Model.mListDialogRoot.Add(mDialog);
        Model.mAllowInput = false;
        Model.mNeedUpdate = true;
        M6Main.Instance.DelayExecute(mOpenWaitTime, UpdateSelectable);
    }

    /// <summary>
    /// Same refresh sequence as OnViewClose, but for the dialog root list.
    /// </summary>
    private void OnDialogClose(params object[] mess)
    {
        var mDialog = mess[0] as MonoView;
        if (Model.mListDialogRoot.Contains(mDialog))
        {
            Model.mListDialogRoot.Remove(mDialog);
        }

        Model.mAllowInput = false;
        View.mEffectImage.gameObject.SetActive(false);
        Model.mNeedUpdate = true;
        M6Main.Instance.DelayExecute(mOpenWaitTime, UpdateSelectable);
    }

    /// <summary>
    /// Each active ScrollRect becomes one SelectableTV entry, added if missing. Every ScrollRect
    /// object is then deactivated during the Selectable search, so controls inside lists, and those
    /// SelectableTV components, are not found again. Example: two buttons plus a ten-item list give
    /// three entries.
    /// </summary>
    private bool TryGetSelectElement(MonoView root, out List<Selectable> selectables)
    {
        selectables = new List<Selectable>();
        var scrollRect = root.GetComponentsInChildren<ScrollRect>();
        bool[] isActives = new bool[scrollRect.Length];
        for (int i = 0; i < scrollRect.Length; i++)
        {
            if (scrollRect[i].gameObject.activeInHierarchy)
            {
                var tempSelectableTv = scrollRect[i].GetComponent<SelectableTV>();
                tempSelectableTv = tempSelectableTv ? tempSelectableTv : scrollRect[i].gameObject.AddComponent<SelectableTV>();
                selectables.Add(tempSelectableTv);
            }

            // activeSelf is stored, not activeInHierarchy, so each object gets its own flag back
            // when it is restored.
            isActives[i] = scrollRect[i].gameObject.activeSelf;
            scrollRect[i].gameObject.SetActive(false);
        }

        var sectables = root.GetComponentsInChildren<Selectable>();
        var dialog = root as DialogBase;

        // A dialog with no selectable but a mDefaultTVSelect gets a plain Selectable on that
        // object, so it can still take focus.
        if (sectables.Length == 0 && dialog!=null && dialog.mDefaultTVSelect)
        {
            var selectableTemp = dialog.mDefaultTVSelect.GetComponent<Selectable>();
            selectableTemp = selectableTemp ? selectableTemp : dialog.mDefaultTVSelect.gameObject.AddComponent<Selectable>();
            sectables = new Selectable[] { selectableTemp };
        }

        for (int i = 0; i < scrollRect.Length; i++)
        {
            scrollRect[i].gameObject.SetActive(isActives[i]);
        }

        if (sectables != null && sectables.Length > 0)
        {
            selectables.AddRange(new List<Selectable>(sectables));
            // Sliders are dropped from navigation.
            selectables = selectables.FindAll(item => !(item as Slider));
        }

        if (selectables.Count > 0)
        {
            return true;
        }

        // On failure the out list is null; the callers here ignore it then.
        selectables = null;
        return false;
    }
}
