/*
 * Resolves texture requests by category into resource paths, tries ResourceHandler first, and
 * otherwise queues one download per path. The public Load methods only choose a folder, a fallback
 * path and PNG or JPG, then call LoadTexture. LoadTexture records callbacks in mCallBackTable and
 * adds this handler to ProcessManager. Update later polls the downloader, registers finished
 * textures with ResourceHandler, calls the waiting callbacks and removes each entry; IsFinished is
 * true once the table is empty. Start and End show and hide Flower around that work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ResourceLoad
{
	public class TextureHandler:Single<TextureHandler>,IProcess
	{
		/// <summary>
		/// Scratch copy of the pending paths, reused by every Update call to avoid a new list each
		/// frame.
		/// </summary>
		List<string> keys = new List<string>();
		Dictionary<string, Texture2D> mTextureTable = new Dictionary<string, Texture2D> ();
		/// <summary>
		/// Pending downloads keyed by resource path; a key lives from the first request until
		/// Update handles it, so each path is requested once and later callers for it join the same
		/// list.
		/// </summary>
		Dictionary<string, List<TextureLoadedCallBack>> mCallBackTable = new Dictionary<string, List<TextureLoadedCallBack>> ();
		Dictionary<string, string> mDefaultPathTable = new Dictionary<string, string> ();
	
		public void LoadAnnounceBannerByName (string picName, TextureLoadedCallBack textureLoaded)
		{
			// Empty names return at once, so the callback is never called.
			if (string.IsNullOrEmpty (picName)) {
				return;
			}
			LoadTexture ("Texture/AnnounceBanner/" + picName, "Texture/AnnounceBanner/default", textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);

		}

		public void LoadNoticeByName (string picName, TextureLoadedCallBack textureLoaded)
		{
			if (string.IsNullOrEmpty (picName)) {
				return;
			}
			LoadTexture ("Texture/Notice/" + picName, string.Empty, textureLoaded,StreamLoad.ResourceType.RT_TEXTURE_JPG);
			
		}

		public void LoadClubBossByName (string picName, TextureLoadedCallBack textureLoaded)
		{
			if (string.IsNullOrEmpty (picName)) {
				return;
			}
			LoadTexture ("Texture/ClubBoss/" + picName, string.Empty, textureLoaded,StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}
		
		public void LoadDynamicBannerByName (string picName, TextureLoadedCallBack textureLoaded)
		{
			if (string.IsNullOrEmpty (picName)) {
				return;
			}
			LoadTexture ("Texture/Banner/" + picName, "Texture/Banner/b04", textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}
	
		public void LoadBossHeadPicName (string pid, TextureLoadedCallBack textureLoaded)
		{
			if (string.IsNullOrEmpty (pid)) {
				return;
			}		
			LoadTexture ("Texture/BossHead/" + pid, "Texture/BigHead/001",
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}

		public void LoadBigHeadPicName (string pid, TextureLoadedCallBack textureLoaded)
		{
			if (string.IsNullOrEmpty (pid)) {
				return;
			}		
			LoadTexture ("Texture/BigHead/" + pid, "Texture/BigHead/0",
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}
	
		/// <summary>
		/// The id is written as decimal text, e.g. 25 gives Texture/BigHead/25.
		/// </summary>
		public void LoadBigHeadPicID (int pid, TextureLoadedCallBack textureLoaded)
		{
			LoadTexture ("Texture/BigHead/" + pid, "Texture/BigHead/0",
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}

		public void LoadIconByPicID (int pid, TextureLoadedCallBack textureLoaded)
		{
			LoadTexture ("Texture/Item/" + pid, "Texture/Item/0",
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}

		public void LoadIconByName (string picName, TextureLoadedCallBack textureLoaded)
		{
			if (string.IsNullOrEmpty (picName)) {
				return;
			}
			LoadTexture ("Texture/Item/" + picName, "Texture/Item/0",
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
	
		}

		public void LoadTalentIcon (string picName, TextureLoadedCallBack textureLoaded)
		{
			if (string.IsNullOrEmpty (picName)) {
				return;
			}		
			LoadTexture ("Texture/Talent/" + picName, "Texture/Talent/10000",
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}

		public void LoadSkillIcon (string picName, TextureLoadedCallBack textureLoaded)
		{
			if (string.IsNullOrEmpty (picName)) {
				return;
			}		
			LoadTexture ("Texture/Skill/" + picName, "Texture/Skill/10000",
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}

		/// <summary>
		/// No empty check here, so a null or empty name asks for the bare folder path
		/// Texture/Club/.
		/// </summary>
		public void LoadClubIcon (string picName, TextureLoadedCallBack textureLoaded)
		{
			LoadTexture ("Texture/Club/" + picName, "Texture/Club/90000",
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}

		public void LoadClubPoint (string picName, TextureLoadedCallBack textureLoaded)
		{
			LoadTexture ("Texture/clubpoint/" + picName, "Texture/clubpoint/default",
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}

		public void LoadClubSMap (string picName, TextureLoadedCallBack textureLoaded)
		{
			LoadTexture ("Texture/clubslt/" + picName, "Texture/clubslt/default",
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}

		public void LoadRuneIcon (string picName, TextureLoadedCallBack textureLoaded)
		{
			if (string.IsNullOrEmpty (picName)) {
				return;
			}
			// The fallback follows the prefix: b205 falls back to Texture/Rune/b1012, and 205
			// falls back to Texture/Rune/1012.
			LoadTexture ("Texture/Rune/" + picName, "Texture/Rune/" + (picName.StartsWith ("b") ? "b1012" : "1012"),
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}
		
		public void LoadSoulBookIcon (string picName, TextureLoadedCallBack textureLoaded)
		{
			if (string.IsNullOrEmpty (picName)) {
				return;
			}
			LoadTexture ("Texture/SoulBook/" + picName, "Texture/SoulBook/01",
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}

		public void LoadOccupationIcon (OccType OccType, TextureLoadedCallBack textureLoaded)
		{
			string picName = BasicHelper.OccupationDetailIconMap [OccType];
			LoadTexture ("Texture/Occupation/" + picName, "Texture/Occupation/assassin",
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}
		
		public void LoadBg (string picName, TextureLoadedCallBack textureLoaded)
		{
			if (string.IsNullOrEmpty (picName)) {
				return;
			}
			LoadTexture ("Texture/UITexture/Bg/" + picName, "Texture/UITexture/Bg/skill-bg",
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}
		
		public void LoadBGJPG (string picName, TextureLoadedCallBack textureLoaded)
		{
			if (string.IsNullOrEmpty (picName)) {
				return;
			}
			LoadTexture ("Texture/UITexture/Bg/" + picName, "Texture/UITexture/Bg/skill-bg",
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_JPG);
		}
		

		public void LoadHonorRank(int rankId, TextureLoadedCallBack textureLoaded)
		{
			// D2 pads to two digits: rankId 3 gives junjie_03 and 12 gives junjie_12, while larger
			// values are written in full.
			LoadTexture("Texture/HonorRank/" + string.Format("junjie_{0:D2}", rankId), "Texture/HonorRank/jinjie_01",
				textureLoaded, StreamLoad.ResourceType.RT_TEXTURE_PNG);
		}
		
		/// <summary>
		/// The ResourceHandler callback passes whatever it receives, null included, straight to
		/// textureLoaded, so a caller may be called with null before a download later delivers the
		/// texture.
		/// </summary>
		public void LoadTexture (string path, string default_path, TextureLoadedCallBack textureLoaded, StreamLoad.ResourceType resType = StreamLoad.ResourceType.RT_TEXTURE_PNG)
		{
			string abpath = GameCore.Config.FilePath + path;
			if (resType == StreamLoad.ResourceType.RT_TEXTURE_PNG) {
				abpath += ".png";
			} else {
				abpath += ".jpg";
			}
			// loaded turns true only if LoadRes runs the callback with a texture before returning;
			// otherwise control goes on to the download.
			bool loaded = false;
			Single<ResourceHandler>.Instance.LoadRes<Texture2D>(path, (res)=> {
				if(res!=null)
				{
					loaded =true;
				}
				if(textureLoaded!=null)
				{
					textureLoaded(res as Texture2D);
				}
				return ;
			} ,true);
			
			if (loaded)
				return;
			
			// A request for the fallback path itself is never downloaded.
			if (path.Equals(default_path))
				return ;
						
			// Only the first caller for a path sends a request, stamped with the current
			// VersionCode; later callers are just appended.
			if (!mCallBackTable.ContainsKey (path)) {
				int version_code = GameCore.Config.VersionCode;
				StreamLoad.DownLoader.Instance.Request (path, resType , version_code);
				mCallBackTable.Add (path, new List<TextureLoadedCallBack> ());			
				mDefaultPathTable [path] = default_path;
			}
			mCallBackTable [path].Add (textureLoaded);
			// Runs on every call that reaches the download step, so Update keeps polling while
			// downloads are pending.
			Single<ProcessManager>.Instance.Add(Single<TextureHandler>.Instance);
		}
		#region IProcess implementation
		/// <summary>
		/// Empties each waiting list but keeps the keys, so downloads still finish and Update still
		/// removes them, with nobody called back.
		/// </summary>
		public void Clear ()
		{
			foreach (var k in mCallBackTable.Values) {
				k.Clear ();
			}
		}

		public void Start ()
		{
			Flower.Instance.Show ();
		}

		public void End ()
		{
			Flower.Instance.Hide();
		}

		/// <summary>
		/// True once Update has removed every pending path.
		/// </summary>
		public bool IsFinished ()
		{
			return mCallBackTable.Count == 0;
		}

		public void Update (float deltaTime)
		{
			if (mCallBackTable.Count == 0) {
				return;
			}
			// Keys are copied first because entries are removed from mCallBackTable inside the
			// loop, which a live enumeration of the dictionary would not allow.
			keys.Clear();
			foreach(var k in mCallBackTable.Keys){
				keys.Add(k);	
			}
			foreach (string path in keys) 
			{
				if (!mCallBackTable.ContainsKey (path)) {
					continue;	
				}			
				List<TextureLoadedCallBack> cls = mCallBackTable [path];
				
				// Paths still downloading stay in the table and are checked again on the next
				// Update.
				if (StreamLoad.DownLoader.Instance.Loaded (path))
				{
					StreamLoad.DownLoadUnit unit = StreamLoad.DownLoader.Instance.Fetch (path);
					if (unit != null) {

						// On success the texture is passed to WriteTexture, registered with
						// ResourceHandler under path plus extension, and then given to every
						// waiting callback.
						if (unit.GetWWW ().error == null) {
							Debug.Log ("loaded>>>>>>>>>>>>>>>"+unit.GetUrl());
							Texture2D texture = StreamLoad.DownLoadResultFetcher.Instance.FetchTex (unit);
							string path2 = GameCore.Config.FilePath + path + unit.mReq.mExtention;
							string oldPath = System.IO.Path.GetFileName(path2);
							StreamLoad.DownLoadResultFetcher.Instance.WriteTexture (unit, path);
							texture.name = "www";
							Single<ResourceHandler>.Instance.AddResource(path+unit.mReq.mExtention,texture);
							foreach (TextureLoadedCallBack cl in cls) {
								if (cl != null) {
									cl (texture);
								}
							}
							
						} else {							
							// On an error a warning is logged, and the waiting callbacks are
							// given the fallback path's texture when there is one.
							Debug.LogWarning (unit.GetWWW ().error+"  " + unit.GetUrl());
							string fallback;
							mDefaultPathTable.TryGetValue (path, out fallback);
							if (!string.IsNullOrEmpty (fallback)) {
								foreach (TextureLoadedCallBack cl in cls) {
									if (cl != null) {
										LoadTexture (fallback, fallback, cl);
									}
								}
							}
						}
						unit.ReleaseRes ();			
					}
					// Removed after any finished unit, even a failed or null one, so a later
					// LoadTexture for this path sends a fresh request.
					mCallBackTable.Remove (path);
					mDefaultPathTable.Remove (path);
					
				}
			}
		}
		#endregion

	}
}
