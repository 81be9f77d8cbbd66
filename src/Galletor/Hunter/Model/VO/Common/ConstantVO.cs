/*
 * Named integer constant row with id, key, value and description.
 */
using Galletor.Hunter.Framework.Common;
using LitJson;

namespace Galletor.Hunter.Model.VO.Common
{
	public class ConstantVO
	{
		public	int	id;			
		public	string key;
		public	int value;
		public	string dec;
	}
}
