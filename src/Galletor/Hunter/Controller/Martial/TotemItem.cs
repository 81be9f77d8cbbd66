/*
 * Draws one slot in a totem grid owned by a TotemDetail and forwards taps on it to that panel.
 * SetTotemItem completes the inner image's tweens, stores the state, Bring value and skill, then
 * draws the slot. Even the empty state (0) shows the skill's icon and level, so SkillInfo must be
 * non-null. CheckNewIcon runs after every setup and, through ShowNewIcon, drives the same
 * self-chaining badge fade loop as MartialItem. Taps in state 0 or 1 both call the parent's
 * CloseChoose before opening its state panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Martial;

namespace Galletor.Hunter.Controller.Martial
{
    public class TotemItem : MonoBehaviour
    {
        /// <summary>
        /// ShowSkill also greys the frame for state 3, but ClickSkill logs an error for any state
        /// other than 0 or 1.
        /// </summary>
        public int ItemState;   //0：空的  1：有的
        public int BringNum;
        /// <summary>
        /// Guards ShowNewIcon against a second fade loop, and tells the fade callbacks whether to
        /// keep chaining.
        /// </summary>
        public bool showIcon = false;

        public SkillVO SkillInfo;
        public TotemDetail ParentMartial;

        public Image _NewIcon;

        public void SetTotemItem(TotemDetail parent ,int Bring, int state, SkillVO Skill)
        {
            ///强制杀掉光效Tween
            Transform transImage = transform.Find("Image");

            Image imageImg = transImage.GetComponent<Image>();
            DOTween.Complete(imageImg);



            ItemState = state;
            if (Bring != 0)
            {   
                BringNum = Bring;
            }

            ParentMartial = parent;
            SkillInfo = Skill;

            if (ItemState == 0)   //空格
            {
                //将战斗状态图片显示关闭，防止部分空白格出现贴图异常
                transform.Find("Image").GetComponent<Image>().material = null;
                // The colour is reset to white because the locked branch below tints the image
                // grey, and a reused slot would otherwise keep that tint.
                transform.Find("Image").GetComponent<Image>().color = Color.white;
                Sprite SkillImg = ResourcesUtil.Load("icon/Skills/" + SkillInfo.GetIcon, typeof(Sprite)) as Sprite;
                transform.Find("Image").GetComponent<Image>().overrideSprite = SkillImg;
                transform.Find("Image").GetComponent<Image>().SetNativeSize();
                transform.Find("Level").gameObject.SetActive(true);

                transform.Find("Name").gameObject.SetActive(false);
                transform.Find("Level").GetComponent<Text>().text = string.Format("{0}级", SkillInfo.level);
                GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                // The empty-state greying uses the same comparison as ShowSkill: it greys when
                // the user level is below unlock.
                if (UserModel.Instance.Level < SkillInfo.unlock)
                {
                    Material GreyMaterial = Resources.Load<Material>("Materials/Grey Material");
                    transform.Find("Image").GetComponent<Image>().material = GreyMaterial;
                    // The lower unlock level greys both the material and the colour and hides the
                    // level text.
                    transform.Find("Image").GetComponent<Image>().color = Color.grey;
                    transform.Find("Level").gameObject.SetActive(false);

                    transform.Find("Image").GetComponent<Image>().SetNativeSize();

                    HideNewIcon();
                }

            }
            else
            {
                ShowSkill();
            }
            // Runs for every state, after any HideNewIcon above, so its result decides the badge.
            // When next_id is 0 it does nothing, and the badge keeps its earlier state.
            CheckNewIcon();

            AddClickEvent();
        }

        /// <summary>
        /// 设置显示是否有武学可以升级
        /// </summary>
        public void ShowNewIcon()
        {
            if (_NewIcon == null || showIcon == true)
            {
                return;
            }
            showIcon = true;
            _NewIcon.gameObject.SetActive(true);

            // HideIconFunc starts the fade loop; the loop stops once HideNewIcon sets showIcon to
            // false.
            HideIconFunc();
        }

        /// <summary>
        /// 关闭是否可升级的图标
        /// </summary>
        public void HideNewIcon()
        {
            showIcon = false;
            _NewIcon.gameObject.SetActive(false);
        }

        private void ShowIconFunc()
        {
            if (showIcon == true)
            {
                _NewIcon.DOFade(1f, 1f).OnComplete(HideIconFunc);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1f, 1f);
            }
            else
            {
                _NewIcon.DOFade(1f, 0f);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1f, 0f);
            }

        }

        private void HideIconFunc()
        {
            if (showIcon == true)
            {
                _NewIcon.DOFade(0f, 1f).OnComplete(ShowIconFunc);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0f, 1f);
            }
            else
            {
                _NewIcon.DOFade(1f, 0f);
                // The chain ends here: no OnComplete is attached, the image alpha goes to 1 and
                // the text alpha to 0.
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0f, 0f);
            }

        }

        /// <summary>
        /// 检测是否有可升级的凝神诀
        /// </summary>
        public void CheckNewIcon()
        {
            //有后续的一级
            if (SkillInfo.next_id != 0)
            {
                // The item cost is read from the static table entry for SkillInfo.id, not from
                // SkillInfo itself. The format is "id_count", as in "2001_3".
                string[] tempItemValues = StaticHttpData.Instance.GetSkill(SkillInfo.id).item_num.Split('_');

                // Unlike MartialItem there is no skill-point check, and the item must exist in the
                // package. For example, with "2001_3" and two of item 2001 held, the badge is
                // hidden.
                if (SkillInfo != null && SkillInfo.next_id != 0 && StaticHttpData.Instance.GetSkill(SkillInfo.next_id).unlock <= UserModel.Instance.Level && PackageModel.Instance.GetItemByItemId(int.Parse(tempItemValues[0])) != null && int.Parse(tempItemValues[1]) <= PackageModel.Instance.GetItemNumById(int.Parse(tempItemValues[0])))
                {
                    ShowNewIcon();
                }
                else
                {
                    HideNewIcon();
                }
            }

        }

        //显示武功
        private void ShowSkill()
        {
            //将战斗状态图片显示关闭，防止部分空白格出现贴图异常
            transform.Find("Image").GetComponent<Image>().material = null;
            // Material and colour are reset first so a reused slot doesn't keep the grey look from
            // a locked skill.
            transform.Find("Image").GetComponent<Image>().color = Color.white;
            Sprite SkillImg = ResourcesUtil.Load("icon/Skills/" + SkillInfo.GetIcon, typeof(Sprite)) as Sprite;
            transform.Find("Image").GetComponent<Image>().overrideSprite = SkillImg;
            transform.Find("Image").GetComponent<Image>().SetNativeSize();
            transform.Find("Level").gameObject.SetActive(true);

            if (ItemState == 1)   //已经激活的
            {
                transform.Find("Name").gameObject.SetActive(false);
                transform.Find("Level").GetComponent<Text>().text = string.Format("{0}级", SkillInfo.level);
                // A locked active skill is greyed and its level hidden; an unlocked one runs the
                // badge check, which SetTotemItem repeats afterwards.
                if (UserModel.Instance.Level < SkillInfo.unlock)
                {
                    Material GreyMaterial = Resources.Load<Material>("Materials/Grey Material");
                    transform.Find("Image").GetComponent<Image>().material = GreyMaterial;
                    transform.Find("Image").GetComponent<Image>().color = Color.grey;
                    transform.Find("Level").gameObject.SetActive(false);
                }
                else
                {
                    CheckNewIcon();
                }
            }

            //未解锁凝神诀设置为黑白，自己本身界面有战斗状态
            

            if (SkillInfo.unlock > UserModel.Instance.Level || ItemState == 3)
            {
                Material GreyMaterial = Resources.Load<Material>("Materials/Grey Material");
                GetComponent<Image>().material = GreyMaterial;
            }
            


        }

        //点击武学的处理方法
        public void ClickSkill(int isPadded = 0)
        {
            if (MartialController.Instance.isShowEffect)
            {
                MartialController.Instance.DestoryEffect();
            }

            switch (ItemState)
            {
                case 0:
                    // The parent's CloseChoose runs before this slot's choose marker is turned on.
                    // States 0 and 1 take the same path.
                    ParentMartial.CloseChoose();
                    transform.Find("choose").gameObject.SetActive(true);
                    ParentMartial.MartialStatePanel(SkillInfo, BringNum, isPadded);
                    break;
                case 1:
                    ParentMartial.CloseChoose();
                    transform.Find("choose").gameObject.SetActive(true);
                    ParentMartial.MartialStatePanel(SkillInfo, BringNum, isPadded);
                    break;
                default:
                    Debug.LogError("skill State Error:" + ItemState);
                    break;
            }

        }

        public void AddClickEvent()
        {
            // Listeners are cleared first so repeated SetTotemItem calls leave exactly one runtime
            // click handler.
            transform.GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ClickSkill();
            });
        }

        
    }
}
