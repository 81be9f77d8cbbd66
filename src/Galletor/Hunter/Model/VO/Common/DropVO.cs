/*
 * Drop table row with one string per colour, from white through red.
 */
using Galletor.Hunter.Framework.Common;
using LitJson;

namespace Galletor.Hunter.Model.VO.Common
{
	public class DropVO
	{
		public	int	id;			
		public	string white;
		public	string green;
		public	string blue;
		public	string purple;
		public	string red;
	}
}
