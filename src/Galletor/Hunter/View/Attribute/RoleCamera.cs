/*
 * Displays a male or female role model in front of this camera and reports clicks on it. ShowMan
 * and ShowWoman hide the other model and create their own on first use under the RoleParent child
 * found in Awake. Update raycasts from this object's Camera on each left-button release and
 * invokes the callback set by SetUserClick when the hit object's name matches either created
 * model.
 */
using Galletor.Hunter.Util;
using System;
using UnityEngine;

namespace Galletor.Hunter.View.Attribute
{
    public class RoleCamera : MonoBehaviour
    {
        private GameObject _man;
        private GameObject _woman;
        private Transform _roleParentTf;
        /// <summary>
        /// Single click handler; each SetUserClick call replaces it.
        /// </summary>
        private System.Action callback;

        private const string _manPath = "Models/Units/man/man";
        private string _womanPath = "Models/Units/man/woman";

        public void ShowMan()
        {
            if (_woman != null)
            {
                _woman.SetActive(false);
            }
            if (_man == null)
            {
                _man = InitRole(_manPath);
            }

            _man.SetActive(true);
        }

        public void ShowWoman()
        {
            if (_man != null)
            {
                _man.SetActive(false);
            }
            if (_woman == null)
            {
                _woman = InitRole(_womanPath);
            }
            _woman.SetActive(true);
        }

        public void SetUserClick(Action ShowUserInfo)
        {
            callback = ShowUserInfo;
        }

        void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
                Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    Debug.LogError("hit.transform.gameObject.name: " + hit.transform.gameObject.name);
                    if ((_man != null && hit.transform.gameObject.name == _man.name) || (_woman != null && hit.transform.gameObject.name == _woman.name))
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The capsule collider added here is what the click raycast hits, and this root object's
        /// name is what Update compares.
        /// </summary>
        private GameObject InitRole(string path)
        {
            GameObject go = DisplayUtils.CreateUiToParent(path, _roleParentTf);
            CapsuleCollider col = go.AddComponent<CapsuleCollider>();
            col.center = new Vector3(0, 1.9f, 0);
            col.radius = 1.38f;
            col.height = 4.44f;
            go.AddComponent<RoleRotate>();
            DisplayUtils.SetGameObjectLayer(go, 9);
            return go;
        }

        private void Awake()
        {
            _roleParentTf = transform.Find("RoleParent");
        }
    }
}
