/*
 * A scene view with no behavior of its own: each lifecycle override only forwards to SceneBase.
 */
using UnityEngine;
using Galletor.Hunter.Manager;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Framework;

namespace Galletor.Hunter.View.Index
{
    [RequirePrefab("GUI/Index/IndexView")]
    public class IndexView : SceneBase
    {
        public IndexView()
           : base()
        {
        }
        protected override void OnShow()
        {
            base.OnShow();
        }

        protected override void OnHide()
        {
            base.OnHide();
        }
        /// <summary>
        /// Because Update is declared, Unity still calls this empty method every frame.
        /// </summary>
        private void Update()
        {
        }
        protected override void Awake()
        {
            base.Awake();
        }
    }
}
