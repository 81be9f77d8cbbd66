/*
 * Bag record whose fields are all strings. Id parses id and throws on a null or non-numeric value.
 */
using Galletor.Hunter.Framework.Common;
using LitJson;

namespace Galletor.Hunter.Model.VO.Common
{
	public class BagVO
	{
		public string id;
		public string opentype;
		public string diamond;
		public string times;

		public int Id
		{
			get
			{
				return int.Parse(id);
			}
		}
	}
}
