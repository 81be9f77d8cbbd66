/*
 * Spawns a godhead for a motion. When one is already current, it calls CreateGodhead at once with
 * the given name, pose, scale and target. Otherwise it schedules destroying _curGodhead and then
 * creating a new one through HardCodeProcessor after a delay of 5.
 */
using UnityEngine;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Attribute
{
    public partial class GodHeadParent : MonoBehaviour {
        GameObject _curGodhead;
        public void CreateGodheadByMotion(string aname, Vector3 position, Quaternion rotation, double scale, int moveTo)
        {
            if (_curGodhead != null)
                CreateGodhead(aname, position, rotation, scale, moveTo);
            else
               HardCodeProcessor.Instance.DelayExecute(5, () => {

                    Destroy(_curGodhead);
                    CreateGodhead(aname, position, rotation, scale, moveTo);
                    
               });
        }
    }
}
