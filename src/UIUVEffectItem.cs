/*
 * Adds a sprite-sheet animation under this UI object. SetConfig records the grid, scale, frame
 * rate and optional position. Show builds a child RawImage with a UVAnimation that plays one grid
 * cell at a time. The child is created once; later Show calls reparent and reposition it, its
 * visibility follows effectImgSwitch through the EffectChange event, and in one-shot mode it is
 * destroyed after one pass.
 */
using Galletor.Hunter;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

public class UIUVEffectItem : MonoBehaviour
{
    public Texture2D Texture_Res;
    /// <summary>
    /// 行
    /// </summary>
    public int Row;
    /// <summary>
    /// 列
    /// </summary>
    public int Column;

    /// <summary>
    /// 子图片数量
    /// </summary>
    public int ChildCount;

    /// <summary>
    /// 帧率
    /// </summary>
    public int FrameRate = 30;

    /// <summary>
    /// 动画缩放量
    /// </summary>
    public Vector3 Scale = new Vector3(1f, 1f, 1f);
    public bool IsStartShow = true;
    public Vector3? Position = null;

    private GameObject _effect;
    private RawImage _rawImage;
    private UVAnimation _uvAnim;
    private bool _showOneTime = false;
    private bool _isDestoryed = false;

    public void SetConfig(Texture2D textureRes, int row, int column, Vector3 scale, int childCount = 0, int frameRate = 30, bool isStartShow = true, bool showOneTime = false, Vector3? position = null)
    {
        // A texture named hsfix is moved 6 units down and enlarged by 10%; for example, position
        // (10, 0, 0) and scale 1 become (10, -6, 0) and 1.1.
        if (textureRes.name == "hsfix")
        {
            if (position.HasValue)
            {
                position = position + new Vector3(0f, -6f, 0f);
            }
            else
            {
                position = new Vector3(0f, -6f, 0f);
            }
            scale *= 1.1f;
        }
        Row = row;
        Column = column;
        Scale = scale;
        ChildCount = childCount;
        FrameRate = frameRate;
        IsStartShow = isStartShow;
        _showOneTime = showOneTime;

        Texture_Res = textureRes;
        Position = position;

        if (IsStartShow)
        {
            DelayShow();
        }
    }

    //受IgnoreLayout的影响，无法直接添加，需等待一帧, post下一帧
    public void DelayShow()
    {
        M6Main.Instance.ExecuteAtNextFrame(() => Show());
    }

    public void Show()
    {
        // OnDestroy sets _isDestoryed, so a Show queued by DelayShow does nothing once this
        // component is gone. DestoryEffect clears Texture_Res, so the effect is not rebuilt after
        // that.
        if (_isDestoryed || Texture_Res == null)
        {
            return;
        }

        if (_effect == null)
        {
            _effect = new GameObject("UIEffect");
            _rawImage = _effect.AddComponent<RawImage>();
            _rawImage.texture = Texture_Res;
            // The child is sized to one grid cell using integer division; a 512x256 texture with 4
            // columns and 2 rows gives 128x128.
            _effect.GetComponent<RectTransform>().sizeDelta = new Vector2(Texture_Res.width / Column, Texture_Res.height / Row);
            _uvAnim = _effect.AddComponent<UVAnimation>();
            _uvAnim.SetConfig(Row, Column, ChildCount, FrameRate, true);
            _effect.AddComponent<CanvasGroup>().blocksRaycasts = false;
        }

        if (_effect != null)
        {
            DisplayUtils.SetParentTo(_effect.transform, transform);
            _effect.transform.localScale = Scale;
            if (Position != null)
            {
                _effect.GetComponent<RectTransform>().anchoredPosition3D = Position.Value;
            }
            _effect.SetActive(true);
        }

        // With the setting off, the child is still built and parented, then hidden.
        if (!SystemSettingModel.Instance.effectImgSwitch)
            Hide();
    }

    public void Hide()
    {
        if (_effect)
            _effect.SetActive(false);
    }

    public void DestoryEffect()
    {
        if (_effect)
        {
            _effect.SetActive(false);
            GameObject.Destroy(_effect);
            _effect = null;
            Texture_Res = null;
        }
    }


    void EffectSettingChange()
    {
        if (SystemSettingModel.Instance.effectImgSwitch)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    void Start()
    {
        if (!IsStartShow)
            return;
        DelayShow();
    }

    void OnEnable()
    {
        SystemSettingModel.Instance.EffectChange += EffectSettingChange;
        // Applies the current setting at once, which calls Show directly, without the frame delay,
        // when the switch is on.
        EffectSettingChange();
    }

    void OnDisable()
    {
        SystemSettingModel.Instance.EffectChange -= EffectSettingChange;
    }

    void Update()
    {
        if (!_showOneTime || _uvAnim == null)
            return;
        // _curIndex starts at 1 and rises after each frame. With ChildCount 8, this fires when it
        // reaches 8, which happens right after SetCur(7) has run.
        if (_uvAnim._curIndex != 0 && _uvAnim._curIndex % _uvAnim.ChildCount == 0)
        {
            this.DestoryEffect();
        }
    }
    void OnDestroy()
    {
        _isDestoryed = true;
    }
}
