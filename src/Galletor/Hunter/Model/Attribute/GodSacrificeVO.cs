/*
 * Plain sacrifice data record with public fields only and no behaviour or checks.
 */
namespace Galletor.Hunter.Model.Attribute
{
    public class GodSacrificeVO
    {
        public int id;
        public int next_id;
        public string name;
        public int lv;
        public int exp;
        public int data_type;
        public string desc;
    }
}
