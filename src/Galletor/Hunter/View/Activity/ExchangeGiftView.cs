/*
 * Handles redeeming a gift code. Init wires the input field and the claim button, ValueChange
 * inserts or strips dashes so the code reads in groups of four, and GetGift posts the code and
 * adds the returned items to the bag.
 */
using Galletor.Hunter.Controller.Bazaar;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using System.Linq;
using Galletor.Hunter.Framework.Language;
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Activity
{
    public class ExchangeGiftView : MonoBehaviour
    {
        public InputField _Input;

        public Button getGiftBtn;
        /// <summary>
        /// Holds the text length from the previous change; comparing against it tells typing apart
        /// from deleting.
        /// </summary>
        int Length;


        public void Init()
        {
            _Input.onValueChange.RemoveAllListeners();
            _Input.onValueChange.AddListener(ValueChange);
            getGiftBtn.onClick.RemoveAllListeners();
            getGiftBtn.onClick.AddListener(GetGift);
            BazaarViewController.Instance.View.OnRefreshOfSeverData();
        }

        public void ValueChange(string value)
        {
            // Drops a dash typed where a group should start, for example '-' as the first
            // character or a dash in the sixth position.
            if((value.Length - 1) % 5 == 0 && value[value.Length - 1] == '-')
            {
                string str = value.Substring(0, value.Length - 1);
                _Input.text = str;
                return;
            }
            //删除的时候不进入
            if(value.Length % 4 == (value.Length / 4 - 1) && Length<value.Length && value.Length<_Input.characterLimit)
            {
                // Fires at lengths 4, 9, 14 and 19, and only while the text is growing. Typing the
                // fourth character turns 'ABCD' into 'ABCD-', but deleting back from 'ABCD-' to
                // 'ABCD' leaves it alone because Length is 5.
                _Input.text = value + "-";

                _Input.MoveTextEnd(false);
            }

            //输入的时候执行
            if(value.Length % 5 == 0 && value.Length > 4 && value[value.Length - 1] != '-')
            {
                // Catches a fifth character with no dash before it, such as 'ABCDE', and rewrites
                // it as 'ABCD-E'.
                _Input.text = value.Insert(value.Length - 1, "-");

                _Input.MoveTextEnd(false);
            }

            Length = value.Length;
        }

        void GetGift()
        {
            // The analytics event is sent before the bag check, so it records every tap.
            AnalySDKManager.TrackEvent(AnalySdkKey.ActivityView, AnalySdkValue.ActivityView_CDKeyGetGift);

            if (PackageModel.Instance.IsFull)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("common", "bag full"));
                return;
            }
            var str = _Input.text;

            var www = new WWWForm();
            www.AddField("cdkey", str);
            Framework.Net.HTTP.JsonAct("?act=User.cdkey", www, (ret) =>
            {
                // Items are added to the bag only after the server confirms the code.
                var items = ret.data["items"].GetType<PackageInfoVO[]>().ToList();

                DialogSystem.Instance.ShowGetItemDialog(ret.data, LanguageSystem.Instance.getText("ExchangeGiftView","lqcg"), LanguageSystem.Instance.getText("ExchangeGiftView","gxnhdl"));
                PackageModel.Instance.AddPackageItems(items.ToArray());

                BazaarViewController.Instance.View.OnRefreshOfSeverData();
            }, canEmpty: false);
        }

        void Awake()
        {
            _Input.transform.Find("Placeholder").GetComponent<Text>().text =LanguageSystem.Instance.getText("activity","getChangeText");
            transform.Find("GetGiftBtn/Image").GetComponent<MyText>().text =LanguageSystem.Instance.getText("button","zi-lingqu");
        }
    }
}
