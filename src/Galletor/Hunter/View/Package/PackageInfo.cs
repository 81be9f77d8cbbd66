/*
 * Plain data for one bag entry: the owned instance id, the item id, a level held as text, and a
 * count.
 */
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Package
{
  public class PackageInfo
  {
    public int userItemId;
    public int itemId;
    public string level;

    /// <summary> 数量. </summary>
    public int num;
  }
}
