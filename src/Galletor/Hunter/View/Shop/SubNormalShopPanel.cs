using UnityEngine;
using Galletor.Hunter.Model.Shop;

namespace Galletor.Hunter.View.Shop
{
    /// <summary>
    /// Tab content of the shop; Init is called when the panel is opened.
    /// </summary>
    public  abstract class SubNormalShopPanel :MonoBehaviour
    {

        public abstract void Init();
    }
}
