/*
 * Plain record that ties an artifact id and level to a reward item.
 */
using Galletor.Hunter.Framework.Common;
using LitJson;

namespace Galletor.Hunter.Model.VO.Common
{
	public class ArtifactRewardVO
	{
		public	int sid;			
		public	int	type;
		public	int	artifact_id;
		public	int level;
		public	string name;
		public string item_id;
	}
}
