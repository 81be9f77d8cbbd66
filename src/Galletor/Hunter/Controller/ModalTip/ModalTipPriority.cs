namespace Galletor.Hunter.Controller.ModalTip
{
    /// <summary>
    /// How urgent a modal tip is: ModalTipController shows the higher values first and can hold
    /// back a priority with Block. The tips name their own levels.
    /// </summary>
    public enum ModalTipPriority
    {
    }
}
