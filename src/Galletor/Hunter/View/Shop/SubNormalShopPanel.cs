/*
 * Base for shop sub-panels, each filling itself in through Init.
 */
using UnityEngine;

namespace Galletor.Hunter.View.Shop
{
    public  abstract class SubNormalShopPanel :MonoBehaviour
    {

        public abstract void Init();
    }
}
