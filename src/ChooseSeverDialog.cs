/*
 * Declares ChooseSeverDialog as a DialogBase subclass that adds no members of its own.
 */
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

public class ChooseSeverDialog : DialogBase
{
}
