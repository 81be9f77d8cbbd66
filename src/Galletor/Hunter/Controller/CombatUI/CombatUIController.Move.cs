namespace Galletor.Hunter.Controller.CombatUI
{
    public partial class CombatUIController
    {
        /// <summary>
        /// 移动: opens the world map to pick the city to fight for; refused during a special
        /// battle, with the same message as the other special actions.
        /// </summary>
        private void SetMoveBtn()
        {
            if (!CanCombatSpecial)
            {
                return;
            }
            WorldMapController.Instance.Show();
        }
    }
}
