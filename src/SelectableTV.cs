using UnityEngine.UI;

/// <summary>
/// Marks a list (a ScrollRect) as one focus target of the TV remote: the arrows reach the list as
/// a whole, and the list's own items only once the focus has entered it.
/// </summary>
public class SelectableTV : Selectable
{
}
