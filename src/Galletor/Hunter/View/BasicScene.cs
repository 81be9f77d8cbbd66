/*
 * Abstract scene base whose Awake only runs SceneBase's Awake.
 */
using Galletor.Framework.Log;

namespace Galletor.Hunter.View
{
    public abstract class BasicScene : SceneBase
    {
        protected override void Awake()
        {
            base.Awake();
        }
    }
}
