/*
 * Shows an item's quality as a frame sprite and, for higher qualities, as an animated UV effect on
 * the same object. Setting Quality to a new value stores it and calls updateView, which resets the
 * sprite and effect before applying the look for that value.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Item品质相框
/// 
/// </summary>
namespace Galletor.Hunter.View.Package
{
    [RequireComponent(typeof(UIUVEffectItem))]
    public class ItemQualityFrame : MonoBehaviour
    {


        [SerializeField, SetProperty("Quality")]
        private int _quality;

        public int Quality
        {
            get { return _quality; }
            set
            {
                // Assigning the current value again does nothing, so the view is rebuilt only on a
                // real change.
                if (_quality == value)
                    return;

                _quality = value;
                updateView();
            }
        }

        //更新视图信息
        private void updateView()
        {
            var effect = transform.GetComponent<UIUVEffectItem>();
            var image = transform.GetComponent<Image>();

            // Clearing the override sprite and the effect first means that a quality outside 1 to
            // 5, such as 0, leaves the base sprite and no effect.
            image.overrideSprite = null;
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            switch (_quality)
            {
                case 1://Green
                    image.overrideSprite = ResourcesUtil.LoadSprite("icon/Green");
                    break;
                case 2://Blue
                    image.overrideSprite = ResourcesUtil.LoadSprite("icon/Blue");
                    break;
                case 3://Purple
                    image.overrideSprite = ResourcesUtil.LoadSprite("icon/Purple");
                    // Qualities 3 to 5 also start the UV effect, each with its own texture;
                    // quality 5 uses a scale of 2 instead of 1.2.
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"),
                         4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 16, true, false);
                    break;
                case 4://Yellow
                    image.overrideSprite = ResourcesUtil.LoadSprite("icon/Yellow");
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"),
                         4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 16, true, false);
                    break;
                case 5://Red
                    image.overrideSprite = ResourcesUtil.LoadSprite("icon/Red");
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"),
                         4, 4, new Vector3(2, 2, 2), 16, 16, true, false);
                    break;
            }
        }
    }
}
