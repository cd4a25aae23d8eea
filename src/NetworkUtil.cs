/*
 * Network helpers on a scene component: a lazily found singleton, query and form builders, HMAC
 * signing of parameters, a POST coroutine that returns text or parsed JSON with gzip handling, and
 * image download coroutines that share one static texture cache. The POST and image methods are
 * coroutines, so nothing happens until a caller starts them. When a download fails, the image
 * loaders restart themselves through StartCoroutine on this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System;
using LitJson;
using UnityEngine.UI;

public class NetworkUtil : MonoBehaviour {
	private static NetworkUtil instance;
	public static Dictionary<string, Texture2D> textureCache = new Dictionary<string, Texture2D> ();
	const string acceptEncoding = "ACCEPT-ENCODING";
	const string contentEncoding = "CONTENT-ENCODING";
	const string gzip ="gzip";
	private static char[] delimiterSet = new char[]{'/'};
	private static char[] delimiters = new char[]{'.'};
	public const string WSS_ENABLE_KEY = "wss_enable";
	public const int TEXTURE_CACHE_LIMIT = 500;
	public const int TEXTURE_RETRY_COUNT = 3;

	/// <summary>
	/// Finds an existing NetworkUtil in the scene on first use and keeps it. None is created, so if
	/// no such object exists this logs a warning and returns null.
	/// </summary>
	public static NetworkUtil Instance {
		get {
			if (instance == null) {
				NetworkUtil st = (NetworkUtil) FindObjectOfType (typeof(NetworkUtil));
				if (st != null) {
					instance = st;
				} else {
					Debug.LogWarning ("NetworkUtil is not attached to a gameobject");
				}
			}
			return instance;
		}
	}

	public static string BuildURL(string baseUrl, string method, SortedDictionary<string, string> qs) {
		// Keys come out in the SortedDictionary's order and values go in as given. Base B, method
		// "m" and {a:1, b:2} give "Bm?a=1&b=2"; an empty map leaves a trailing "?".
		string url = baseUrl + method + "?";
		string queryParms = string.Empty;
		foreach(KeyValuePair<string, string> p in qs) {
			queryParms += p.Key + "=" + p.Value;
			queryParms += "&";
		}
		queryParms = queryParms.TrimEnd (new char[]{'&'});
		return (url + queryParms);
	}

	public static WWWForm BuildPostRequest(SortedDictionary<string, string> qs) {
		WWWForm req = new WWWForm ();
		foreach (KeyValuePair<string, string> p in qs) {
			req.AddField (p.Key, p.Value);
		}
		return req;
	}

	public static string GetHash(SortedDictionary<string, string> qs, string key) {
		var hmac = new HMACSHA256(Encoding.ASCII.GetBytes(key));
		string message = string.Empty;
		// The pairs are re-sorted with StrComparer, so the signed order can differ from the
		// caller's dictionary order.
		SortedDictionary<string, string> dict = new SortedDictionary<string, string> (new StrComparer ());
		foreach(KeyValuePair<string, string> p in qs) {
			dict [p.Key] = p.Value;
		}
		foreach(KeyValuePair<string, string> p in dict) {
			// The message is each key followed by its value, so {a:1, b:2} signs "a1b2".
			// Encoding.ASCII turns any non-ASCII character into '?'.
			message += p.Key + p.Value;
		}
		byte[] bytesAuthData = Encoding.ASCII.GetBytes(message);
		Stream stream = new MemoryStream(bytesAuthData);
		var computeHash = hmac.ComputeHash(stream);
		string hashedString = Convert.ToBase64String(computeHash);
		hashedString = Utilities.GetStringWithOutChar (hashedString, "+", string.Empty);
		return hashedString;
	}

	//download or update files from server
	public static IEnumerator DownloadFile(string fileName, string version, Action <string, string> callback) {
		// Returns DoPostString's enumerator unstarted, so the caller must run it; uid is read from
		// the current GameManager user at call time.
		string endPoint = Config.GAME_REST_ENDPOINT;
		string method = "getConfigFile";
		SortedDictionary<string, string> qs = new SortedDictionary<string, string> ();
		qs.Add ("uid", GameManager.Instance.GetUser().uid);
		qs.Add ("filename", fileName);
		qs.Add ("version", version);
		WWWForm post = GameManager.Instance.BuildPostRequest (qs);
		return DoPostString (endPoint + method, post, callback);
	}

	/// <summary>
	/// Coroutine that the caller must start. Exactly one callback fires, and callback wins if both
	/// are given. On a network error, or an answer that is not JSON for jsonCallback, the first
	/// argument is the error and the second is null.
	/// </summary>
	public static IEnumerator DoPostString (string url, WWWForm form, Action<string, string> callback, Action<string, JsonData> jsonCallback = null, bool compressed = true) {
		Utilities.Log ("Doing post to " + url);
		Dictionary<string, string> headers = form.headers;
		if(compressed) {
			headers.Add(acceptEncoding, gzip);
		}
		WWW www = new WWW (url, form.data, headers);
		// Polls once per frame until the request finishes.
		while (!www.isDone) {
			yield return null;
		}
		if (string.IsNullOrEmpty (www.error)) {
			string str = Encoding.Default.GetString (www.bytes);
			string stringUnzipped = string.Empty;
			JsonData jdata = null;
			string result = "success";

			try {
				bool isContentEncodingMatched = false;
				foreach (KeyValuePair<string,string> keyValPair  in www.responseHeaders) {
					// Header name and value are trimmed and compared without regard to case, so
					// "Content-Encoding: GZip " still matches.
					if (keyValPair.Key.ToUpper ().Trim ().Equals (contentEncoding) && keyValPair.Value.ToLower ().Trim ().Equals(gzip)) {
						isContentEncodingMatched = true;
					}				
				}
				// A body that starts with '{' is kept as it is even when gzip was declared. With
				// gzip declared, an empty body throws here and drops to the catch.
				if (isContentEncodingMatched && www.bytes [0] != '{')
					str = Encoding.Default.GetString (Zipper.UnzipBytes (www.bytes));
				if (jsonCallback != null) {
					jdata = JsonMapper.ToObject (str);
				} else {
					stringUnzipped = str;
				}
			} catch (Exception ex) {
				Utilities.LogError (" exception reading www.text " + ex);
				if (jsonCallback != null) {
					try {
						jdata = JsonMapper.ToObject (www.text);
					} catch (Exception parseEx) {
						result = parseEx.Message;
					}
				} else {
					stringUnzipped = www.text;
				}
			}
			Utilities.Log ("Received data from post..." + str);
			if (callback != null) {
				callback.Invoke (result, stringUnzipped);
			} else if (jsonCallback != null) {
				jsonCallback.Invoke (result, jdata);
			}
		} else {
			Utilities.Log ("Error in post- " + www.error);
			if (callback != null) {
				callback.Invoke (www.error, null);
			} else if (jsonCallback != null) {
				jsonCallback.Invoke (www.error, null);
			}
		}
		www.Dispose();
	}

	//invokes client callback with jsondata
	public static IEnumerator DoPost(string url, WWWForm form, Action<string, JsonData> callback, bool compressed = true) {
		return DoPostString (url, form, null, callback, compressed);
	}

	public void SimpleDoPost(string url, WWWForm form) {
		StartCoroutine (SimpleDoPostCoroutine(url, form));
	}

	public IEnumerator SimpleDoPostCoroutine(string url, WWWForm form) {
		// Fire and forget: the coroutine yields once and never reads the response or its error.
		WWW www = new WWW (url, form);
		yield return null;//not handling further
	}
	
	public static string GameSocketEndpoint {
		get {  return "ws://game-server.example:7075/"; }
	}

	/// <summary>
	/// Builds a new Sprite on each call, with a bottom-left pivot; returns null when the url is not
	/// cached.
	/// </summary>
	public Sprite GetPicFromTexCache(string url) {
		if (textureCache.ContainsKey (url)) {
			return Sprite.Create (textureCache [url], new Rect (0, 0, textureCache [url].width, textureCache [url].height), new Vector2 (0, 0));
		}
		return null;
	}
	public IEnumerator LoadPicToUITexureWC(string url, System.Action callback, int count = 0) {
		if(!string.IsNullOrEmpty(url)) {
			if(textureCache.ContainsKey(url)) {
				callback.Invoke();
				yield break;
			}
			Utilities.Log("Loading picture from url .. " + url);
			WWW www = new WWW (url);
			while (!www.isDone) {
				yield return null;
			}
			// An 8x8 texture also counts as a failure. Each retry runs as a new coroutine with
			// count raised, so TEXTURE_RETRY_COUNT 3 allows four downloads in all (counts 0 to 3).
			// After the last failure, callback is never called.
			if(!string.IsNullOrEmpty(www.error) || !HasLoadedRightPic(www)) {
				count ++;
				if(count > TEXTURE_RETRY_COUNT) {
					yield break;
				}
				StartCoroutine(LoadPicToUITexureWC(url, callback, count));
			} else {
				// At the limit the whole cache is emptied, not just one entry, before the new
				// texture is stored.
				if(textureCache.Count >= TEXTURE_CACHE_LIMIT) {
					textureCache.Clear();
				}
				textureCache[url] = www.texture;
				callback();
			}
		}
	}

	public IEnumerator LoadPicToUITexure(string url, Image img, int count = 0, RemoteImage loader = null) {
		if(!string.IsNullOrEmpty(url)) {
			if(textureCache.ContainsKey(url)) {
				if (loader != null) {
					loader.DisableLoader ();
				}
				// Cache hits get a bottom-left pivot, while fresh downloads below get a centred
				// one.
				img.GetComponent<Image>().sprite = Sprite.Create(textureCache[url],new Rect(0, 0, textureCache[url].width,textureCache[url].height),new Vector2(0,0));
				yield break;
			}
			Utilities.Log("Loading picture from url .. " + url);
			WWW www = new WWW (url);
			while (!www.isDone) {
				yield return null;
			}
			if(!string.IsNullOrEmpty(www.error) || !HasLoadedRightPic(www)) {
				count ++;
				// Giving up leaves the loader showing, since DisableLoader runs only on success or
				// on a cache hit.
				if(count > TEXTURE_RETRY_COUNT) {
					yield break;
				}
				StartCoroutine(LoadPicToUITexure(url, img, count, loader));
			} else {
				if (loader != null) {
					loader.DisableLoader ();
				}
				img.GetComponent<Image>().sprite = Sprite.Create(www.texture,new Rect(0, 0, www.texture.width,www.texture.height),new Vector2(0.5f,0.5f));
				Utilities.Log("wid" + www.texture.width + "  height " + www.texture.height);
				if(textureCache.Count >= TEXTURE_CACHE_LIMIT) {
					textureCache.Clear();
				}
				textureCache[url] = www.texture;
			}
		}
	}

	public IEnumerator DownloadImage(string url, int count = 0) {
		if(!string.IsNullOrEmpty(url)) {
			WWW www = new WWW (url);
			while (!www.isDone) {
				yield return null;
			}
			// Only network errors trigger a retry here; the 8x8 check is not applied.
			if(!string.IsNullOrEmpty(www.error)) {
				count ++;
				if(count > TEXTURE_RETRY_COUNT) {
					yield break;
				}
				StartCoroutine(DownloadImage(url, count));
			} else {
				// The file is saved under persistentDataPath with the name from GetImageName,
				// which drops the extension.
				File.WriteAllBytes(Application.persistentDataPath + "/" +GetImageName(url), www.bytes);
				www.Dispose();
			}
		}
	}

	public static string GetImageName(string url) {
		string[] delimitedData = url.Split (delimiterSet);
		// Takes the last path segment up to its first dot, so "a/b/photo.v2.jpg" gives "photo"; a
		// url with no slash uses the whole string.
		string fileName = delimitedData[delimitedData.Length-1].Split(delimiters)[0];
		return fileName;
	}

	//an 8x8 texture is returned if the url media doesn't exist
	//This method validates that and returns true or false 
	private bool HasLoadedRightPic(WWW www) {
		if(www.texture.width == 8 && www.texture.height == 8) {
			return false;
		}
		return true;
	}
}
