#pragma warning disable 219,414

namespace Quarotor.Common.Resource
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Threading;
	using UnityEngine;

	/// <summary>
	/// キャッシュ機能付きWWWクラス
	/// WWW実装の一部
	/// </summary>
	public class CacheWWW : IDisposable, IEnumerator
	{
		/// <summary>
		/// Unity serializes the two parallel lists, and the callbacks rebuild or refresh the
		/// name-to-CRC dictionary around that.
		/// </summary>
		[Serializable]
		public class AbCrcList : ISerializationCallbackReceiver
		{
			public List<string> assetNames;
			public List<uint> crcs;
			System.Collections.Generic.Dictionary<string, uint> crcDict;
			public AbCrcList()
			{
				assetNames = new List<string>();
				crcs = new List<uint>();
			}
			#region ISerializationCallbackReceiver implementation
			/// <summary>
			/// Copies back only when a dictionary is set; Dictionary keeps Keys and Values in
			/// matching order, so index i still pairs a name with its CRC.
			/// </summary>
			public void OnBeforeSerialize()
			{
				if (crcDict != null)
				{
					assetNames = new List<string>(crcDict.Keys);
					crcs = new List<uint>(crcDict.Values);
				}
			}

			public void OnAfterDeserialize()
			{
				// Pairs only up to the shorter list, so any extra name or CRC is dropped; a
				// repeated name makes Add throw.
				int count = Math.Min(assetNames.Count, crcs.Count);
				crcDict = new Dictionary<string, uint>(count);
				for (int i = 0; i < count; ++i)
				{
					crcDict.Add(assetNames[i], crcs[i]);
				}
			}
			#endregion
			/// <summary>
			/// Stores the caller's dictionary by reference and returns this so the call can be
			/// chained.
			/// </summary>
			public AbCrcList SetDictionary(Dictionary<string, uint> dict)
			{
				crcDict = dict;
				return this;
			}
			public uint GetCRC(string key)
			{
				// An unknown name throws KeyNotFoundException, and the lookup fails if neither
				// SetDictionary nor deserialization has set the dictionary.
				return crcDict [key];
			}
		}
		/// <summary>
		/// Shared writer: SaveAsync queues records, one background thread writes them, and
		/// refSaveCache lets Load return bytes not yet written; syncObj guards the queue and map.
		/// </summary>
		class CacheManager : IDisposable
		{
			const int		ThreadSleepTime								= 500;

			/// <summary>
			/// Used twice: as the milliseconds slept after each write, and as the count of empty
			/// polls before the thread exits, about ten 500 ms sleeps.
			/// </summary>
			const int		AbortSleepCounts							= 10;

			/// <summary>
			/// Bytes held by pending records; SaveAsync adds to it and the save thread subtracts
			/// after a completed write.
			/// </summary>
			volatile int	queueTotalSize								= 0;
			public	int		runningThreads								= 0;
			public	int		killThreads									= 0;
			volatile	bool			isAlive								= false;
			volatile	Thread			thread								= null;
			volatile	Queue<CacheRecord>				saveQueue		= new Queue<CacheRecord>();
			/// <summary>
			/// Holds the same record objects as the queue, one per path, so replacing saveBuff here
			/// changes what the queued record writes.
			/// </summary>
			volatile	Dictionary<string, CacheRecord> refSaveCache	= new Dictionary<string, CacheRecord>();
			class CacheRecord
			{

				public string savePath;
				public byte[] saveBuff;
				public CacheRecord(string path, byte[] buff)
				{
					savePath = path;
					saveBuff = buff;
				}
			}
			object			syncObj										= new object();
			int				queueLimitSize								= 10 * 1024 * 1024;

			int				queueLimitCount								= 10;

			private CacheManager(){}
			static CacheManager cacheManager = null;
			public static CacheManager GetInstance()
			{
				if(cacheManager == null)
					cacheManager = new CacheManager();
				return cacheManager;
			}

			public int QueueLimitSize
			{
				set
				{
					
					// Clamped to at least 1, so zero or negative input becomes 1.
					queueLimitSize = value > 0 ? value : 1;
				}
				get
				{
					return queueLimitSize;
				}
			}
			public int QueueSize
			{
				get
				{
					return queueTotalSize;
				}
			}
			public int QueueLimitCount
			{
				set
				{
					
					queueLimitCount = value > 0 ? value : 1;
				}
				get
				{
					return queueLimitCount;
				}
			}
			public int QueueCount
			{
				get
				{
					return saveQueue.Count;
				}
			}
			public bool isSaveLimit
			{
				get
				{
					// With the defaults, true above 10 MB pending or more than 10 queued records;
					// SaveAsync does not consult it.
					if ( queueTotalSize > this.QueueLimitSize || saveQueue.Count > this.queueLimitCount )
						return true;
					else
						return false;
				}
			}
			/// <summary>
			/// A pending buffer wins over the file, so bytes queued but not yet written are
			/// returned; a missing or empty file gives null.
			/// </summary>
			public byte[] Load( string path )
			{
				lock (syncObj)
				{
					if (refSaveCache.ContainsKey(path))
						return refSaveCache[path].saveBuff;
				}

				byte[] binaly	= null;
				if(File.Exists(path))
				{
					using(FileStream fs = new FileStream(path, FileMode.Open))
					{
						int size	= (int)fs.Length;
						if(size > 0)
						{
							binaly	= new byte[size];
							int offset	= 0;
							// Read can return fewer bytes than requested, so it loops until the
							// whole length is filled.
							while(size > 0)
							{
								int readsize	= fs.Read(binaly, offset, size);
								offset			+= readsize;
								size			-= readsize;
							}
						}
					}
				}
				return binaly;
			}

			public void SaveAsync( string path, byte[] buff )
			{

				lock ( syncObj )
				{
					// A second save for a pending path swaps in the new buffer instead of queuing
					// again; replacing 100 bytes with 150 moves queueTotalSize by +50.
					if ( refSaveCache.ContainsKey( path ) )
					{
						queueTotalSize -= refSaveCache[ path ].saveBuff.Length;
						refSaveCache[ path ].saveBuff = buff;
						queueTotalSize += buff.Length;
						return;
					}
				}

				CacheRecord rec	= null;
				rec				= new CacheRecord( path, buff );

				queueTotalSize += buff.Length;
				lock ( syncObj )
				{
					refSaveCache.Add( path, rec );
					saveQueue.Enqueue( rec );
				}

				// Starts a writer when none is running; a stale thread object is aborted first and
				// counted in killThreads.
				if ( !isAlive || thread == null || !thread.IsAlive )
				{
					this.runningThreads ++;
					if ( thread != null )
					{
						isAlive = false;
						thread.Abort();
						killThreads ++;
					}
					isAlive			= true;
					thread			= new Thread( new ThreadStart( SaveRun ) );
					thread.IsBackground = true;
					thread.Start();
				}
			}
			private void SaveRun()
			{
				int		idleCount		= 0;
				while(isAlive)
				{
					while(saveQueue.Count > 0)
					{
						idleCount	= 0;
						Thread.Sleep(0);
						CacheRecord rec	= null;
						byte[] buff		= null;
						lock(syncObj)
						{
							// The buffer is taken under the lock so that, after the write, a
							// replacement made by SaveAsync can be detected by reference.
							rec = saveQueue.Dequeue();
							buff = rec.saveBuff;
						}
						try
						{

							using(FileStream fs = new FileStream(rec.savePath , FileMode.Create))
							{

								fs.Write(buff, 0, buff.Length);

							}
							lock (syncObj)
							{
								// If SaveAsync replaced the buffer during the write, the record
								// goes back in the queue so the newer bytes are written; otherwise
								// it leaves the pending map.
								if (rec.saveBuff == buff)
								{
									queueTotalSize -= buff.Length;
									refSaveCache.Remove (rec.savePath);
								}
								else
								{
									saveQueue.Enqueue(rec);
								}
							}
						}
						catch
						{
							lock (syncObj)
							{
								// A failed write keeps the record pending and retries it on a
								// later pass.
								saveQueue.Enqueue(rec);
							}
						}
						Thread.Sleep(AbortSleepCounts);
					}

					// The counter is reset whenever records were written, so only a run of empty
					// polls ends the thread.
					if(++idleCount > AbortSleepCounts)
					{

						break;
					}
					Thread.Sleep(ThreadSleepTime);
				}
				// Clearing these lets the next SaveAsync start a fresh writer.
				thread		= null;
				isAlive		= false;
				runningThreads--;
			}

			public void Abort()
			{
				// Only stops the outer loop; the current inner loop still drains the queue before
				// the thread ends.
				isAlive	= false;
			}

			public void Dispose()
			{
				if(this.thread != null)
					this.thread.Abort();
				this.thread		= null;
				this.isAlive	= false;
			}
		}

		/// <summary>
		/// キャッシュディレクトリ名
		/// </summary>
		public const string CacheDirName		= "cache";

		private const int CRCByteLength         = 4;

		/// <summary>
		/// Leading bytes a buffer must match before it is passed to the AssetBundle loaders.
		/// </summary>
		private static readonly byte[] AssetBundleHead = { 0x55, 0x6E, 0x69, 0x74, 0x79, 0x46, 0x53 };

		CacheManager	cacheManager			= null;

		WWW				www						= null;

		uint			valueCRC				= 0;

		IEnumerator		coroutineAssetLoad		= null;

		AssetBundle		loadedAssetBundle		= null;

		byte[]			binaly					= null;

		/// <summary>
		/// キャッシュあり読み込みインスタンスをキャッシュパスを使わず作る
		/// </summary>
		public CacheWWW( string url, uint crc = 0, byte[] cachedata = null )
		{
			this.valueCRC			= crc;
			// With cached data the bytes are copied and no request is made, so isDone is true at
			// once and error, url and progress give null, null and 0.
			if ( cachedata != null )
			{
				this.binaly		= new byte[ cachedata.Length ];
				cachedata.CopyTo( this.binaly , 0 );
			}else
			{
				this.www				= new WWW( url );
			}
			cacheManager			= CacheManager.GetInstance();
		}

		public static int RunningThreads
		{
			get
			{
				return CacheManager.GetInstance().runningThreads;
			}
		}

		public static int KillThreads
		{
			get
			{
				return CacheManager.GetInstance().killThreads;
			}
		}

		public static int QueueCount
		{
			get
			{
				return CacheManager.GetInstance().QueueCount;
			}
		}

		public static int QueueSize
		{
			get
			{
				return CacheManager.GetInstance().QueueSize;
			}
		}

		public Coroutine StartLoadAsset(MonoBehaviour mono)
		{
			// Keeping the enumerator makes assetBundle return null, not load synchronously, while
			// this async load runs.
			coroutineAssetLoad = CheckAndLoadAssetBundle();
			return mono.StartCoroutine(coroutineAssetLoad);
		}

		bool CanAssetLoadBundle()
		{
			if (binaly == null || binaly.Length < AssetBundleHead.Length)
			{
				return false;
			}

			// Compares from the last header byte down; a null or shorter buffer fails before the
			// loop.
			for (int i = AssetBundleHead.Length; i-- > 0; )
			{
				if (AssetBundleHead[i] != binaly[i])
				{
					return false;
				}
			}
			return true;
		}

		IEnumerator CheckAndLoadAssetBundle()
		{
			if (!CanAssetLoadBundle())
			{
				yield break;
			}

			// Unload(false) drops the earlier bundle but keeps objects already loaded from it.
			if (loadedAssetBundle != null)
			{
				loadedAssetBundle.Unload(false);
				loadedAssetBundle = null;
			}

			var request = AssetBundle.LoadFromMemoryAsync(binaly);
			while (!request.isDone)
			{
				yield return null;
			}
			loadedAssetBundle = request.assetBundle;
			// Clearing the field lets TryLoadAssetBundle return the loaded bundle from now on.
			coroutineAssetLoad = null;
		}

		AssetBundle TryLoadAssetBundle()
		{
			// Order: an already loaded bundle, then null while the async coroutine runs, then a
			// synchronous load whose result is not kept in loadedAssetBundle.
			if (loadedAssetBundle != null)
			{
				return loadedAssetBundle;
			}
			if (coroutineAssetLoad != null)
			{
				return loadedAssetBundle;
			}
			if (!CanAssetLoadBundle())
			{
				return null;
			}

			return AssetBundle.LoadFromMemory(binaly);
		}

		public AssetBundle assetBundle
		{
			get
			{
				return TryLoadAssetBundle();
			}
		}

		public bool isDone
		{
			get
			{
				if (this.binaly != null)
					return true;
				if( this.www != null )
				{
					// Reading isDone is what saves the download: the first read that sees a
					// finished, error-free WWW fills binaly, and later reads take the first
					// branch.
					if (www.isDone && this.binaly == null && string.IsNullOrEmpty(www.error))
					{
						this.SaveCache();
					}
					return www.isDone;
				}
				return false;
			}
		}

		public string error
		{
			get
			{
				if( this.www != null )
					return this.www.error;
				return null;
			}
		}

		public String url
		{
			get
			{
				if( this.www != null )
					return this.www.url;
				return null;
			}
		}

		public float progress
		{
			get
			{
				if( this.www != null )
					return this.www.progress;
				return 0f;
			}
		}

		public byte[] bytes
		{
			get
			{
				return this.binaly;
			}
		}

		public void Dispose()
		{
			binaly = null;
			if(this.loadedAssetBundle != null)
				this.loadedAssetBundle.Unload(false);
			this.loadedAssetBundle = null;
			if(this.www != null)
				this.www.Dispose();
			this.www	= null;
		}

		public object Current
		{
			get
			{
				if( this.www != null )
				{
					return this.www;
				}
				return null;
			}
		}

		public bool MoveNext()
		{
			// A coroutine yielding this object resumes each frame until isDone, which also
			// triggers the cache save.
			return !isDone;
		}

		public void Reset()
		{
			
		}

		private static string CRCFileExtension( uint crc )
		{
			// CRC 12345 gives ".12345"; CRC 0 gives ".0".
			return string.Format( ".{0}", crc );
		}

		private void SaveCache()
		{
			if( this.www == null || !this.www.isDone || ! string.IsNullOrEmpty( this.www.error ) )
				return;
			// The path is the cache directory plus the URL's last segment plus the CRC, for
			// example "map.bundle.12345".
			string savePath					= GetCacheDirPath( true )+ UrlToCacheName( www.url ) + CRCFileExtension( valueCRC );
			byte[] data						= www.bytes;
			this.binaly						= new byte[data.Length];
			data.CopyTo(this.binaly, 0);
			// The same array held in binaly is queued, so the file is written later on the save
			// thread.
			cacheManager.SaveAsync(savePath, this.binaly);
		}
		public static string GetCacheDirPath(bool isMakeDir = true)
		{
			string path			= Application.temporaryCachePath;
			// A temporary cache path "/tmp/app" yields "/tmp/app/cache/"; the directory is created
			// only when isMakeDir is true.
			if(!path.EndsWith("/"))
				path			+= "/";
			path				+= CacheDirName + "/";
			if( isMakeDir && !Directory.Exists( path ) )
				Directory.CreateDirectory( path );
			return path;
		}

		public static string UrlToCacheName( string url )
		{
			string name = string.Empty;
			int	pos;
			// Keeps the text after the last slash and drops a query; "a/b/map.bundle?v=2" gives
			// "map.bundle", and a trailing slash gives an empty name.
			if ( ( pos = url.LastIndexOf( "/" ) ) >= 0 )
				name	= url.Substring( pos + 1 );
			if ( ( pos = name.LastIndexOf( "?" ) ) >= 0 )
				name	= name.Substring( 0, pos );
			return name;
		}

		/// <summary>
		/// キャッシュさせて読み込む。
		/// </summary>
		public static CacheWWW LoadFromCacheOrDownload( string url, int version, uint crc )
		{
			string path				= GetCacheDirPath() + UrlToCacheName( url );
			string extension		= CRCFileExtension( crc );

			string dir				= Path.GetDirectoryName(path);
			string file				= Path.GetFileName(path);
			// CRC 0 accepts any cached CRC: if exactly one name.* file exists its extension is
			// reused, otherwise ".0" is looked up.
			if (crc == 0)
			{
				string[] foundPaths = Directory.GetFiles(dir, file + ".*");
				if (foundPaths != null && foundPaths.Length == 1)
				{
					extension = Path.GetExtension(foundPaths[0]);
				}
			}

			path 					= path + extension;
			// Also returns bytes still waiting in the save queue, so a repeat request soon after a
			// download is served from memory.
			byte[] data				= CacheManager.GetInstance().Load(path);
			string[] cachePaths		= Directory.GetFiles(dir, file + ".*");
			// Files with the same name and a different extension are deleted, so cached copies for
			// other CRCs are removed.
			foreach(string cachePath in cachePaths)
			{
				if(!cachePath.EndsWith(extension))
							File.Delete(cachePath);
			}
			// data is null on a miss, and then the constructor starts a WWW request.
			return new CacheWWW( url, crc, data );
		}

		public static void CleanCache()
		{
			string path			= CacheWWW.GetCacheDirPath(false);
			if(Directory.Exists(path))
			{
				// Errors are swallowed; if the first recursive delete leaves the directory, its
				// files are deleted one by one and the directory deletion is tried again.
				try
				{

					Directory.Delete( path, true );
					
					if(Directory.Exists(path))
					{
						string[] files		= Directory.GetFiles(path);
						if(files != null && files.Length > 0 )
						{							
							foreach(string file in files)
							{
								File.Delete(file);
							}
						}
						Directory.Delete( path, true );
					}
				}
				catch
				{
				}
			}
		}

		public static bool IsAssetExistInCache(string url, int version, uint crc)
		{
			// Resolves the extension as LoadFromCacheOrDownload does, but checks only the disk, so
			// bytes still queued for saving count as absent.
			string path				= GetCacheDirPath() + UrlToCacheName( url );
			string extension		= CRCFileExtension( crc );

			string dir				= Path.GetDirectoryName(path);
			string file				= Path.GetFileName(path);
			if (crc == 0)
			{
				string[] cachePaths = Directory.GetFiles(dir, file + ".*");
				if (cachePaths != null && cachePaths.Length == 1)
				{
					extension = Path.GetExtension(cachePaths[0]);
				}
			}

			path 					= path + extension;
			if( File.Exists( path ) )
				return true;
			return false;
		}
	}
}
#pragma warning restore 219,414
