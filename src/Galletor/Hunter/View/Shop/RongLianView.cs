/*
 * Lists smelt-shop entries for one of five quality tabs or a material tab, filtered by the
 * player's reincarnation count. ShowFirstPage binds the six tab buttons and selects the requested
 * tab. SetButton moves the Select highlight and calls Init, which loads currentList from
 * StaticHttpData; SetRankGrid then rebuilds the EquipList grid from it. currentType is kept so
 * each created ShopItemDetail receives the active tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Shop;

namespace Galletor.Hunter.View.Shop
{
    public class RongLianView : MonoView
    {
        public UnityEngine.UI.Button Quality1Btn;
        public UnityEngine.UI.Button Quality2Btn;
        public UnityEngine.UI.Button Quality3Btn;
        public UnityEngine.UI.Button Quality4Btn;
        public UnityEngine.UI.Button Quality5Btn;

        public UnityEngine.UI.Button MaterialBtn;

        public GameObject EquipList;

        private List<long> WorshipList;
        private int myRank = 0;

        private QualityType currentType;
        private int currentPage = 0;
        List<ExcShopVO> currentList = new List<ExcShopVO>();//当前装备熔炼数组
        GameObject chooseBtn;
        public void Awake()
        {
            // Tab labels are localized once in Awake; each label sits on the button's Image child.
            CachedTransform.Find("BtnGrid/Quality1Btn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_jinzhi");
            CachedTransform.Find("BtnGrid/Quality2Btn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_xiyou");
            CachedTransform.Find("BtnGrid/Quality3Btn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_wanmei");
            CachedTransform.Find("BtnGrid/Quality4Btn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_shishi");
            CachedTransform.Find("BtnGrid/Quality5Btn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_zhizun");
            CachedTransform.Find("BtnGrid/MaterialBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_cailiao");
        }

        public void ShowFirstPage(QualityType type = QualityType.Quality1)
        {
            UnityEngine.Debug.Log("到了数据加载吗");
            OnBind();
            // A type outside the six listed cases leaves no tab selected and loads nothing.
            switch (type)
            {
                case QualityType.Quality1:
                    SetButton(Quality1Btn.gameObject, QualityType.Quality1);
                    break;
                case QualityType.Quality2:
                    SetButton(Quality2Btn.gameObject, QualityType.Quality2);
                    break;
                case QualityType.Quality3:
                    SetButton(Quality3Btn.gameObject, QualityType.Quality3);
                    break;
                case QualityType.Quality4:
                    SetButton(Quality4Btn.gameObject, QualityType.Quality4);
                    break;
                case QualityType.Quality5:
                    SetButton(Quality5Btn.gameObject, QualityType.Quality5);
                    break;
                case QualityType.Material:
                    SetButton(MaterialBtn.gameObject, QualityType.Material);
                    break;
                default:
                    break;
            }
        }

        //添加装备
        private void Init(QualityType type)
        {
            currentType = type;
            int reincarnationNum = 0;
            // The reincarnation text is read as the integer before its first '_', so "3_2" gives
            // 3; int.Parse throws if that part is not a number. A null or empty value keeps 0.
            if (UserModel.Instance.Reincarnation != null && UserModel.Instance.Reincarnation != "")
            {
                //得到当前的转生次数，进行转生次数匹配
                reincarnationNum = int.Parse(UserModel.Instance.Reincarnation.Split('_')[0]);
            }

            // Quality tabs 1–5 pass their own number as the last argument, along with 2 and the
            // reincarnation count. The material tab queries with 2 only. Any other type keeps the
            // previous currentList.
            switch (type)
            {
                case QualityType.Quality1:
                    currentList = StaticHttpData.GetInstance().GetExcShopByTypeAndLv(2, reincarnationNum, 1);
                    break;
                case QualityType.Quality2:
                    currentList = StaticHttpData.GetInstance().GetExcShopByTypeAndLv(2, reincarnationNum, 2);
                    break;
                case QualityType.Quality3:
                    currentList = StaticHttpData.GetInstance().GetExcShopByTypeAndLv(2, reincarnationNum, 3);
                    break;
                case QualityType.Quality4:
                    currentList = StaticHttpData.GetInstance().GetExcShopByTypeAndLv(2, reincarnationNum, 4);
                    break;
                case QualityType.Quality5:
                    currentList = StaticHttpData.GetInstance().GetExcShopByTypeAndLv(2, reincarnationNum, 5);
                    break;
                case QualityType.Material:
                    currentList = StaticHttpData.GetInstance().GetExcShopByTypeAndMarterial(2);
                    break;
            }
            SetRankGrid();
        }

        private void SetRankGrid()
        {
            DisplayUtils.DestoryAllChildren(EquipList.transform);
            for (int i = 0; i < currentList.Count; i++)
            {
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Shop/SpecialItem", EquipList.transform);
                // A limit_num of -1 is passed on as 999 purchases; every other value passes
                // through unchanged.
                int num = currentList[i].limit_num == -1 ? 999 : currentList[i].limit_num;//可购买装备/材料的次数
                go.GetComponent<ShopItemDetail>().SetExcItemInfo(currentList[i], ShopController.ShopType.Smelt, num, currentType);
            }
        }

        public void SetButton(GameObject btn, QualityType type)
        {
            //两次点击判断
            if (chooseBtn == btn && isActiveAndEnabled) return;
            // The old tab's Select child is hidden before the new one is shown, so only one tab
            // stays highlighted.
            if (chooseBtn != null) chooseBtn.transform.Find("Select").gameObject.SetActive(false);
            chooseBtn = btn;
            chooseBtn.transform.Find("Select").gameObject.SetActive(true);
            Init(type);
        }

        protected void OnBind()
        {
            // Listeners are removed before adding, so repeated ShowFirstPage calls leave one
            // handler per button from this method.
            Quality1Btn.onClick.RemoveAllListeners();
            Quality1Btn.onClick.AddListener(() =>
            {
                SetButton(Quality1Btn.gameObject, QualityType.Quality1);
            });

            Quality2Btn.onClick.RemoveAllListeners();
            Quality2Btn.onClick.AddListener(() =>
            {
                SetButton(Quality2Btn.gameObject, QualityType.Quality2);
            });

            Quality3Btn.onClick.RemoveAllListeners();
            Quality3Btn.onClick.AddListener(() =>
            {
                SetButton(Quality3Btn.gameObject, QualityType.Quality3);
            });

            Quality4Btn.onClick.RemoveAllListeners();
            Quality4Btn.onClick.AddListener(() =>
            {
                SetButton(Quality4Btn.gameObject, QualityType.Quality4);
            });

            Quality5Btn.onClick.RemoveAllListeners();
            Quality5Btn.onClick.AddListener(() =>
            {
                SetButton(Quality5Btn.gameObject, QualityType.Quality5);
            });

            MaterialBtn.onClick.RemoveAllListeners();
            MaterialBtn.onClick.AddListener(() =>
            {
                SetButton(MaterialBtn.gameObject, QualityType.Material);
            });
        }
    }
}
