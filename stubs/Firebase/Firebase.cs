// Stand-in for the Firebase SDK (App, Analytics, Messaging, Auth, Storage, Extensions). Analytics
// logs; Messaging hands the game a device token it makes, once; Auth signs in the Facebook
// stand-in's user and, as on a device, keeps that user (a file under
// Application.persistentDataPath) from one start to the next, until sign-out; Storage keeps files
// in a local folder, the setting FIREBASE_STORAGE_PATH (by default "cloud" under
// Application.persistentDataPath), with the size limit and the "object not found" error its
// callers check; Extensions hands continuations to the main thread.
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
	public class FirebaseApp : IDisposable
	{
		static FirebaseApp instance;
		public static FirebaseApp DefaultInstance { get { return instance ?? (instance = new FirebaseApp()); } }
		public void Dispose() { instance = null; }
	}
}

namespace Firebase.Analytics
{
	public class Parameter
	{
		public readonly string Name, Value;
		public Parameter(string name, string value) { Name = name; Value = value; }
	}

	public static class FirebaseAnalytics
	{
		public static void SetUserProperty(string name, string property) { Debug.Log("Analytics user property " + name + "=" + property); }
		public static void LogEvent(string name, params Parameter[] parameters)
		{
			var text = name;
			foreach (var p in parameters) text += " " + p.Name + "=" + p.Value;
			Debug.Log("Analytics " + text);
		}
	}
}

namespace Firebase.Messaging
{
	public class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; private set; }
		public TokenReceivedEventArgs(string token) { Token = token; }
	}

	/// <summary>No push service is reached: the device's token, one it makes, arrives once after the
	/// game subscribes, on the main thread.</summary>
	public static class FirebaseMessaging
	{
		static EventHandler<TokenReceivedEventArgs> handlers;
		static bool sent;

		static FirebaseMessaging() { UnityEngine.StandIn.Engine.Resetting += () => { handlers = null; sent = false; }; }

		public static event EventHandler<TokenReceivedEventArgs> TokenReceived
		{
			add
			{
				handlers += value;
				if (sent) return;
				sent = true;
				Task.FromResult(0).ContinueWith(t => { if (handlers != null) handlers(null, new TokenReceivedEventArgs(Guid.NewGuid().ToString("N"))); });
			}
			remove { handlers -= value; }
		}
	}
}

namespace Firebase.Auth
{
	public class Credential
	{
		internal readonly string token;
		internal Credential(string token) { this.token = token; }
	}

	public static class FacebookAuthProvider
	{
		public static Credential GetCredential(string accessToken) { return new Credential(accessToken); }
	}

	public class FirebaseUser
	{
		public string UserId { get; private set; }
		internal FirebaseUser(string id) { UserId = id; }
	}

	public class FirebaseAuth
	{
		static FirebaseAuth instance;
		public static FirebaseAuth DefaultInstance { get { return instance ?? (instance = new FirebaseAuth()); } }
		FirebaseUser user;
		bool read;

		FirebaseAuth() { UnityEngine.StandIn.Engine.Resetting += () => { user = null; read = false; }; }

		static string UserFile { get { return Path.Combine(Application.persistentDataPath, "firebase-user.txt"); } }

		/// <summary>The signed-in user, read from the device at the first look after a start.</summary>
		public FirebaseUser CurrentUser
		{
			get
			{
				if (!read && File.Exists(UserFile)) user = new FirebaseUser(File.ReadAllText(UserFile));
				read = true;
				return user;
			}
			private set
			{
				user = value;
				read = true;
				if (value == null) File.Delete(UserFile);
				else File.WriteAllText(UserFile, value.UserId);
			}
		}

		/// <summary>A Facebook token ("fb:" and the user's id) signs in the user "fb-" plus that id.</summary>
		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
		{
			if (credential == null || credential.token == null || !credential.token.StartsWith("fb:") || credential.token.Length == 3)
				return Task.FromException<FirebaseUser>(new FirebaseException("The credential is not valid."));
			CurrentUser = new FirebaseUser("fb-" + credential.token.Substring(3));
			return Task.FromResult(CurrentUser);
		}

		public void SignOut() { CurrentUser = null; }
	}

	public class FirebaseException : Exception
	{
		public FirebaseException(string message) : base(message) { }
	}
}

namespace Firebase.Storage
{
	public class StorageException : Exception
	{
		public const int ErrorUnknown = -13000;
		public const int ErrorObjectNotFound = -13010;
		public int ErrorCode { get; private set; }
		public StorageException(int code, string message) : base(message) { ErrorCode = code; }
	}

	public class StorageMetadata { }

	public class FirebaseStorage
	{
		static FirebaseStorage instance;
		public static FirebaseStorage DefaultInstance { get { return instance ?? (instance = new FirebaseStorage()); } }

		static string Folder
		{
			get
			{
				var f = Environment.GetEnvironmentVariable("FIREBASE_STORAGE_PATH");
				return string.IsNullOrEmpty(f) ? System.IO.Path.Combine(Application.persistentDataPath, "cloud") : f;
			}
		}

		/// <summary>"gs://bucket" is the folder of that bucket.</summary>
		public StorageReference GetReferenceFromUrl(string url)
		{
			var bucket = url.StartsWith("gs://") ? url.Substring(5).Trim('/') : url;
			return new StorageReference(bucket, "");
		}
		internal static string PathOf(string bucket, string path) { return System.IO.Path.Combine(Folder, bucket, path); }
	}

	public class StorageReference
	{
		readonly string bucket, path;
		internal StorageReference(string bucket, string path) { this.bucket = bucket; this.path = path; }

		public StorageReference Child(string pathString)
		{
			return new StorageReference(bucket, (path.Length == 0 ? "" : path + "/") + pathString.Trim('/'));
		}

		public Task<StorageMetadata> PutBytesAsync(byte[] bytes)
		{
			var file = FirebaseStorage.PathOf(bucket, path);
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
			File.WriteAllBytes(file, bytes);
			return Task.FromResult(new StorageMetadata());
		}

		public Task<byte[]> GetBytesAsync(long maxDownloadSizeBytes)
		{
			var file = FirebaseStorage.PathOf(bucket, path);
			if (!File.Exists(file))
				return Task.FromException<byte[]>(new StorageException(StorageException.ErrorObjectNotFound, "Object does not exist at location."));
			var bytes = File.ReadAllBytes(file);
			if (bytes.Length > maxDownloadSizeBytes)
				return Task.FromException<byte[]>(new StorageException(StorageException.ErrorUnknown, "The object is larger than the maximum download size."));
			return Task.FromResult(bytes);
		}
	}
}

namespace Firebase.Extensions
{
	/// <summary>Runs a task's continuation on the main thread, where Unity objects may be touched:
	/// the stand-in engine queues a continuation that the main thread makes back to it.</summary>
	public static class TaskExtension
	{
		public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation) { return task.ContinueWith(continuation); }
	}
}
