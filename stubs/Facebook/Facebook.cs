// Stand-in for the Facebook SDK (Facebook.Unity): sign-in answers with a local user whose id is the
// setting FACEBOOK_USER_ID ("local-user" when unset; an empty value makes the sign-in fail). As on
// a device, the token is kept (a file under Application.persistentDataPath) from one start to the
// next, until logout. The Graph API answers "me" with that user's id.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string RawResult { get; }
	}
	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IGraphResult : IResult { }

	public enum HttpMethod { GET, POST, DELETE }

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; private set; }
		public string TokenString { get; private set; }
		internal AccessToken(string userId) { UserId = userId; TokenString = "fb:" + userId; }
	}

	class Result : ILoginResult, IGraphResult
	{
		public string RawResult { get; set; }
		public AccessToken AccessToken { get; set; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		static FB() { UnityEngine.StandIn.Engine.Resetting += () => { IsInitialized = false; AccessToken.CurrentAccessToken = null; }; }

		static string UserSetting
		{
			get { var id = Environment.GetEnvironmentVariable("FACEBOOK_USER_ID"); return id == null ? "local-user" : id.Trim(); }
		}

		static string TokenFile { get { return Path.Combine(Application.persistentDataPath, "facebook-token.txt"); } }

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			if (File.Exists(TokenFile)) AccessToken.CurrentAccessToken = new AccessToken(File.ReadAllText(TokenFile));
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp() { Debug.Log("FB.ActivateApp"); }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var result = new Result();
			var id = UserSetting;
			if (id.Length > 0)
			{
				result.AccessToken = AccessToken.CurrentAccessToken = new AccessToken(id);
				File.WriteAllText(TokenFile, id);
			}
			if (callback != null) callback(result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			File.Delete(TokenFile);
		}

		/// <summary>Answers "me" with the signed-in user's id; other queries and a signed-out user get
		/// no answer.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			var result = new Result();
			if (IsLoggedIn && query.StartsWith("me")) result.RawResult = "{\"id\":\"" + AccessToken.CurrentAccessToken.UserId + "\"}";
			if (callback != null) callback(result);
		}
	}
}
