using System;
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.View.MainInterFace
{
    public partial class MainInterFaceView
    {
        /// <summary>
        /// For StartCoroutine: runs action at the end of the frame, once the layout of what was
        /// added this frame has been worked out.
        /// </summary>
        private IEnumerator InvokeLater(Action action)
        {
            yield return new WaitForEndOfFrame();
            action();
        }
    }
}
