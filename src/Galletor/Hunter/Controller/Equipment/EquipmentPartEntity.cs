using System.Collections.Generic;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.Controller.Equipment
{
    /// <summary>
    /// An equipment slot with the name players see. Entitys is keyed by the slot's name, which
    /// is also the name of the slot's object on the attribute screen ("weapon", "ring1" ...).
    /// </summary>
    public class EquipmentPartEntity
    {
        private static Dictionary<string, EquipmentPartEntity> mEntitys;

        private readonly EquipmentPart mPart;
        private readonly int mSubType;

        private EquipmentPartEntity(EquipmentPart part, int subType)
        {
            mPart = part;
            mSubType = subType;
        }

        public static Dictionary<string, EquipmentPartEntity> Entitys
        {
            get
            {
                if (mEntitys == null)
                {
                    mEntitys = new Dictionary<string, EquipmentPartEntity>();
                    Add(EquipmentPart.weapon, 1);
                    Add(EquipmentPart.helmet, 3);
                    Add(EquipmentPart.clothe, 4);
                    Add(EquipmentPart.pant, 5);
                    Add(EquipmentPart.belt, 6);
                    Add(EquipmentPart.shoe, 7);
                    Add(EquipmentPart.ring1, 8);
                    Add(EquipmentPart.ring2, 8);
                    Add(EquipmentPart.necklace, 9);
                    Add(EquipmentPart.jade, 10);
                }
                return mEntitys;
            }
        }

        public EquipmentPart Part
        {
            get { return mPart; }
        }

        /// <summary>
        /// The ItemVO.sub_type of the pieces that go in the slot.
        /// </summary>
        public int SubType
        {
            get { return mSubType; }
        }

        /// <summary>
        /// The slot's name in the player's language, the one the item tips give the equipment's
        /// sub type.
        /// </summary>
        public string Name
        {
            get { return LanguageSystem.Instance.getText("PropsView", "SubType_2_" + mSubType); }
        }

        private static void Add(EquipmentPart part, int subType)
        {
            mEntitys.Add(part.ToString(), new EquipmentPartEntity(part, subType));
        }
    }
}
