using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The highlight the TV remote moves over the screen: a frame laid over the focused control.
/// </summary>
public class TVInputView : MonoBehaviour
{
    public Image mEffectImage;

    /// <summary>
    /// Nothing is focused before the first screen has been read.
    /// </summary>
    public void Init()
    {
        mEffectImage.gameObject.SetActive(false);
    }

    public void SetEffect(TVIputModel.Node node)
    {
        Transform effect = mEffectImage.transform;
        effect.position = node.selectable.transform.position;
        RectTransform target = node.selectable.transform as RectTransform;
        RectTransform effectRect = effect as RectTransform;
        if (target != null && effectRect != null)
        {
            effectRect.sizeDelta = target.rect.size;
        }
        effect.SetAsLastSibling();
        mEffectImage.gameObject.SetActive(true);
    }
}
