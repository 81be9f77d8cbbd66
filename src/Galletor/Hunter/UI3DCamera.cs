using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter
{
    /// <summary>
    /// The camera that draws 3D models over the UI: the player's role, an artifact, a god head
    /// or a boss, each under its own child of this object (RoleParent, ArtifactParent,
    /// GodHeadParent, BossParent). A model is shown for a view, its owner, and only that view
    /// takes it away again.
    /// </summary>
    public class UI3DCamera : MonoBehaviour
    {
        private const string ROLE_PATH = "Models/Units/man/";
        private const string ARTIFACT_PATH = "Models/Artifacts/";
        private const string BOSS_PATH = "Models/Units/monster/";
        /// <summary>
        /// A model that comes in (moveTo 1 from the left, 2 from the right) starts this far to the
        /// side and slides to its place in MOVE_TIME.
        /// </summary>
        private const float MOVE_OFFSET = 3f;
        private const float MOVE_TIME = 0.3f;

        private Transform mRoleParent;
        private Transform mArtifactParent;
        private GodHeadParent mGodHeadParent;
        private Transform mBossParent;

        private readonly Dictionary<int, GameObject> mRoles = new Dictionary<int, GameObject>();
        private GameObject mRole;
        private GameObject mArtifact;
        private GameObject mBoss;

        private MonoBehaviour mRoleOwner;
        private MonoBehaviour mArtifactOwner;
        private MonoBehaviour mGodHeadOwner;
        private MonoBehaviour mBossOwner;

        private void Awake()
        {
            mRoleParent = transform.Find("RoleParent");
            mArtifactParent = transform.Find("ArtifactParent");
            mGodHeadParent = transform.Find("GodHeadParent").GetComponent<GodHeadParent>();
            mBossParent = transform.Find("BossParent");
        }

        #region 角色

        /// <summary>
        /// Shows the role of sex (1 man, 2 woman, 3 barbarian), one model kept for each. rotate
        /// lets the player turn it; godHead shows the god head beside it; goldLight lights it
        /// gold. eternal, likewise and weaponId are what it wears (-1 or 0 for nothing).
        /// </summary>
        public void ShowRole(int sex, MonoBehaviour owner, int eternal, int likewise, int weaponId, bool rotate = false, bool godHead = false, bool goldLight = false)
        {
            foreach (GameObject role in mRoles.Values)
            {
                role.SetActive(false);
            }

            GameObject model;
            if (!mRoles.TryGetValue(sex, out model) || model == null)
            {
                string type = sex == 2 ? "woman" : sex == 3 ? "barbarian" : "man";
                model = DisplayUtils.CreateUiToParent(ROLE_PATH + type, mRoleParent);
                model.transform.localPosition = new Vector3(0, -1.67f, 12.31f);
                model.transform.localRotation = Quaternion.Euler(0, 160, 0);
                CapsuleCollider collider = model.AddComponent<CapsuleCollider>();
                collider.center = new Vector3(0, 1.9f, 0);
                collider.radius = 1.38f;
                collider.height = 4.44f;
                DisplayUtils.SetGameObjectLayer(model, 9);
                mRoles[sex] = model;
            }
            model.SetActive(true);
            if (rotate && model.GetComponent<RoleRotate>() == null)
            {
                model.AddComponent<RoleRotate>();
            }

            mRole = model;
            mRoleOwner = owner;
            SetLightColor(goldLight ? new Color(1f, 0.84f, 0f) : Color.black);
            if (godHead)
            {
                mRoleParent.GetComponent<RoleParent>().ShowGodHead(sex, new Vector3(2.5f, -1.67f, 12.31f));
            }
        }

        public void HideRole(MonoBehaviour owner)
        {
            if (owner != mRoleOwner)
                return;
            foreach (GameObject role in mRoles.Values)
            {
                if (role != null)
                    role.SetActive(false);
            }
            mRoleParent.GetComponent<RoleParent>().HideGodHead();
            mRole = null;
            mRoleOwner = null;
        }

        /// <summary>
        /// Tints the role shown (black for no tint).
        /// </summary>
        public void SetLightColor(Color color)
        {
            if (mRole == null)
                return;
            Transform mesh = mRole.transform.Find("Model/warrior") ?? mRole.transform.Find("Model/woman");
            if (mesh == null)
                return;
            foreach (Material mat in mesh.GetComponent<SkinnedMeshRenderer>().materials)
            {
                mat.SetColor("_FluidColor", color);
            }
        }

        #endregion

        #region 神器

        /// <summary>
        /// Shows the artifact model name at point, turned by rotate, in place of the one shown.
        /// </summary>
        public void ShowArtifact(string name, Vector3 point, Quaternion rotate, MonoBehaviour owner, int moveTo)
        {
            if (mArtifact != null)
                Destroy(mArtifact);
            mArtifact = CreateModel(ARTIFACT_PATH + name, mArtifactParent, point, rotate, 1f, moveTo);
            mArtifactOwner = owner;
        }

        public void DestoryArtifact(MonoBehaviour owner)
        {
            if (owner != mArtifactOwner)
                return;
            if (mArtifact != null)
                Destroy(mArtifact);
            mArtifact = null;
            mArtifactOwner = null;
        }

        #endregion

        #region 神格

        public void ShowGodhead(string model, Vector3 point, Quaternion rotate, double scale, MonoBehaviour owner, int moveTo)
        {
            mGodHeadParent.CreateGodhead(model, point, rotate, scale, moveTo);
            mGodHeadOwner = owner;
        }

        public void HideGodHead(MonoBehaviour owner)
        {
            if (owner != mGodHeadOwner)
                return;
            mGodHeadParent.DestroyGodhead();
            mGodHeadOwner = null;
        }

        #endregion

        #region 单人BOSS

        public void ShowSingleBoss(string model, Vector3 point, Quaternion rotate, float scale, MonoBehaviour owner, int moveTo)
        {
            if (mBoss != null)
                Destroy(mBoss);
            mBoss = CreateModel(BOSS_PATH + model, mBossParent, point, rotate, scale, moveTo);
            mBossOwner = owner;
        }

        public void HideSingleBoss(MonoBehaviour owner)
        {
            if (owner != mBossOwner)
                return;
            if (mBoss != null)
                Destroy(mBoss);
            mBoss = null;
            mBossOwner = null;
        }

        #endregion

        /// <summary>
        /// The model at path under parent, on the 3D UI layer, sliding in to point from the side
        /// moveTo names.
        /// </summary>
        public static GameObject CreateModel(string path, Transform parent, Vector3 point, Quaternion rotate, double scale, int moveTo)
        {
            GameObject go = DisplayUtils.CreateUiToParent(path, parent);
            go.transform.localRotation = rotate;
            go.transform.localScale = Vector3.one * (float)scale;
            DisplayUtils.SetGameObjectLayer(go, 9);
            float offset = moveTo == 1 ? -MOVE_OFFSET : moveTo == 2 ? MOVE_OFFSET : 0f;
            go.transform.localPosition = point + new Vector3(offset, 0, 0);
            if (offset != 0f)
                go.transform.DOLocalMove(point, MOVE_TIME);
            return go;
        }
    }
}
