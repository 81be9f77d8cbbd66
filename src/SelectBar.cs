/*
 * Tab bar. Init collects the SelectItem components under this object, and clicking an item's
 * Button selects that item's index in collection order. A selection runs the optional
 * ValidateAction veto, tells every item whether it is selected, moves an optional shared
 * background behind the chosen item and raises SelectedChanged. ButtonExt is a separate Button
 * that passes its own GameObject to onClickExt on click.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ButtonExt : Button
{
    public UnityAction<GameObject> onClickExt;
    protected override void Start()
    {
        base.Start();
        onClick.AddListener(() =>
        {
            // Requires onClickExt to be assigned before the first click.
            onClickExt(this.gameObject);
        });
    }
}

/// <summary>
/// 可用于切换界面中选项卡的一个独立的 UI 组件. 内置支 持自定义选中状态的处理.
/// </summary>
public class SelectBar : MonoBehaviour
{
    public GameObject Prefab_SelectedBg;

    public event Action SelectedChanged; // 用于在选中变化时, 通知使用方
    public event Func<int, bool> ValidateAction;

    private GameObject _selectedBg;
    private List<SelectItem> _items;
    private bool _isInited;
    private int _selectedIndex = -1;

    public bool IsInited { get { return _isInited; } }

    void Start()
    {
        // Init may be called before Start; the flag keeps Start from collecting the items a second
        // time.
        if (!_isInited)
        {
            Init();
        }
    }

    public void Init()
    {
        var items = GetComponentsInChildren<SelectItem>();
        _items = new List<SelectItem>(items.Length);
        foreach (var item in items)
        {
            _items.Add(item);
            // Removing first keeps repeated Init calls from stacking click handlers; it also drops
            // any other listener on that Button.
            item.GetComponent<Button>().onClick.RemoveAllListeners();
            item.GetComponent<Button>().onClick.AddListener(delegate { OnItemClick(item.gameObject); });
        }

        _isInited = true;
    }

    public void Clean()
    {
        if (_items != null && _items.Count > 0)
        {
            _items.Clear();
        }
    }
    public void SetSelectIndex(int index)
    {
        // Unlike the SelectedIndex setter, this applies the selection and raises SelectedChanged
        // even when index is already selected. With several ValidateAction subscribers, only the
        // last one's result counts.
        if ((ValidateAction != null) && (!ValidateAction(index)))
        {
            return;
        }

        _selectedIndex = index;
        UpdateItems();

        if (SelectedChanged != null)
            SelectedChanged(); // 激活事件

    }
    public int SelectedIndex
    {
        get { return _selectedIndex; }
        set
        {
            if (_selectedIndex == value)
            {
                return;
            }

            if ((ValidateAction != null) && (!ValidateAction(value)))
            {
                return;
            }

            _selectedIndex = value;
            UpdateItems();

            if (SelectedChanged != null)
                SelectedChanged(); // 激活事件
        }
    }

    /// <summary>
    /// 更新选项卡状态. 若有指定背景图, 则更新背景图.
    /// </summary>
    private void UpdateItems()
    {
        for (var i = 0; i < _items.Count; i++)
        {
            _items[i].SetSelected(_selectedIndex == i);
        }

        if (Prefab_SelectedBg != null)
        {
            if (_selectedBg == null)
            {
                _selectedBg = Instantiate(Prefab_SelectedBg);
            }
            // When a background prefab is set, _selectedIndex must be a valid item index here.
            // SetAsFirstSibling puts the background first, so UGUI draws it behind the item's
            // other children.
            DisplayUtils.SetParentTo(_selectedBg.transform, _items[_selectedIndex].transform);
            _selectedBg.transform.SetAsFirstSibling();
        }
    }

    /// <summary>
    /// 通用的选项卡切换行为. 可在界面上挂接相应的 Item 使用.
    /// </summary>
    private void OnItemClick(GameObject go)
    {
        // IndexOf gives the item's position in _items, the same order UpdateItems uses. Going
        // through the setter makes a click on the current tab do nothing.
        int index = _items.IndexOf(go.GetComponent<SelectItem>());
        {
            SelectedIndex = index;
        }
    }
}
