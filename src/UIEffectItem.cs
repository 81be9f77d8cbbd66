/*
 * Hosts one particle-effect instance under this object. Show or ShowEx instantiates it once,
 * reparents it here, activates it and rescales its particles. Hide deactivates the instance and
 * DestoryEffect destroys it. Start calls Show automatically unless IsStartShow is false.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Util;

/// <summary>
/// 用于在UGUI中显示特效的实体脚本类. 使用方挂接到自身对应的 View 控制类中使用.
/// </summary>
public class UIEffectItem : MonoBehaviour
{
    public GameObject Prefab_Effect;
    public bool IsStartShow = true;

    private GameObject _effect;
    private GameObject _scaledEffect;

    /// <summary>
    /// 显示特效.
    /// </summary>
    public void Show()
    {
        if (Prefab_Effect == null)
        {
            return;
        }

        if (_effect == null)
        {
            _effect = GameObject.Instantiate(Prefab_Effect);
        }

        if (_effect != null)
        {
            DisplayUtils.SetParentTo(_effect.transform, transform);
            _effect.SetActive(true);

			FitScale();
        }
    }

    /// <summary>
    /// The prefab argument is used only when no instance exists yet; otherwise the existing
    /// instance is shown again.
    /// </summary>
    public void ShowEx(GameObject Prefab_Effect)
    {
        if (Prefab_Effect == null)
        {
            return;
        }

        if (_effect == null)
        {
            _effect = GameObject.Instantiate(Prefab_Effect);
        }

        if (_effect != null)
        {
            DisplayUtils.SetParentTo(_effect.transform, transform);
            _effect.SetActive(true);

			FitScale();
        }
    }

	void FitScale()
	{
		// Remembering which instance was scaled keeps repeated Show calls from multiplying
		// startSize again, while a new instance still gets scaled once.
		if (_scaledEffect == _effect)
		{
			return;
		}
		_scaledEffect = _effect;
		var childCount = _effect.transform.childCount;
		while (childCount-- > 0)
		{
			// Only direct children are checked; particle systems on the root or on deeper
			// descendants keep their size.
			var par = _effect.transform.GetChild(childCount).GetComponent<ParticleSystem>();
			if (par)
			{
				// Scales relative to a 640x960 layout: on 1080x1920 the factor is
				// 1080/640*960/1920 = 0.84375. It is applied once per effect instance.
				par.startSize *= Screen.width / 640f * 960 / Screen.height;
			}
		}
	}
    /// <summary>
    /// 隐藏特效.
    /// </summary>
    public void Hide()
    {
        if (_effect)
        {
            _effect.SetActive(false);
        }
    }

    /// <summary>
    /// 销毁特效.
    /// </summary>
    public void DestoryEffect()
    {
        // 销毁资源
        if (_effect)
        {
            Destroy(_effect);
        }
    }

    // Use this for initialization
    void Start()
    {
        if (!IsStartShow)
        {
            return;
        }
        Show();
    }
}
