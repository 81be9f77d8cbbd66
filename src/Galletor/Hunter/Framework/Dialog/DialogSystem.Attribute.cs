using System;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Dialogs of the attribute screen.
    /// </summary>
    public partial class DialogSystem
    {
        /// <summary>
        /// The bonus levels of type 1 (quality) or 2 (forge).
        /// </summary>
        public void ShowAttrAdditionDialog(int type, int level1, int level2)
        {
            AttriAdditionDialog dialog = ShowNew<AttriAdditionDialog>();
            dialog.Init(type, level1, level2);
        }

        /// <summary>
        /// Offers to buy the item itemId, defaultValue of it to start with.
        /// </summary>
        public void ShowAttrBuyItemDialog(int itemId, int defaultValue)
        {
            AttrBuyItemView dialog = ShowNew<AttrBuyItemView>();
            dialog.Init(itemId, defaultValue, null);
        }

        /// <summary>
        /// The player's titles; callback gets the id of the one put on.
        /// </summary>
        public void ShowTitleDialog(Action<int> callback)
        {
            TitleDialogView dialog = ShowNew<TitleDialogView>();
            dialog.Init(callback);
        }
    }
}
