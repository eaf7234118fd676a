// Stand-in for JsonFx (JsonFx.Json, 1.x static API): reads and writes JSON through the served
// Newtonsoft.Json package. Public fields and properties map by their exact names, unknown members
// are ignored, output is compact; members marked JsonIgnore are left out.
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class JsonIgnoreAttribute : Attribute { }

	public static class JsonReader
	{
		public static T Deserialize<T>(string value) { return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings); }
	}

	public static class JsonWriter
	{
		public static string Serialize(object value) { return JsonConvert.SerializeObject(value, JsonFxSettings.Settings); }
	}

	static class JsonFxSettings
	{
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new Resolver(),
			MissingMemberHandling = MissingMemberHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Formatting = Formatting.None,
		};

		class Resolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty(member, memberSerialization);
				if (member.IsDefined(typeof(JsonIgnoreAttribute), true)) p.Ignored = true;
				return p;
			}
		}
	}
}
