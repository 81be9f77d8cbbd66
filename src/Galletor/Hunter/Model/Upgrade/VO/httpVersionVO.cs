/*
 * Holds the data, base asset and dynamic asset version strings of a VersionVO record.
 */
using UnityEngine;

namespace Galletor.Hunter.Model.Upgrade.VO
{
	public class httpVersionVO
	{
		public string asset=string.Empty;//资源基础框架版本
		public string dasset=string.Empty;//动态资源版本
		public string data=string.Empty;//数据配置版本

		public httpVersionVO ()
		{		

		}

	}
}
