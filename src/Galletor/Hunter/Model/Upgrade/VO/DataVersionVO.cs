/*
 * Holds one version string per data file kind and renders them as a JSON object, which
 * LocalVersionVO saves to PlayerPrefs and later reads back through LitJson.
 */
namespace Galletor.Hunter.Model.Upgrade.VO
{
	public class DataVersionVO
	{
		public string skill=string.Empty;//around数据文件版本
		public string pass=string.Empty;//通关数据文件版本
		public string card=string.Empty;//装备卡片数据
		public string rune=string.Empty;//造化之路-符文
		public string gem = string.Empty;//宝石显示
		public string item = string.Empty;
		public string achievement = string.Empty;//成就资源
		public string patchcard = string.Empty;//碎片卡片资源

		public DataVersionVO ()
		{		
		}
		public string ToJsonString{
			get{
				// The keys match the field names, so updateDateVersion can find a field by
				// reflection using the same key that appears in the stored JSON.
				return "{\"skill\":\""+this.skill+"\",\"pass\":\""+this.pass+"\" ,\"card\":\""+this.card+"\",\"rune\": \""+this.rune+"\",\"gem\":\""+gem+"\",\"item\":\""+item+"\",\"achievement\":\""+achievement+"\",\"patchcard\":\""+patchcard+"\"}";
			}
		}
	}
}
