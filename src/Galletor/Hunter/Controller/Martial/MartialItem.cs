/*
 * Draws one skill slot in a martial skill grid and forwards taps on it to the panel that owns the
 * grid. SetMartialItem (own view, MartialDetail) and SetOtherMartialItem (another player's view,
 * OtherMartialPanel) both complete running tweens on the inner image and store the state, Bring
 * value and skill. They then draw either the empty look or the skill through ShowSkill, and rebind
 * the button to ClickSkill, which routes by ItemState to whichever parent field is set. In the own
 * view, CheckNewIcon decides whether the upgrade badge shows; ShowNewIcon then starts a fade loop
 * in which HideIconFunc and ShowIconFunc schedule each other while showIcon stays true.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;


namespace Galletor.Hunter.Controller.Martial
{
    public class MartialItem : MonoBehaviour
    {
        /// <summary>
        /// The code also handles a value of 3: ShowSkill greys the frame for it and ClickSkill
        /// ignores it. Any value outside 0 to 3 logs an error when clicked.
        /// </summary>
        public int ItemState;   //0：空的  1：有的 2：己装备
        /// <summary>
        /// Overwritten only when a nonzero Bring is passed, so a setup call with 0 keeps the value
        /// from the previous call. It is handed back to the parent panel on click.
        /// </summary>
        public int BringNum;
        /// <summary>
        /// Guards ShowNewIcon against starting a second fade loop, and tells the fade callbacks
        /// whether to keep chaining.
        /// </summary>
        bool showIcon = false;

        public SkillVO SkillInfo;
        public MartialDetail ParentMartial;
        /// <summary>
        /// Set only by SetOtherMartialItem. Neither setup method clears the other parent field, and
        /// ClickSkill checks ParentMartial first when both are set.
        /// </summary>
        OtherMartialPanel OtherParentMartial;

        /// <summary>
        /// Needs a Text on its first child, because the fade functions fade that Text together with
        /// the image. ShowNewIcon returns early when this is null.
        /// </summary>
        public Image _NewIcon;

        public void SetMartialItem(MartialDetail parent, int Bring, int state, SkillVO Skill)
        {
            ///强制杀掉光效Tween
            Transform transImage = transform.Find("Image");

            Image imageImg = transImage.GetComponent<Image>();
            // Completing the tweens that target the inner image jumps any running glow tween to
            // its end before the slot is reused. Clearing both materials stops a grey material
            // from a previous skill from carrying over.
            DOTween.Complete(imageImg);
            imageImg.material = null;
            GetComponent<Image>().material = null;

            ItemState = state;
            if (Bring != 0)
            {
                BringNum = Bring;
            }

            ParentMartial = parent;
            SkillInfo = Skill;

            if (ItemState == 0)   //空格
            {
                //名字和等级设置不可见
                transform.Find("Name").gameObject.SetActive(false);
                transform.Find("Level").gameObject.SetActive(false);
                // The empty slot keeps only the base frame and a plus icon. The effect component
                // from an earlier skill is not reset here.
                GetComponent<Image>().overrideSprite = ResourcesUtil.Load( "icon/0", typeof(Sprite) ) as Sprite;
                transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/plus");
                transform.Find("Image").GetComponent<Image>().SetNativeSize();
                HideNewIcon();
            }
            else
            {
                // Passing false selects own-view rules: the level-based greying, the red unlock
                // level, and the CheckNewIcon call for unlocked active skills.
                ShowSkill(false);
            }

            AddClickEvent();
        }

        /**
         * 显示查看他人的武学
         * */
        public void SetOtherMartialItem(OtherMartialPanel parent, int Bring, int state, SkillVO Skill)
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

            OtherParentMartial = parent;
            SkillInfo = Skill;

            if (ItemState == 0)   //空格
            {
                //名字和等级设置不可见
                transform.Find("Name").gameObject.SetActive(false);
                transform.Find("Level").gameObject.SetActive(false);
                GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/plus");
                transform.Find("Image").GetComponent<Image>().SetNativeSize();
                HideNewIcon();

            }
            else
            {
                // Passing true skips the level-based colouring, the greying and the badge check in
                // ShowSkill.
                ShowSkill(true);
            }

            // Runs for every state, so the upgrade badge is always hidden in another player's
            // view.
            HideNewIcon();
            AddClickEvent();
        }

        /// <summary>
        /// 设置显示是否有武学可以升级
        /// </summary>
        public void ShowNewIcon()
        {
            // A second call while the badge already shows returns here, so only one fade loop runs
            // at a time.
            if (_NewIcon == null || showIcon == true)
            {
                return;
            }
            showIcon       = true;
            _NewIcon.gameObject.SetActive( true );

            // Starts the loop: a 1-second fade to 0, whose completion calls ShowIconFunc for a
            // 1-second fade back to 1, and so on until showIcon is false.
            HideIconFunc();
        }

        /// <summary>
        /// 关闭是否可升级的图标
        /// </summary>
        public void HideNewIcon()
        {
            // Once this is false, the next callback in the running fade loop takes its else branch
            // and schedules nothing further, ending the loop.
            showIcon = false;
            _NewIcon.gameObject.SetActive(false);
        }

        private void ShowIconFunc( )
        {
            if (showIcon == true)
            {
                _NewIcon.DOFade(1f,1f).OnComplete( HideIconFunc );
                _NewIcon.transform.GetChild( 0 ).GetComponent<Text>().DOFade( 1f , 1f );
            }
            else
            {
                // Zero-duration fades set both alphas to 1 at once and attach no OnComplete, so
                // the chain stops here.
                _NewIcon.DOFade(1f, 0f);
                _NewIcon.transform.GetChild( 0 ).GetComponent<Text>().DOFade( 1f , 0f );
            }

        }

        private void HideIconFunc()
        {
            if ( showIcon == true )
            {
                _NewIcon.DOFade( 0f, 1f ).OnComplete( ShowIconFunc );
                _NewIcon.transform.GetChild( 0 ).GetComponent<Text>().DOFade( 0f , 1f );
            }
            else
            {
                // The chain also stops here; the image alpha is set to 1 and the text alpha to 0
                // at once.
                _NewIcon.DOFade( 1f , 0f );
                _NewIcon.transform.GetChild( 0 ).GetComponent<Text>().DOFade( 0f , 0f );
            }

        }

        /// <summary>
        /// 检测是否有可升级的武学
        /// </summary>
        public void CheckNewIcon()
        {
            // Starts true so a skill with no item cost (empty or "0" item_num) passes the item
            // check.
            bool tempBool = true;
            if (SkillInfo != null && string.IsNullOrEmpty( SkillInfo.item_num ) == false && SkillInfo.item_num != "0" )
            {
                // item_num is read as "id_count"; for example "1001_5" means five of item 1001 are
                // needed, with [0] as the id and [1] as the count.
                string[] tempItemValues = SkillInfo.item_num.Split('_');
                long tempItemNum;

                PackageInfoVO tempItem = PackageModel.Instance.GetItemByItemId(int.Parse(tempItemValues[0]));
                   
                    // An item not found in the package counts as 0 held, so the check then fails
                    // for any required count above 0.
                    if( tempItem != null )
                    {
                        tempItemNum = PackageModel.Instance.GetItemNumById( int.Parse( tempItemValues[0] ) );
                    }
                    else
                    {
                        tempItemNum = 0;
                    }

                // For example, holding 3 when 5 are required sets tempBool to false and hides the
                // badge.
                if (tempItemNum >= int.Parse( tempItemValues[1] ))
                {
                    tempBool = true;
                }
                else
                {
                    tempBool = false;
                }
            }

            // The badge shows only when all of these hold: a next level exists, that level's
            // unlock is at or below the user's level, levelup_misc is within the controller's
            // skill_point, and the item check passed. For example, user level 30 with a next-level
            // unlock of 35 hides it.
            if (SkillInfo != null && SkillInfo.next_id != 0 && StaticHttpData.Instance.GetSkill(SkillInfo.next_id).unlock <= UserModel.Instance.Level && SkillInfo.levelup_misc <= MartialController.Instance.skill_point && tempBool == true)
            {
                ShowNewIcon();
            }
            else
            {
                HideNewIcon();
            }
        }

        //显示武功
        private void ShowSkill(bool IsOther=false)
        {
            // The icon path is "icon/Skills/" followed by GetIcon; SkillInfo must be non-null
            // here.
            Sprite SkillImg = ResourcesUtil.Load( "icon/Skills/" + SkillInfo.GetIcon, typeof(Sprite) ) as Sprite;

            transform.Find("Image").GetComponent<Image>().overrideSprite = SkillImg;
            transform.Find("Image").GetComponent<Image>().SetNativeSize();
            transform.Find("Level").gameObject.SetActive(true);

            // An active skill shows only its level. In the own view a locked one gets a grey icon
            // with the level hidden, and an unlocked one runs the badge check.
            if (ItemState == 1)   //已经激活的
            {
                transform.Find("Name").gameObject.SetActive(false);
                transform.Find("Level").GetComponent<Text>().text = string.Format("{0}级",SkillInfo.level);

                if(IsOther==false)
                { 
                if (UserModel.Instance.Level < SkillInfo.unlock)
                {
                    Material GreyMaterial = Resources.Load<Material>("Materials/Grey Material");
                    transform.Find("Image").GetComponent<Image>().material = GreyMaterial;
                    transform.Find("Level").gameObject.SetActive(false);
                }
                else
                {
                    CheckNewIcon();
                }
                }
            }
            else
            {
                // States other than 1 show the name in the quality colour. In the own view, a
                // skill still locked shows its unlock level in red; for example, unlock 40 at user
                // level 35 shows 40 in red.
                transform.Find("Name").gameObject.SetActive(true);
                transform.Find("Name").GetComponent<Text>().text = SkillInfo.GetName;
                transform.Find("Name").GetComponent<Text>().color = MartialController.skillQuality[SkillInfo.GetQuality];
                if(IsOther==false)
                {
                    if (SkillInfo.unlock > UserModel.Instance.Level)
                    {
                        transform.Find("Level").GetComponent<Text>().text = string.Format("{0}级", SkillInfo.unlock);
                        transform.Find("Level").GetComponent<Text>().color = Color.red;
                    }
                    else
                    {
                        transform.Find("Level").GetComponent<Text>().text = string.Format("{0}级", SkillInfo.level);
                        transform.Find("Level").GetComponent<Text>().color = MartialController.skillQuality[SkillInfo.GetQuality];
                    }
                }
            }
            //判断光效显示
            if (SkillInfo.unlock <= UserModel.Instance.Level)
            {

                Image skillImage = GetComponent<Image>();
                UIUVEffectItem temp = GetComponent<UIUVEffectItem>();

                if (temp != null)
                {
                    temp.DestoryEffect();
                }
                else
                {
                    temp = gameObject.AddComponent<UIUVEffectItem>();
                }

                // Qualities 0 to 2 only swap the frame sprite, 3 and 4 also configure the glow
                // texture, and any other value keeps the previous frame sprite.
                if (SkillInfo.GetQuality == 0)
                {
                    skillImage.overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                }

                if (SkillInfo.GetQuality == 1)
                {
                    skillImage.overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                }

                if (SkillInfo.GetQuality == 2)
                {
                    skillImage.overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                }

                if (SkillInfo.GetQuality == 3)
                {
                    skillImage.overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;

                    temp.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                }
                else if (SkillInfo.GetQuality == 4)
                {
                    skillImage.overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    temp.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                }
            }

            //未解锁武学设置为黑白，自己本身界面有战斗状态
            if (IsOther == false)
            {
                // The frame is greyed when locked or in state 3; otherwise it keeps the material
                // it already had.
                if (SkillInfo.unlock > UserModel.Instance.Level || ItemState == 3)
                {
                    Material GreyMaterial = Resources.Load<Material>("Materials/Grey Material");
                    GetComponent<Image>().material = GreyMaterial;
                }
            }
        }

        /**
         * 点击武学的处理方法（传入是否是替身符的参数）
         * */
        public void ClickSkill(int isPadded = 0, bool IsOthers = false)
        {
            // Any effect the controller is currently showing is cleared before the tap is handled.
            if (MartialController.Instance.isShowEffect)
            {
                MartialController.Instance.DestoryEffect();
            }

            switch (ItemState)
            {
                case 0:
                    transform.Find("choose").gameObject.SetActive(true);
                    if (ParentMartial != null) // 自己的武学界面
                    {
                        // Opens the list for this Bring value with the current SkillInfo, which
                        // may be the empty slot's skill passed at setup.
                        ParentMartial.SetMartialList(BringNum, SkillInfo);
                    }
                    else if (OtherParentMartial != null) // 他人的武学界面
                    {
                        OtherParentMartial.SetotherNUllMartial();
                    }
                    break;
                case 1:
                    transform.Find("choose").gameObject.SetActive(true);
                    //加判断（区分 是不是嵌入界面显示的）
                    if (ParentMartial != null) // 自己的武学界面
                    {
                        ParentMartial.MartialStatePanel(SkillInfo, BringNum, isPadded, IsOthers);
                    }
                    else if (OtherParentMartial != null) // 他人的武学界面
                    {
                        OtherParentMartial.MartialStatePanel(SkillInfo, BringNum, isPadded, IsOthers);
                    }
                    break;
                // Equipped slots go only to ParentMartial.LoadSkill with the skill id; there is no
                // other-view branch for this state.
                case 2: //己装备
                    ParentMartial.LoadSkill(SkillInfo.id);
                    break;
                case 3:
                    break;
                default:
                    Debug.LogError("skill State Error:" + ItemState);
                    break;
            }
            
        }

        public void AddClickEvent()
        {
            // Listeners are cleared first so repeated setup calls leave exactly one runtime
            // handler; Unity's RemoveAllListeners does not touch listeners set in the Inspector.
            transform.GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ClickSkill();
            });
        }

        

    }
}
