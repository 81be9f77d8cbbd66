/*
 * Builds 3D character previews as children of this object's transform: a regular role for sex
 * values 1–3, and a half-transparent "gold" role for sex 1 or 2. Each created unit is cached in
 * its own field, and the show and hide methods switch it on or off instead of destroying it. Every
 * created unit gets a capsule collider and a RoleRotate, so a mouse drag spins it and a quick
 * click reaches InvokeCallback. That method runs the handler registered through SetUserClick only
 * while a regular role is active. While _cuerRole is set, FixedUpdate replays an attack animation
 * and weapon effect every 5 seconds.
 */
using UnityEngine;
using System;
using Galletor.Hunter.Util;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.ActionPlayers;
using Galletor.Hunter.Combat.Effects;

namespace Galletor.Hunter.View.Attribute
{
    public class RoleParent : MonoBehaviour
    {
        private GameObject _man;
        private GameObject _woman;
        private GameObject _barbarian;
        private GameObject _godheadman;
        private GameObject _godheadwoman;
        private Transform _roleParentTf;
        /// <summary>
        /// Click handler set by SetUserClick and cleared by DestoryCallback; InvokeCallback checks
        /// it for null before calling it.
        /// </summary>
        Action callback;
        /// <summary>
        /// Role that FixedUpdate animates; while it is null the attack loop does nothing, and
        /// HideRole clears it.
        /// </summary>
        private GameObject _cuerRole;
        /// <summary>
        /// Effect played with each attack; every role creation overwrites it with the newest unit's
        /// weapon effect.
        /// </summary>
        private string _curEffectId;
        /// <summary>
        /// Unscaled-time threshold for the next attack, advanced by 5 seconds after each attack.
        /// </summary>
        private float _nextShowTime;

        /// <summary>
        /// Deactivates the regular roles but keeps them cached for reuse, and stops the attack
        /// loop; the gold roles are left as they are.
        /// </summary>
        public void HideRole()
        {
            if (_man != null)
            {
                _man.SetActive(false);
            }
            if (_woman != null)
            {
                _woman.SetActive(false);
            }
            if (_barbarian != null)
            {
                _barbarian.SetActive(false);
            }
            _cuerRole = null;
        }

        public void SetUserClick(Action showUserInfo)
        {
            callback = showUserInfo;
        }

        public void DestoryCallback()
        {
            callback = null;
        }

        /// <summary>
        /// Runs the handler only while at least one regular role is active, so a click while
        /// ShowGodHead has hidden them all does nothing.
        /// </summary>
        public void InvokeCallback()
        {
            if (callback != null)
            {
                if ((_man != null && _man.activeInHierarchy) || (_woman != null && _woman.activeInHierarchy) || (_barbarian != null && _barbarian.activeInHierarchy))
                {
                    callback();
                }
            }
        }


        /// <summary>
        /// Tries the warrior mesh and then the woman mesh under the current role, and returns
        /// without change when neither exists; _cuerRole must be non-null here.
        /// </summary>
        public void ChangeLightColor(Color color)
        {
            string path = string.Empty;
            if (_cuerRole.transform.Find("Model/warrior") != null)
            {
                path = "Model/warrior";
            }
            else if (_cuerRole.transform.Find("Model/woman") != null)
            {
                path = "Model/woman";
            }
            else
            {
                return;
            }
            // Renderer.materials gives this renderer its own material instances, so the tint does
            // not spread to other objects that share the asset.
            Material[] mats = _cuerRole.transform.Find(path).GetComponent<SkinnedMeshRenderer>().materials;
            foreach (var mat in mats)
            {
                mat.SetColor("_FluidColor", color);
            }
        }

        private void FixedUpdate()
        {
            if (_cuerRole == null) return;

            if (Time.unscaledTime > _nextShowTime)
                PlayAttack();
        }

        /// <summary>
        /// The Unity bool check also treats a destroyed role as absent.
        /// </summary>
        private void PlayAttack()
        {
            if (!_cuerRole)
                return;
            var unitAni = _cuerRole.GetComponent<UnitAnimation>();
            unitAni.PlayAttack();
            var unit = _cuerRole.GetComponent<Unit>();
            unit.Effect.Play(_curEffectId);

            // Adding to the old threshold instead of the current time means a late start fires on
            // consecutive fixed steps: with the threshold at 0 and time at 12, calls happen at
            // thresholds 0, 5 and 10 until it reaches 15.
            _nextShowTime += 5f;
        }

        /// <summary>
        /// If eternal is -1, both wing and weapon use a default level-10 artifact; otherwise the
        /// wing comes from eternal and the weapon artifact from likewise. A weaponId of 0 gives
        /// quality 0 without an item lookup.
        /// </summary>
        private void InitWingAndWeapon(GameObject role, int sex, int eternal, int likewise, int weaponId)
        {
            var unit = role.GetComponent<Unit>();
            var wing = eternal == -1 ? new Model.VO.Common.ArtifactVO { level = 10 } : StaticHttpData.Instance.GetArtifact(eternal);
            unit.Equipments.InitializeWing(wing, unit);

            var weaponArti = eternal == -1 ? new Model.VO.Common.ArtifactVO { level = 10 } : StaticHttpData.Instance.GetArtifact(likewise);
            int quality = weaponId == 0 ? 0 : StaticHttpData.Instance.GetItem(weaponId).quality;
            unit.Equipments.InitializeWeapon(new EquipmentInfo(weaponArti, quality), unit);

            _curEffectId = SpellDefault.GetWeaponEffect(sex, quality);
        }
        /// <summary>
        /// 创建一个3D角色
        /// </summary>
        private GameObject CreateRole(int sex, int eternal, int likewise, int weaponId)
        {
            // Sex values outside 1–3 leave the name empty, and the unit is then stored in none of
            // the role fields.
            string type = string.Empty;
            if (sex == 1)
            {
                type = "man";
            }
            else if (sex == 2)
            {
                type = "woman";
            }
            else if (sex == 3)
            {
                type = "barbarian";
            }

            GameObject unit = new GameObject(type);
            Unit u = unit.AddComponent<Unit>();
            u.Transform.SetParent(_roleParentTf, true);
            UnitInfo uinfo = new UnitInfo();
            uinfo.sex = sex;
            uinfo.camp = 1;
            uinfo.lv = 10;
            uinfo.type = type;
            uinfo.hp = 100;
            uinfo.eternal = eternal;
            uinfo.weaponId = weaponId;
            uinfo.likewise = likewise;
            // The unit must be initialized before its Equipments can take the wing and weapon
            // below.
            u.Initialize(uinfo, true);
            var wing = uinfo.eternal == -1 ? new Model.VO.Common.ArtifactVO { level = 10 } : StaticHttpData.Instance.GetArtifact(uinfo.eternal);
            u.Equipments.InitializeWing(wing, u);

            var weaponArti = uinfo.eternal == -1 ? new Model.VO.Common.ArtifactVO { level = 10 } : StaticHttpData.Instance.GetArtifact(uinfo.likewise);
            int quality = uinfo.weaponId == 0 ? 0 : StaticHttpData.Instance.GetItem(uinfo.weaponId).quality;
            u.Equipments.InitializeWeapon(new EquipmentInfo(weaponArti, quality), u);

            u.GetComponent<UnitAnimation>().PlayStand();

            // The world-stays parenting above is overridden here, because position and rotation
            // are set in the parent's local space.
            unit.transform.localPosition = new Vector3(0, -1.67f, 12.31f);
            unit.transform.localRotation = Quaternion.Euler(0, 160, 0);
            // The collider is what lets RoleRotate get OnMouseDown and OnMouseUp for this unit.
            CapsuleCollider ui3DCollider = unit.AddComponent<CapsuleCollider>();
            ui3DCollider.center = new Vector3(0, 1.9f, 0);
            ui3DCollider.radius = 1.38f;
            ui3DCollider.height = 4.44f;
            unit.AddComponent<RoleRotate>();
            DisplayUtils.SetGameObjectLayer(unit, 9);
            _curEffectId = SpellDefault.GetWeaponEffect(sex, quality);
            if (sex == 1)
            {
                _man = unit;
            }
            else if (sex == 2)
            {
                _woman = unit;
            }
            else if (sex == 3)
            {
                _barbarian = unit;
            }

            return unit;
        }

        private GameObject createEffect(GameObject parent, int sex)
        {
            // The child is named u_rf so that ShowGodHead can find it by that name and hide it.
            GameObject effect = DisplayUtils.CreateUiToParent("VFX/u_rf", parent.transform);
            effect.name = "u_rf";
            effect.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            effect.transform.localRotation = Quaternion.Euler(0, 180, 0);
            return effect;
        }

        private void Awake()
        {
            // The transform is cached before any role is created, because every creation method
            // parents to it.
            _roleParentTf = transform;
        }

        public void ShowGodHead(int sex, Vector3 pos)
        {
            // Any sex other than 2 is treated as 1 here.
            if (sex != 1 && sex != 2)
                sex = 1;

            GameObject role = null; 
            GameObject other = null;
            if (sex == 1)
            {
                role = _godheadman;
                other = _godheadwoman;
            }
            else
            {
                role = _godheadwoman;
                other = _godheadman;
            }
            if (role == null)
            {
                role = CreateGodGead(sex, pos);
            }
            else
            {
                role.gameObject.SetActive(true);
            }
            if (other != null)
            {
                other.gameObject.SetActive(false);
            }
            if (_man != null)
            {
                _man.gameObject.SetActive(false);
            }
            if (_woman != null)
            {
                _woman.gameObject.SetActive(false);
            }
            if (_barbarian != null)
            {
                _barbarian.gameObject.SetActive(false);
            }
            // Only the chosen role is turned to yaw 160 and placed; this object itself is moved
            // back to its parent's origin.
            role.transform.rotation = Quaternion.Euler(0, 160, 0);
            role.transform.localPosition = pos;
            transform.localPosition = Vector3.zero;

            if (_roleParentTf.transform.Find("u_rf") != null)
            {
                _roleParentTf.transform.Find("u_rf").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Gold roles use ids 0 for wing, weapon artifact and item, so the weapon quality is 0 and
        /// the artifacts come from static data id 0.
        /// </summary>
        private GameObject CreateGodGead(int sex, Vector3 pos)
        {
            string type = sex == 1 ? "man_gold" : "woman_gold";
            GameObject unit = new GameObject(type);
            Unit u = unit.AddComponent<Unit>();
            u.Transform.SetParent(_roleParentTf, true);
            UnitInfo uinfo = new UnitInfo();
            uinfo.sex = sex;
            uinfo.camp = 1;
            uinfo.lv = 10;
            uinfo.type = type;
            uinfo.hp = 100;
            uinfo.eternal = 0;
            uinfo.weaponId = 0;
            uinfo.likewise = 0;
            u.Initialize(uinfo, true,true);

            var wing = uinfo.eternal == -1 ? new Model.VO.Common.ArtifactVO { level = 10 } : StaticHttpData.Instance.GetArtifact(uinfo.eternal);
            u.Equipments.InitializeWing(wing, u);

            var weaponArti = uinfo.eternal == -1 ? new Model.VO.Common.ArtifactVO { level = 10 } : StaticHttpData.Instance.GetArtifact(uinfo.likewise);
            int quality = uinfo.weaponId == 0 ? 0 : StaticHttpData.Instance.GetItem(uinfo.weaponId).quality;
            u.Equipments.InitializeWeapon(new EquipmentInfo(weaponArti, quality), u);

            u.GetComponent<UnitAnimation>().PlayStand();

            unit.transform.localPosition = pos;
            CapsuleCollider ui3DCollider = unit.AddComponent<CapsuleCollider>();
            ui3DCollider.center = new Vector3(0, 1.9f, 0);
            ui3DCollider.radius = 1.38f;
            ui3DCollider.height = 4.44f;

            Material[] mats;

            if (sex == 1)
            {
                mats = unit.transform.Find("Model/warrior").GetComponent<SkinnedMeshRenderer>().materials;
            }
            else
            {
                mats = unit.transform.Find("Model/woman").GetComponent<SkinnedMeshRenderer>().materials;
            }

            foreach (var mat in mats)
            {
                // Alpha 0.5 on every mesh material renders the gold role half-transparent.
                mat.SetFloat("_Alpha", 0.5f);
            }

            unit.AddComponent<RoleRotate>();
            DisplayUtils.SetGameObjectLayer(unit, 9);
            // The effect id is looked up with sex fixed at 1, whichever gold role is created.
            _curEffectId = SpellDefault.GetWeaponEffect(1, quality);
            if (sex == 1)
            {
                _godheadman = unit;
            }
            else
            {
                _godheadwoman = unit;
            }
            return unit;
        }

        /// <summary>
        /// Only deactivates the gold roles; they stay cached for the next ShowGodHead call.
        /// </summary>
        public void HideGodHead()
        {
            if (_godheadman != null)
            {
                _godheadman.SetActive(false);
            }
            if (_godheadwoman != null)
            {
                _godheadwoman.SetActive(false);
            }
        }
    }
}
