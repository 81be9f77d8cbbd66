using DG.Tweening;
using UnityEngine;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Society
{
    public partial class SocietySenceView
    {
        private const float LayerMoveTime = 0.3f;
        private const float LayerMoveDistance = 700f;

        /// <summary>
        /// Draws floor _currentLayer. Floors below the one reached (_levelNow, 1-based; 0 or less
        /// when all are cleared) show as killed, and only the floor reached can be fought, once the
        /// guild's level allows it. With move the floor slides in, from the left when _fromLeft
        /// is set, else from the right.
        /// </summary>
        private void SetLayer(bool move)
        {
            GuildBossVO boss = _bossInfo[_currentLayer];
            NpcVO npc = StaticHttpData.Instance.GetNpc(boss.monster_id);
            TitleText.text = LanguageSystem.Instance.getReplaceTxt("SocietySenceView", "TitleText", _currentLayer + 1, npc != null ? npc.name : string.Empty);
            if (npc != null)
            {
                PersonImg.overrideSprite = ResourcesUtil.LoadSprite("icon/head/126X126/" + npc.icon);
            }

            bool killed = _levelNow <= 0 || _currentLayer < _levelNow - 1;
            transform.Find("Mask/MoveGo/Img/KilledImage").gameObject.SetActive(killed);
            BattleBtn.gameObject.SetActive(_currentLayer == _levelNow - 1);
            BattleBtn.interactable = _societyInfo.level >= boss.guild_lv;

            LeftBtn.gameObject.SetActive(_currentLayer > 0);
            RightBtn.gameObject.SetActive(_currentLayer < _bossInfo.Length - 1);

            SetPassInfo();
            SetItem();

            if (move)
            {
                Vector3 pos = MoveGO.transform.localPosition;
                MoveGO.transform.localPosition = new Vector3(_fromLeft ? -LayerMoveDistance : LayerMoveDistance, pos.y, pos.z);
                MoveGO.transform.DOLocalMove(new Vector3(0, pos.y, pos.z), LayerMoveTime);
            }
        }
    }
}
