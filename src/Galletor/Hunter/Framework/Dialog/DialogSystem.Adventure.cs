using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Adventure;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Dialogs of the adventure screens.
    /// </summary>
    public partial class DialogSystem
    {
        /// <summary>
        /// The end of a scene copy: its map name, the experience and gold won, and the items as
        /// "id_num;id_num".
        /// </summary>
        public void ShowSenceCopyEndDlg(string mapName, int exp, int gold, string items)
        {
            SenceCopyEndDlg dialog = ShowNew<SenceCopyEndDlg>();
            dialog.Init(mapName, exp, gold, items);
        }

        /// <summary>
        /// What a VIP scene drops, given as "id_num;id_num".
        /// </summary>
        public void ShowVipDropDlg(string drops)
        {
            VipDropDlg dialog = ShowNew<VipDropDlg>();
            dialog.Init(drops);
        }

        /// <summary>
        /// What a scene copy rewards: its gold, experience and items.
        /// </summary>
        public void ShowSceneCopyDlg(SenceCopyConfig config)
        {
            VipDropDlg dialog = ShowNew<VipDropDlg>();
            dialog.InitSceneCopy(config);
        }
    }
}
