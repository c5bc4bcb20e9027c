// Stand-in for the Unity engine: Debug, Application, Resources with TextAsset, JsonUtility (through
// Newtonsoft.Json with Unity's rules), SerializeField, and namespaces the scripts only name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                // Unity's path depends on platform, company and product name. Here it comes from
                // GAME_DATA_DIR or a folder in the home directory, and it is created on every
                // read.
                var p = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".pachinko");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static RuntimePlatform platform => OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
            : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// This only logs the address, where Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        // Reads Resources/<path>.* beside the running program.
        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    // Unity's rules: public fields and [SerializeField] private fields, no properties; lists are replaced.
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        { ContractResolver = new FieldsOnly(), ObjectCreationHandling = ObjectCreationHandling.Replace };

        public static string ToJson(object obj, bool prettyPrint = false) =>
            JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);

        class FieldsOnly : DefaultContractResolver
        {
            /// <summary>
            /// Newtonsoft also reads and writes public Dictionary fields, which Unity's JsonUtility
            /// leaves out.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false)).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }
}

namespace UnityEngine.EventSystems { internal class Unused { } }
namespace UnityEngine.SceneManagement { internal class Unused { } }
namespace UnityEngine.SocialPlatforms { internal class Unused { } }
