/*
 * Keeps the local version record and the data-file versions in PlayerPrefs under fixed keys,
 * loading each one lazily from JSON and saving it again after every change. getLocalVersion must
 * run first: updateVersion does nothing until the version record exists. DateVersion loads or
 * creates the data record, and updateDateVersion returns early until that getter has run once.
 */
using UnityEngine;
using System;
using Galletor.Framework.Log;
using Galletor.Hunter.Model.Upgrade.VO;
using LitJson;

namespace Galletor.Hunter.Model.Upgrade.VO
{
	public class LocalVersionVO
	{
		private VersionVO _verison;//本地版本文件
		private DataVersionVO  _dateVersion;//data版本信息
		//服务器和本地都保存
		private string _versionPath = "VERSION_VERSION";
		private string _dataVersionPath = "VERSION_DATAVERSION";
		private string _assetVersionPath = "VERSION_ASSETVERSION";

		public LocalVersionVO ()
		{
		}

		/// <summary>
		/// Loads the stored record once per instance. If nothing is stored, or the stored
		/// appversion differs from version, the record is replaced by a new one holding only the
		/// new app version. Its resource versions then read as the fixed default. callAction runs
		/// in every case.
		/// </summary>
		public void getLocalVersion(string version,Action callAction)
		{
			if (this._verison == null) {
				this._verison = loadFromJson<VersionVO>(this._versionPath);
				if (this._verison != null) {
					UnityEngine.Debug.Log ("读取了缓存的版本文件！");
					if (!this._verison.appversion.Equals (version)) {
						this._verison = null;

						//升级了新的app重新创建
						createVersion (version);
						checkDateVersion ();
						checkAssetVersion ();
					}

				} else {
					createVersion (version);
				}
			}
			callAction();
		}

		public DataVersionVO DateVersion
		{
			get
			{
				if (_dateVersion == null) {
					// A missing or unreadable entry is replaced by an empty record and saved at
					// once, so the next load finds it.
					this._dateVersion = loadFromJson<DataVersionVO> (this._dataVersionPath);
					if (this._dateVersion == null) {
						UnityEngine.Debug.Log ("DateVersion == null");
						this._dateVersion = new DataVersionVO ();
						PlayerPrefs.SetString (this._dataVersionPath, _dateVersion.ToJsonString);
						PlayerPrefs.Save ();
					}
				}
				UnityEngine.Debug.Log (_dateVersion.ToJsonString);

				return this._dateVersion;
			}
		}

		/// <summary>
		/// Only non-empty arguments overwrite their fields, so passing null keeps the stored value;
		/// the whole record is then saved again.
		/// </summary>
		public void updateVersion(string data = null,string asset = null,string dasset = null)
		{
			if (this._verison == null) {
				return;
			}
			if (!string.IsNullOrEmpty(dasset)) {
				this._verison.dassetversion = dasset;
			}
			if (!string.IsNullOrEmpty(asset)) {
				this._verison.assetversion = asset;
			}
			if(!string.IsNullOrEmpty(data)){
				this._verison.dataversion = data;
			}
			//保存
			PlayerPrefs.DeleteKey (this._versionPath);
			PlayerPrefs.SetString (this._versionPath, _verison.ToJsonString);
			PlayerPrefs.Save ();
		}

		public void updateDateVersion(string key,string value){
			if (this._dateVersion == null) {
				return;
			}
			Type t = typeof(DataVersionVO);
			// key must match a public field name of DataVersionVO exactly, for example "skill". An
			// unknown key only logs a warning, and the record is still saved.
			System.Reflection.FieldInfo fi = t.GetField (key);
			if (fi == null) {
				UnityEngine.Debug.LogWarning ("miss key " + key);
			} else {
				fi.SetValue (this._dateVersion, value);
			}
			//保存
			PlayerPrefs.DeleteKey (this._dataVersionPath);
			PlayerPrefs.SetString (this._dataVersionPath, _dateVersion.ToJsonString);
			PlayerPrefs.Save ();
		}


		public VersionVO version{
			get{return this._verison;}
		}

		private T loadFromJson<T>(string path){
			// Keys are upper-cased before lookup, which leaves the upper-case constants unchanged.
			// An empty value or a JsonException gives default(T), which is null for these classes.
			if (PlayerPrefs.HasKey (path.ToUpper())) {
				string temp =  PlayerPrefs.GetString (path.ToUpper());
				if (temp == null || temp.Length < 1)
					return default(T);
				try
				{
					return JsonMapper.ToObject<T> (temp);
				}
				catch(JsonException ex)
				{	
					MLogger.LogWarning ("LocalVersionVO loadFromJson JsonException: "+ex.Message);
					return default(T);
				}
			} else {
				return default(T);
			}
		}
		
		//创建一个新的版本对象
		private void createVersion(string version){
			this._verison = new VersionVO ();
			this._verison.appversion = version;
			//保存
			PlayerPrefs.DeleteKey (this._versionPath);
			PlayerPrefs.SetString (this._versionPath, this._verison.ToJsonString);
			PlayerPrefs.Save ();
		}

		private void checkDateVersion(){

		}

		private void checkAssetVersion(){
			
		}
	}
}
