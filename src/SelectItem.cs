using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选项卡对应的管理 Item 类.
/// </summary>
public class SelectItem : MonoBehaviour
{
    /// <summary>
    /// 暂时留空.
    /// </summary>
    public virtual void SetSelected(bool flag)
    {
        
    }
}
