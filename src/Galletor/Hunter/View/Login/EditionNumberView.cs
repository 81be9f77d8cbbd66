/*
 * Prefab-bound scene view whose Awake and OnShow only call the base class versions and add nothing
 * else.
 */
namespace Galletor.Hunter.View.Login
{
    using Framework;
    using UnityEngine;
    using UnityEngine.UI;

    [RequirePrefab("GUI/Login/EditionNumberView")]
    public class EditionNumberView : SceneBase
    {
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void OnShow()
        {
            base.OnShow();
        }

    }

}
