using UnityEngine;

namespace Galletor.Hunter.View.Attribute
{
    public partial class GodHeadParent
    {
        private const string GODHEAD_PATH = "Models/Units/godhead/";

        /// <summary>
        /// Puts the god head model aname here in place of the one shown, sliding in from the side
        /// moveTo names (1 left, 2 right).
        /// </summary>
        public void CreateGodhead(string aname, Vector3 position, Quaternion rotation, double scale, int moveTo)
        {
            DestroyGodhead();
            _curGodhead = UI3DCamera.CreateModel(GODHEAD_PATH + aname, transform, position, rotation, scale, moveTo);
        }

        public void DestroyGodhead()
        {
            if (_curGodhead != null)
                Destroy(_curGodhead);
            _curGodhead = null;
        }
    }
}
