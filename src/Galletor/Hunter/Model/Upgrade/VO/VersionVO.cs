/*
 * Models the local version record: app address and version, CDN, an update flag, and three
 * resource versions held in a nested httpVersionVO. The write-only setters create that nested
 * object on demand, and the getters return a fixed default while it is absent.
 */
using UnityEngine;

namespace Galletor.Hunter.Model.Upgrade.VO
{
	public class VersionVO
	{
		public string appurl=string.Empty;//应用地址
		public string appversion=string.Empty;//应用版本

		public string cdn =string.Empty;//当前使用cdn

		public bool update;//是否需要更新
		public httpVersionVO http;

		public VersionVO ()
		{		

		}

		public string ToJsonString{
			get{
				// The nested versions are written through the data, asset and dasset getters, so a
				// record without http is saved with the default values.
				return "{\"http\":{\"data\":\""+this.data+"\",\"asset\":\""+this.asset+"\" ,\"dasset\":\""+this.dasset+"\"},\"appversion\": \""
					+this.appversion+"\",\"appurl\":\""+appurl+"\",\"update\":\""+update+"\",\"cdn\":\""+cdn+"\"}";
			}
		}

		public string data{
			get { 
				if (http != null) {
					return http.data;
				} 
				return "19800101.01"; 
			}
		}

		public string dataversion{
			set{if (http == null) {
					http = new httpVersionVO ();
				} 
				http.data = value; 
			}
		}

		public string asset{
			get{
				if (http != null) {
					return http.asset;
				} 
				return "19800101.01";
			}
		}

		public string assetversion{
			set{ if (http == null) {
					http = new httpVersionVO ();
				} 
				http.asset = value;  
			}
		}

		public string dasset{
			get{ 
				if (http != null) {
					return http.dasset;
				} 
				return "19800101.01";//初始值，进入游戏后，一定更新DASSET
			}
		}

		public string dassetversion{
			set{ if (http == null) {
					http = new httpVersionVO ();
				} 
				http.dasset = value;  
			}
		}

	}
}
