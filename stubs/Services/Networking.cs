// Stand-in for UnityEngine.Networking (UnityWebRequest): no run reaches any address. A request completes on a
// following frame: a file:// URL or a local path reads the local file (an asset bundle through AssetBundle.LoadFromFile);
// any other address ends in a network error, "no network in the stand-in".
using System;
using System.IO;

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public class UnityWebRequest
	{
		const string NoNetwork = "no network in the stand-in";

		readonly string url;
		UnityWebRequestAsyncOperation operation;
		internal AssetBundle bundle;

		internal UnityWebRequest(string url)
		{
			this.url = url ?? "";
		}

		public bool isDone => operation != null && operation.isDone;
		public float downloadProgress => isDone ? 1f : 0f;
		public bool isNetworkError { get; private set; }
		public bool isHttpError => false;
		public string error { get; private set; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (operation != null) return operation;
			operation = new UnityWebRequestAsyncOperation();
			ServiceLoop.Later(Finish);
			return operation;
		}

		void Finish()
		{
			string path = LocalPath(url);
			if (path == null)
			{
				isNetworkError = true;
				error = NoNetwork;
			}
			else if (!File.Exists(path))
			{
				isNetworkError = true;
				error = "Cannot connect to destination host: no file at " + path;
			}
			else
			{
				bundle = AssetBundle.LoadFromFile(path);
				if (bundle == null) error = "the file at " + path + " is not an asset bundle";
			}
			operation.Complete();
		}

		/// <summary>The local file a URL names (file://, or a path with no scheme), else null.</summary>
		static string LocalPath(string url)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				return Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ? uri.LocalPath : url.Substring("file://".Length);
			if (url.Contains("://")) return null;
			return Path.IsPathRooted(url) ? url : null;
		}
	}

	public static class UnityWebRequestAssetBundle
	{
		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) => new UnityWebRequest(uri);
	}

	public sealed class DownloadHandlerAssetBundle
	{
		DownloadHandlerAssetBundle() { }

		public static AssetBundle GetContent(UnityWebRequest www) => www.bundle;
	}
}
